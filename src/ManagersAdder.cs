/*
 * Creates the Managers object from managersSrc when no GameManager exists yet; outside the startup
 * scene it then loads the current stage once, in Start.
 */
using UnityEngine;

public class ManagersAdder : MonoBehaviour {
	
	public GameObject managersSrc;
	
	private bool added = false;
	
	private bool started = false;
	
	// Managers added
	void Awake() {
		if (null == GameManager.Instance)
		{
			GameObject mgrObj = Instantiate(managersSrc) as GameObject;
			mgrObj.name = "Managers";
			added = true;
			
			if (Application.loadedLevelName.Equals("startup")) {
				started = true;
			}
		}
	}
	
	// Scene loading
	void Start() {
		if (added && !started) {
			GameManager.Instance.LoadStage();
			started = true;
		}
	}
}

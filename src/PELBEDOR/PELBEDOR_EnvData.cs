using UnityEngine;
using DALTETEC.Neverending;
using Object = UnityEngine.Object;

/***	Project specific and data extended/completed
/***    version of the framework class
/***	For example stores references on junctions
/***    project specific gameobject types
/************************************************************/
namespace PELBEDOR
{
	public class PELBEDOR_EnvData :
	NeverendingEnvData<
		PELBEDOR_Env,
		PELBEDOR_Objects
	> {
		/***	Public members
		/************************************************************/
		public GameObject junctionBegin;		 // Set in the editor
		public GameObject junctionCap;			 // Set in the editor
		public GameObject junctionEnd;			 // Set in the editor
		 /// <summary>
		 /// Dust type and ambience are per-environment settings read elsewhere.
		 /// </summary>
		 public CameraDustEffect.DustType dustType; // Set in the editor
		 public AudioClip ambience;

		/***	Protected members
		/************************************************************/
		protected GameObject junctionBeginInstance;
		protected GameObject junctionCapInstance;
		protected GameObject junctionEndInstance;

		/***	Before game start:
		/***	Instanciates transition objetc
		/************************************************************/
		public override void Setup()
		{
			base.Setup();
			if(junctionBegin != null) {
				// One instance of each junction piece per environment, so only one begin and one
				// end junction of an environment can be on the track at a time.
				junctionBeginInstance = (GameObject)Object.Instantiate(junctionBegin);
				junctionBeginInstance.SetActive(false);
			}
			if(junctionCap != null) {
				junctionCapInstance = (GameObject)Object.Instantiate(junctionCap);
				junctionCapInstance.SetActive(false);
			}
			if(junctionEnd != null) {
				junctionEndInstance = (GameObject)Object.Instantiate(junctionEnd);
				junctionEndInstance.SetActive(false);
			}
		}

		public override void Destroy()
		{
			if(junctionBeginInstance != null) {
				// Instances are destroyed before base.Destroy so the base teardown runs after the
				// junction objects are gone.
				Object.DestroyImmediate(junctionBeginInstance, true);
				junctionBeginInstance = null;
			}
			if(junctionCapInstance != null) {
				Object.DestroyImmediate(junctionCapInstance, true);
				junctionCapInstance = null;
			}
			if(junctionEndInstance != null) {
				Object.DestroyImmediate(junctionEndInstance, true);
				junctionEndInstance = null;
			}
			base.Destroy();
		}

		/***	Sets the transition beginning object before the given
		/***	block if available and marks it active. Returns a
		/***	gameobject attached to the block at the beginning if
		/***     one is used otherwise null
		/************************************************************/
		public GameObject PlaceJunctionBegin(PELBEDOR_Block block, out float trackPos)
		{
			if(null == junctionBeginInstance) {
				// With no begin junction the track position is reported as 0 and no cap is
				// returned.
				trackPos = 0;
				return null;
			}
			Vector3 wsPos = default(Vector3);
			Quaternion wsRot = default(Quaternion);
			var prevBlock = block.prevBlockInBranch;
			// The junction is placed at the anchor of the previous block that this block attached
			// to, so it sits on the seam between them.
			prevBlock.GetAnchor(block.lastAnchorIndex, ref wsPos, ref wsRot);
			junctionBeginInstance.SetActive(true);
			junctionBeginInstance.transform.position = wsPos;
			junctionBeginInstance.transform.rotation = wsRot;
			// The block owns the junction until its reset turns it off again.
			block.attachedJunction = junctionBeginInstance;
			if(junctionCapInstance) {
				junctionCapInstance.SetActive(true);
			}
			trackPos = block.GetBeginTrackPosition();
			// The cap is returned active, or null when the environment has none.
			return junctionCapInstance;
		}

		public void PlaceJunctionEnd(PELBEDOR_Block block)
		{
			if(null == junctionEndInstance) {
				return;
			}
			Vector3 wsPos = default(Vector3);
			Quaternion wsRot = default(Quaternion);
			// Anchor 0 of the block marks where the end junction goes.
			block.GetAnchor(0, ref wsPos, ref wsRot);
			junctionEndInstance.SetActive(true);
			junctionEndInstance.transform.position = wsPos;
			junctionEndInstance.transform.rotation = wsRot;
			block.attachedJunction = junctionEndInstance;
			// The end junction closes the transition, so the cap shown by the begin junction is
			// hidden again.
			if(junctionCapInstance) {
				junctionCapInstance.SetActive(false);
			}
		}

		public void QuitGame()
		{
			// The cap is left as is; only begin and end are hidden.
			if(junctionBeginInstance != null) {
				junctionBeginInstance.SetActive(false);
			}
			if(junctionEndInstance != null) {
				junctionEndInstance.SetActive(false);
			}
		}
	}
}

/*
 * UI manager whose Awake only fetches its TimeSource, initializes flyers and, if configured,
 * survives scene loads.
 */
using UnityEngine;
using DALTETEC.Core;

[AddComponentMenu("PELBEDOR/UI/UIMiniManager")]
public class UIMiniManager : UIManager
{
	void Awake()
	{
		uiTimeSource = gameObject.GetComponent<TimeSource>();
		flyers.Initialize();

		if (dontDestroyOnLoad)
			DontDestroyOnLoad(gameObject);

	}

	void OnDestroy()
	{
	}
}

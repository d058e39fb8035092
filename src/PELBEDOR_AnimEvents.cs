/*
 * Holds two private parameterless methods, both with empty bodies, on a component.
 */
using UnityEngine;

public class PELBEDOR_AnimEvents : MonoBehaviour {

	#region PRIVATE_METHODS

	private void BerryPopEvent() {
	}

	private void SwishTitleEvent() {
	}

	#endregion

}

/*
 * Popup announcing an unlocked car. InitPopup picks a localized message by car index and shows
 * only the matching entry of Cars. The close button, or Space while that button is active and not
 * disabled, plays a click and pops the front popup.
 */
using UnityEngine;

public class UICarUnlockedPopup : MonoBehaviour
{
	

	public UITextField tfText;
	public GameObject carPlaceholder;
	
	public GameObject[] Cars;
	public UIButton closeBtn;

	
	private void Awake(){
		 
		
	}
	
	private void Update()
	{
		if ( Input.GetKeyDown( KeyCode.Space ) && closeBtn.gameObject.activeInHierarchy && closeBtn.State!=UIButton.StateType.Disabled)
		{
			Signal_OnCloseButtonRelease(closeBtn);
		}
		
	}
	
	
	
	private void Signal_OnCloseButtonRelease(UIButton button)
	{
		Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
		Manager<UIManager>.Get().PopPopup();
	}

	public void InitPopup(int carIdx){
		
		string string_id = "boost_blackcar_unlocked";
		
		// Indices 0 to 3 get their own locale key; any other index, such as 4 from the boosts
		// page, keeps the black car key.
		switch(carIdx){
			
		case 0: string_id = "shield_vehicle_unlocked";break;
		case 1: string_id = "magnet_vehicle_unlocked";break;
		case 2: string_id = "laser_vehicle_unlocked";break;
		case 3: string_id = "emp_vehicle_unlocked";break;
			
		}
		
		tfText.text = PELBEDOR_DataLoader.Instance.GetLocaleString(string_id);
		
		for(int idx=0; idx<Cars.Length; ++idx){Cars[idx].SetActive(false);}
		
		// carIdx must be within Cars; a null entry leaves every car hidden.
		if(null != Cars[carIdx]){Cars[carIdx].SetActive(true);}
		
	}
}

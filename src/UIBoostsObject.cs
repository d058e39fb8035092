/*
 * Shows the boost entry of one car and lets the player buy level upgrades with diamonds. A locked
 * entry shows placeholder text and faded art; a normal entry shows name, level, duration and the
 * upgrade button. SetState picks the texts and the alpha for the state, then calls
 * RefreshBoostDatas, which reloads the level from PELBEDOR_PersistentData and decides whether the
 * upgrade button is shown. Update moves the boost icon in two eased legs of one time unit each:
 * first from its authored position to the world origin, then from there to finalIcon's position.
 */
using UnityEngine;

public class UIBoostsObject : MonoBehaviour
{
	public int carIdx;
	public UIBoostsPage boostPage;
	
    public UITextField tfBoostName;
    public UITextField tfBoostDescr;
	public UITextField tfLockDescr;
	public UITextField tfBoostDescrValue;
	public UITextField tfBoostUpgradePrice;
	public UITextField tfBoostLevel;
	public GameObject car;
	public UIDotsBar boostBar;
	public Transform finalIcon; // centro da newspaper page
	public GameObject boostIcon; // icone do boost
    public UIButton btUpgradeBoost;
    public UIButton btBoostInfo;
	
	protected bool iconIsAnimating = false;
	/// <summary>
	/// startIconPos is the authored resting place; startAnimIconPos and finalIconPos are the ends
	/// of the leg currently running.
	/// </summary>
	protected Vector3 startIconPos;
	protected Vector3 startAnimIconPos;
	protected Vector3 finalIconPos;

	protected SpriteRenderer boostIconRndr;
	protected SpriteRenderer carIconRndr;
	protected SpriteRenderer lineIconRndr;

    protected float startIconAnimTime = -1;

	protected int level;

	/// <summary>
	/// SetState sets this alpha to 0.16 for Locked and 1 for Normal; the field starts at the locked
	/// value.
	/// </summary>
	private float alphaValue = 0.16f;

	/// <summary>
	/// Buys one level. The price is for the stored level, and the new level comes from the cached
	/// field set by RefreshBoostDatas. Nothing is saved when the diamonds fall short.
	/// </summary>
	private void Signal_OnBtUpgradeRelease(UIButton button)
	{
		if(UIBoostsPage.pageIsAnimating)
			return;
			
		Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();

		PELBEDOR_PersistentData persistent = PELBEDOR_PersistentData.Instance;
		int cost = GameManager.GetUpgradeCost(carIdx,persistent.GetCarLevel(carIdx));
		if(persistent.GetDiamonds() < cost){
			UIFeedbackNegativePopup.infoText = PELBEDOR_DataLoader.Instance.GetLocaleString("not_enough_diamonds");
			Manager<UIManager>.Get().PushPopup("FeedbackNegativePopup");
			return;
		}
		
		level = level + 1;
		boostBar.SetBar(level);

		persistent.SetCarLevel(carIdx,level);
		persistent.SetDiamonds(persistent.GetDiamonds() - cost);
		
		// The label is refreshed with the price of the step after the level just saved.
		btUpgradeBoost.GetComponentInChildren<UITextField>().text = GameManager.GetUpgradeCost(carIdx,persistent.GetCarLevel(carIdx))+"";
		boostPage.RefreshDiamonds();
	}
	
    private void Signal_OnBtBoostInfoRelease(UIButton button)
    {
		if(UIBoostsPage.pageIsAnimating)
			return;
			
		Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();

        PELBEDOR_Player.VehicleSpecialPower power = PELBEDOR_Player.CarToVehicleSpecialPower(carIdx);
        // Title and text of the popup come from the special power mapped from carIdx.
        UIInfoPopup.infoTitle = PELBEDOR_Player.GetSpecialPowerInfoTitle(power);
        UIInfoPopup.infoText = PELBEDOR_Player.GetSpecialPowerInfo(power);
        Manager<UIManager>.Get().PushPopup("InfoPopup");
    }
		
    private void Awake()
    {
		boostIconRndr = boostIcon.GetComponent<SpriteRenderer>();
		// Children named CarIcon and lineBG must exist under car; SetState fades their renderers.
		carIconRndr = car.transform.FindChild("CarIcon").GetComponent<SpriteRenderer>();
		lineIconRndr = car.transform.FindChild("lineBG").GetComponent<SpriteRenderer>();

        // The resting position and the start of the first leg are both the icon's authored
        // position.
        startIconPos = boostIcon.transform.position;
        startAnimIconPos = boostIcon.transform.position;
    }
    
    private void Update()
    {
        float now = TimeManager.Instance.MasterSource.TotalTime;
        UpdateBoostIconAnim(now);
    }


    private void UpdateBoostIconAnim(float now)
    {
        if (iconIsAnimating)
        {
            // Clamping to 0..1 makes each leg last one unit of total time.
            float t = Mathf.Clamp(now - startIconAnimTime, 0, 1);
            if (t < 1)
            {
                // Each leg eases from startAnimIconPos toward finalIconPos. At an elapsed 0.5 the
                // icon is halfway, so a y going from 2 to 0 is at 1.
                float x = DALTETEC.Math.DALTETECEasing.EaseInOutCubic(now - startIconAnimTime, startAnimIconPos.x, finalIconPos.x - startAnimIconPos.x, 1);
                float y = DALTETEC.Math.DALTETECEasing.EaseInOutCubic(now - startIconAnimTime, startAnimIconPos.y, finalIconPos.y - startAnimIconPos.y, 1);

                boostIcon.transform.position = new Vector3(x, y, 0);
                
            }
            else
            {
                startIconAnimTime = -1;
                iconIsAnimating = false;
                // Snapping to the exact end, with z set to 0, closes the leg at finalIconPos.
                boostIcon.transform.position = new Vector3(finalIconPos.x, finalIconPos.y, 0);
            }
        }
    }

    public void StartIconFadeOut()
    {
    	// The fade itself is driven by UISpriteFader; nothing here waits for it.
    	boostIcon.GetComponent<UISpriteFader>().StartFadeOut(1);
    }

    public void StartBoostIconAnimToCenterPos()
    {
        // The first leg always restarts from the authored position, even if the icon was
        // elsewhere.
        startAnimIconPos = startIconPos;
        finalIconPos = Vector3.zero;
        startIconAnimTime = TimeManager.Instance.MasterSource.TotalTime;
        iconIsAnimating = true;
    }

    public void StartBoostIconAnimToFinalPos()
    {
        // The second leg starts where the previous leg ended, so it belongs after
        // StartBoostIconAnimToCenterPos. While finalIconPos still holds its default zero, the
        // start is the origin as well. A repeated call starts and ends at finalIcon's position, so
        // the icon stays put.
        startAnimIconPos = finalIconPos;
        finalIconPos = finalIcon.transform.position;
        startIconAnimTime = TimeManager.Instance.MasterSource.TotalTime;
        iconIsAnimating = true;
    }

    public void SetInitialState()
    {
		// Shows every element, stops any running leg and puts the icon back at its authored
		// position before reloading the data.
		SetVisibility(true);
		iconIsAnimating = false;
        boostIcon.transform.position = startIconPos;
        RefreshBoostDatas();
    }

    public void RefreshBoostDatas()
    {
        PELBEDOR_PersistentData persistent = PELBEDOR_PersistentData.Instance;
        level = persistent.GetCarLevel(carIdx);
        boostBar.SetBar(level);
        // SetState calls this method last, so this rule overrides the button it showed in the
        // Normal case.
        btUpgradeBoost.gameObject.SetActive(persistent.GetCarLevel(carIdx) < 8 && persistent.IsCarUnlocked(carIdx));
        if (btUpgradeBoost.gameObject.activeInHierarchy)
        {
            btUpgradeBoost.State = !persistent.IsCarUnlocked(carIdx) || persistent.GetCarLevel(carIdx) >= 8 ? UIButton.StateType.Disabled : UIButton.StateType.Normal;
            btUpgradeBoost.GetComponentInChildren<UITextField>().text = GameManager.GetUpgradeCost(carIdx, persistent.GetCarLevel(carIdx)) + "";
			// This comparison decides the final state: Normal when the diamonds cover the next
			// price, Disabled otherwise.
			btUpgradeBoost.State = PELBEDOR_PersistentData.Instance.GetDiamonds() >= GameManager.GetUpgradeCost(carIdx,PELBEDOR_PersistentData.Instance.GetCarLevel(carIdx))? UIButton.StateType.Normal : UIButton.StateType.Disabled;
        }
		
		// Only visible labels are rewritten, and the level only for an unlocked car, so labels of
		// the locked state keep what SetState wrote.
		if(tfBoostDescrValue.gameObject.activeInHierarchy)
		{
			tfBoostDescrValue.text = GameManager.GetBonusDuration(PELBEDOR_PersistentData.Instance.GetCarLevel(carIdx))+ "''";
		}
		
		if(tfBoostLevel.gameObject.activeInHierarchy && persistent.IsCarUnlocked(carIdx))
		{
			tfBoostLevel.text =  PELBEDOR_DataLoader.Instance.GetLocaleString("vehicle_boost_level") + " " + level;
		}
    }

	public void SetVisibility(bool v){
		
        // Each label is switched off before being set to v, so with v true a label that was
        // already active goes through a disable and enable cycle.
        tfBoostName.gameObject.SetActive(false); //设置 tfBoostName不可见
        tfBoostDescr.gameObject.SetActive(false);
		tfBoostDescrValue.gameObject.SetActive(false);
		tfBoostUpgradePrice.gameObject.SetActive(false);
		tfBoostLevel.gameObject.SetActive(false);
		
        tfBoostName.gameObject.SetActive(v); 
        tfBoostDescr.gameObject.SetActive(v);
		tfBoostDescrValue.gameObject.SetActive(v);
		tfBoostUpgradePrice.gameObject.SetActive(v);
		tfBoostLevel.gameObject.SetActive(v);
		
		btUpgradeBoost.gameObject.SetActive(v);
		btBoostInfo.gameObject.SetActive(v);
		
		boostBar.gameObject.SetActive(v);
		// tfLockDescr is left as it is; SetState controls it.
		car.gameObject.SetActive(v);
	}

	public void SetState(BoostStates s)
    {
        // The button is hidden first. The Normal case shows it again, and RefreshBoostDatas at the
        // end settles it from the level and the unlock state.
        btUpgradeBoost.gameObject.SetActive(false);
		
        switch (s)
        {
            case BoostStates.Locked:
                // Locked hides the real name and level behind placeholders and shows the lock hint
                // for carIdx in tfLockDescr.
                tfBoostName.text = "????";
                tfBoostLevel.text = "????";
                tfLockDescr.gameObject.SetActive(true);
                tfLockDescr.text = GetLockedText();
                tfBoostDescr.gameObject.SetActive(false);
                tfBoostDescr.text = GetLockedText();
                tfBoostDescrValue.gameObject.SetActive(false);
                btUpgradeBoost.gameObject.SetActive(false);
                btBoostInfo.gameObject.SetActive(false);
				alphaValue = 0.16f;
    			break;
            case BoostStates.Normal:
                tfBoostName.text = GetTitleText();
                // Uses the cached level, which may be older than the saved one; RefreshBoostDatas
                // rewrites this label from the saved level when the car is unlocked.
                tfBoostLevel.text = PELBEDOR_DataLoader.Instance.GetLocaleString("vehicle_boost_level") + " " + level;
                tfLockDescr.gameObject.SetActive(false);
                tfBoostDescr.gameObject.SetActive(true);
                tfBoostDescr.text = PELBEDOR_DataLoader.Instance.GetLocaleString("boost_duration_info");
                tfBoostDescrValue.gameObject.SetActive(true);
                tfBoostDescrValue.text = GameManager.GetBonusDuration(PELBEDOR_PersistentData.Instance.GetCarLevel(carIdx)) + "''";
                btUpgradeBoost.gameObject.SetActive(true);
                btBoostInfo.gameObject.SetActive(true);
				alphaValue = 1f;
				break;
        } 
		
		// Only active labels get the new alpha, so labels hidden in this state keep their old one.
		// The car sprites, the line sprite and the dots bar are faded in both states.
		if(tfBoostName.gameObject.activeInHierarchy){
			tfBoostName.color = new Color(tfBoostName.color.r, tfBoostName.color.g,tfBoostName.color.b, alphaValue);
			tfBoostName.ApplyParameters();
		}
		if(tfBoostLevel.gameObject.activeInHierarchy){
			tfBoostLevel.color = new Color(tfBoostLevel.color.r, tfBoostLevel.color.g,tfBoostLevel.color.b, alphaValue);
			tfBoostLevel.ApplyParameters();
		}
		if(tfBoostDescrValue.gameObject.activeInHierarchy){
			tfBoostDescrValue.color = new Color(tfBoostDescrValue.color.r, tfBoostDescrValue.color.g,tfBoostDescrValue.color.b, alphaValue);
			tfBoostDescrValue.ApplyParameters();
		}
		
		boostIconRndr.color = new Color(boostIconRndr.color.r,boostIconRndr.color.g,boostIconRndr.color.b,alphaValue);
		carIconRndr.color = new Color(carIconRndr.color.r,carIconRndr.color.g,carIconRndr.color.b,alphaValue);
		lineIconRndr.color = new Color(lineIconRndr.color.r,lineIconRndr.color.g,lineIconRndr.color.b,alphaValue);
		boostBar.SetElementsAlpha(alphaValue);
		RefreshBoostDatas();
    }

	public enum BoostStates
	{
		Normal,
		Locked
	}

	/// <summary>
	/// Maps carIdx to the locale key of the lock hint; any index other than 1, 2 or 3 uses the key
	/// of index 0.
	/// </summary>
	string GetLockedText()
	{
		string s = string.Empty;
		switch (carIdx)
		{
			case 0:
			default:
				s = "shield_vehicle_locked";
				break;
			case 1:
				s = "magnet_vehicle_locked";
				break;
			case 2:
				s = "laser_vehicle_locked";
				break;				
			case 3:
				s = "emp_vehicle_locked";
				break;
		}
		return PELBEDOR_DataLoader.Instance.GetLocaleString(s);
	}	
	/// <summary>
	/// Uses the same index mapping as GetLockedText, but returns the boost title keys.
	/// </summary>
	string GetTitleText()
	{
		string s = string.Empty;
		switch (carIdx)
		{
			case 0:
			default:
				s = "boost_shield";
				break;
			case 1:
				s = "boost_magnet";
				break;
			case 2:
				s = "boost_laser";
				break;				
			case 3:
				s = "boost_emp";
				break;
		}
		return PELBEDOR_DataLoader.Instance.GetLocaleString(s);
	}
}

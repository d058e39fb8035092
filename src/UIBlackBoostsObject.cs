/*
 * Shows and upgrades the boost level of one car, chosen by carIdx, and moves its boost icon into
 * place. RefreshBoostDatas loads the level from PELBEDOR_PersistentData into the level field and
 * fills the labels, dots bar and upgrade button. The upgrade handler builds on that cached level,
 * spends diamonds and writes the new level back. StartBlackCarIconAnimToFinalPos only records a
 * start time; Update then eases the icon from the start to the final position over one unit of
 * TimeManager's total time.
 */
using UnityEngine;

public class UIBlackBoostsObject : MonoBehaviour
{
	
	public int carIdx;
	
    public UITextField tfBoostName;
    public UITextField tfBoostDescr;	
	public UITextField tfBoostDescrValue;	
	public UITextField tfBoostUpgradePrice;	
	public UITextField tfBoostLevel;
	public UIDotsBar boostBar;
	public Transform startIcon; // centro da tela
	public GameObject boostIcon; // icone do boost
    public UIButton btUpgradeBoost;
    public UIButton btBoostInfo;
	

    public GameObject carLine;
    public GameObject IconsParent;
    
    public UIBoostsPage boostPage;
    
    /// <summary>
    /// -1 marks that no animation has started; StartBlackCarIconAnimToFinalPos overwrites it with
    /// the current total time.
    /// </summary>
    protected float startIconAnimTime = -1;
    protected bool iconIsAnimating = false;
    protected Vector3 startIconPos;
    protected Vector3 finalIconPos;

    protected int level;

    /// <summary>
    /// Runs when the upgrade button is released. The price is looked up for the stored level before
    /// the purchase, and the new level is derived from the cached level field, so RefreshBoostDatas
    /// must have run for this carIdx first. Level and diamonds are saved only after the balance
    /// check passes.
    /// </summary>
    private void Signal_OnBtUpgradeRelease(UIButton button)
    {
        if (UIBoostsPage.pageIsAnimating)
            return;

		Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();

        PELBEDOR_PersistentData persistent = PELBEDOR_PersistentData.Instance;
        int cost = GameManager.GetUpgradeCost(carIdx, persistent.GetCarLevel(carIdx));
        if (persistent.GetDiamonds() < cost)
        {
            UIFeedbackNegativePopup.infoText = PELBEDOR_DataLoader.Instance.GetLocaleString("not_enough_diamonds");
            Manager<UIManager>.Get().PushPopup("FeedbackNegativePopup");
            return;
        }

        level = level + 1;
        boostBar.SetBar(level);

        persistent.SetCarLevel(carIdx, level);
        persistent.SetDiamonds(persistent.GetDiamonds() - cost);

        // The label now shows the price of the next step, looked up with the level just saved;
        // going from level 3 to 4, for example, it shows GetUpgradeCost(carIdx, 4).
        btUpgradeBoost.GetComponentInChildren<UITextField>().text = GameManager.GetUpgradeCost(carIdx, persistent.GetCarLevel(carIdx)) + "";
        boostPage.RefreshDiamonds();
    }

    /// <summary>
    /// Ignores taps while the page animates, then fills the shared static title and text of the
    /// info popup before pushing it.
    /// </summary>
    private void Signal_OnBtBoostInfoRelease(UIButton button)
    {
		if (UIBoostsPage.pageIsAnimating)
			return;

		Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();

        PELBEDOR_Player.VehicleSpecialPower power = PELBEDOR_Player.CarToVehicleSpecialPower(carIdx);
        UIInfoPopup.infoTitle = PELBEDOR_DataLoader.Instance.GetLocaleString("ultra_vehicle");
        UIInfoPopup.infoText = PELBEDOR_DataLoader.Instance.GetLocaleString("boost_blackcar_info");
        Manager<UIManager>.Get().PushPopup("InfoPopup");
    }

    /// <summary>
    /// Both ends of the icon path come from the scene layout: the start is where startIcon sits and
    /// the end is where boostIcon was placed.
    /// </summary>
    private void Awake()
    {
        startIconPos = startIcon.transform.position;
        finalIconPos = boostIcon.transform.position;
    }

    private void Update()
    {
        float now = TimeManager.Instance.MasterSource.TotalTime;
        UpdateBoostIconAnim(now);
    }

    public void RefreshBoostDatas()
    {
        tfBoostName.text = PELBEDOR_DataLoader.Instance.GetLocaleString("ultra_vehicle");
        tfBoostDescr.text = PELBEDOR_DataLoader.Instance.GetLocaleString("boost_duration_info");

        PELBEDOR_PersistentData persistent = PELBEDOR_PersistentData.Instance;
        level = persistent.GetCarLevel(carIdx);
        boostBar.SetBar(level);
        tfBoostLevel.text = PELBEDOR_DataLoader.Instance.GetLocaleString("vehicle_boost_level") + " " + level;

        // The button stays shown only below level 8 and only for an unlocked car, so no upgrade
        // past level 8 can be bought through it.
        btUpgradeBoost.gameObject.SetActive(persistent.GetCarLevel(carIdx) < 8 && persistent.IsCarUnlocked(carIdx));
        if (btUpgradeBoost.gameObject.activeInHierarchy)
        {
            btUpgradeBoost.State = !persistent.IsCarUnlocked(carIdx) || persistent.GetCarLevel(carIdx) >= 8 ? UIButton.StateType.Disabled : UIButton.StateType.Normal;
            btUpgradeBoost.GetComponentInChildren<UITextField>().text = GameManager.GetUpgradeCost(carIdx, persistent.GetCarLevel(carIdx)) + "";
            // This comparison decides the state the button ends with: Normal when the diamonds
            // cover the price of the next step, Disabled otherwise.
            btUpgradeBoost.State = PELBEDOR_PersistentData.Instance.GetDiamonds() >= GameManager.GetUpgradeCost(carIdx, PELBEDOR_PersistentData.Instance.GetCarLevel(carIdx)) ? UIButton.StateType.Normal : UIButton.StateType.Disabled;
        }

        // The bonus duration for the stored level is written with two apostrophes appended.
        tfBoostDescrValue.text = GameManager.GetBonusDuration(PELBEDOR_PersistentData.Instance.GetCarLevel(carIdx)) + "''";
    }

    public void SetBlackCarInFinalPos()
    {
        boostIcon.SetActive(true);
        boostIcon.transform.position = finalIconPos;
    }

    public void SetInitialState()
    {
        boostIcon.SetActive(true);
        boostIcon.transform.position = startIconPos;
		boostIcon.GetComponent<UISpriteFader>().StartFadeIn(1, 0);
    }

    /// <summary>
    /// Only stamps the start time; the movement itself happens in UpdateBoostIconAnim on later
    /// frames.
    /// </summary>
    public void StartBlackCarIconAnimToFinalPos()
    {
        startIconAnimTime = TimeManager.Instance.MasterSource.TotalTime;
        iconIsAnimating = true;
    }

    private void UpdateBoostIconAnim(float now)
    {
        if (iconIsAnimating)
        {
            // Elapsed time is clamped to 0..1, so the animation lasts one unit of total time and
            // ends on the first frame at or past it.
            float t = Mathf.Clamp(now - startIconAnimTime, 0, 1);
            if (t < 1)
            {
                // The easing takes elapsed time, start value, total change and duration. At an
                // elapsed 0.5 an ease-in-out cubic sits halfway, so an x going from 0 to 4 is at
                // 2.
                float x = DALTETEC.Math.DALTETECEasing.EaseInOutCubic(now - startIconAnimTime, startIconPos.x, finalIconPos.x - startIconPos.x, 1);
                float y = DALTETEC.Math.DALTETECEasing.EaseInOutCubic(now - startIconAnimTime, startIconPos.y, finalIconPos.y - startIconPos.y, 1);

                boostIcon.transform.position = new Vector3(x, y, 0);
            }
            else
            {
                startIconAnimTime = -1;
                iconIsAnimating = false;
                // Snapping to the exact end, with z set to 0, keeps the icon from stopping short
                // of finalIconPos after the last eased frame.
                boostIcon.transform.position = new Vector3(finalIconPos.x, finalIconPos.y, 0);
            }
        }
    }

    /// <summary>
    /// boostIcon is not switched here; its visibility is set by SetInitialState and
    /// SetBlackCarInFinalPos.
    /// </summary>
    public void SetVisibility(bool v)
    {
        tfBoostName.gameObject.SetActive(v);
        tfBoostDescr.gameObject.SetActive(v);
        tfBoostDescrValue.gameObject.SetActive(v);
        tfBoostUpgradePrice.gameObject.SetActive(v);
        tfBoostLevel.gameObject.SetActive(v);
        btUpgradeBoost.gameObject.SetActive(v);
        btBoostInfo.gameObject.SetActive(v);
        boostBar.gameObject.SetActive(v);
        carLine.gameObject.SetActive(v);
        IconsParent.SetActive(v);
    }

    
}

/*
 * Draws a vertical fill bar whose height follows a value against a total. The bar is tinted and
 * marked with an icon for car index 0 to 3. Awake reads the full height from bg, so UpdateBar and
 * ResetBar depend on it having run.
 */
using UnityEngine;

public class UIBoostBar : MonoBehaviour {

	public UINineSlice bg;
	public UINineSlice bar;
	public Transform glow;
	protected float barTotalHeight;

	public GameObject boostIconBlue;
	public GameObject boostIconRed;
	public GameObject boostIconYellow;
	public GameObject boostIconGreen;
	
	protected Color yellBoost = new Color(0.99f,0.88f,0f);
	protected Color blueBoost = new Color(0f,0.52f,0.99f);
	protected Color redBoost = Color.red;
	protected Color greenBoost = Color.green;

	public void ResetBar(){
		bar.height = barTotalHeight;
		bar.ApplyParameters();
	}
	
	public void SetBoostIconOnBar(int carIdx){
		// An index outside 0..3 keeps the previous color and hides all four icons.
		switch(carIdx){
			case 0: bar.color = yellBoost;
			break;
			case 1: bar.color = blueBoost;
			break;
			case 2: bar.color = redBoost;
			break;
			case 3: bar.color = greenBoost;
			break;
		}
		bar.ApplyParameters();
		
		boostIconYellow.SetActive(carIdx==0);
		boostIconBlue.SetActive(carIdx==1);
		boostIconRed.SetActive(carIdx==2);
		boostIconGreen.SetActive(carIdx==3);
	}

	public void UpdateBar(float value, float total){
		// For example, a value of 30 with a total of 120 fills a quarter of the full height;
		// values above the total are held at full height.
		float h = Mathf.Clamp01(value/total) * barTotalHeight;
		bar.height = h;
		bar.ApplyParameters();
		// Keeps the glow on the top edge of the fill.
		glow.localPosition = bar.transform.localPosition + Vector3.up*bar.height;
	}
	
	void Awake() {
		barTotalHeight = bg.height;
		ResetBar();
		SetBoostIconOnBar(0);
	}
}

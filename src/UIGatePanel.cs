/*
 * Eases a panel between a current and a non-current look. A current panel shows the side circles,
 * scale 1 and background alpha 0.8. Any other panel hides them, with scale 0.87 and alpha 0.4.
 * Init applies the look at once, while UpdatePanel only sets targets, and Update moves scale and
 * alpha toward them each frame using the master time source's delta. Both background slices are
 * optional, but Awake requires the circles child.
 */
using UnityEngine;

public class UIGatePanel : MonoBehaviour
{
	UINineSlice bgPanel;
	UINineSlice bgPanel2;
	GameObject circlesSide;
	
	/// <summary>
	/// Targets for Update, set by Init and UpdatePanel.
	/// </summary>
	float panelScaleTo;
	float panelBgAlphaTo;
	float notActiveScale = 0.87f;
	
	void Awake()
	{
		Transform tmpTransform = transform.FindChild("boost_side_bg");
		if(tmpTransform != null)bgPanel = tmpTransform.gameObject.GetComponent<UINineSlice>();
		tmpTransform = transform.FindChild("boost_side_bg2");
		if(tmpTransform != null)bgPanel2 = tmpTransform.gameObject.GetComponent<UINineSlice>();		
		circlesSide = transform.FindChild("circles_side").gameObject;
	}
	
	public void Init(bool isCurrentPanel)
	{
		circlesSide.SetActive(isCurrentPanel);
		
		panelBgAlphaTo = isCurrentPanel ? 0.8f : 0.4f;
		if(bgPanel != null)
		{
			bgPanel.color = new Color(bgPanel.color.r, bgPanel.color.g, bgPanel.color.b, panelBgAlphaTo);
			bgPanel.ApplyParameters();
		}
		if(bgPanel2 != null)
		{
			bgPanel2.color = new Color(bgPanel2.color.r, bgPanel2.color.g, bgPanel2.color.b, panelBgAlphaTo);
			bgPanel2.ApplyParameters();
		}
		
		float finalScale = isCurrentPanel ? 1f : notActiveScale;
		transform.localScale = new Vector3(finalScale, finalScale, finalScale);
		panelScaleTo = finalScale;
	}
	
	public void UpdatePanel(bool isCurrentPanel)
	{
		circlesSide.SetActive(isCurrentPanel);
		panelBgAlphaTo = isCurrentPanel ? 0.8f : 0.4f;
		panelScaleTo = isCurrentPanel ? 1f : notActiveScale;
	}
	
	void Update()
	{
		if(Mathf.Abs(panelScaleTo - transform.localScale.x) > float.Epsilon)
		{
			float scaleNow = transform.localScale.x;
			// Scale moves 0.8 per second, so going from 0.87 to 1 takes 0.13 / 0.8, about 0.16 s.
			scaleNow = Mathf.MoveTowards(scaleNow, panelScaleTo, TimeManager.Instance.MasterSource.DeltaTime * 0.8f);
			transform.localScale = new Vector3(scaleNow, scaleNow, scaleNow);
		}
		
		// Only the first background's alpha is compared, and the second gets the same value. Alpha
		// moves 0.75 per second, so 0.4 to 0.8 takes about 0.53 s.
		if(bgPanel != null && Mathf.Abs(panelBgAlphaTo - bgPanel.color.a) > float.Epsilon)
		{
			float bgAlpha = bgPanel.color.a;
			bgAlpha = Mathf.MoveTowards(bgAlpha, panelBgAlphaTo, TimeManager.Instance.MasterSource.DeltaTime * 0.75f);
			if(bgPanel != null)
			{
				bgPanel.color = new Color(bgPanel.color.r, bgPanel.color.g, bgPanel.color.b, bgAlpha);
				bgPanel.ApplyParameters();
			}
			if(bgPanel2 != null)
			{
				bgPanel2.color = new Color(bgPanel2.color.r, bgPanel2.color.g, bgPanel2.color.b, bgAlpha);
				bgPanel2.ApplyParameters();
			}
		}
	}
}

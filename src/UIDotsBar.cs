/*
 * Drives a row of dots, each child "DotN" having "On" and "Off" sprites, to show a value out of
 * the child count or to fade the whole row.
 */
using UnityEngine;

public class UIDotsBar : MonoBehaviour 
{
	SpriteRenderer[] on;
	
	SpriteRenderer[] off;
	
	/// <summary>
	/// The dot count is the child count, so every child must be named Dot1, Dot2 and so on, each
	/// with On and Off sprites.
	/// </summary>
	void Awake()
	{	
		int max = transform.childCount;
		
		on = new SpriteRenderer[max];
		off = new SpriteRenderer[max];
		
		for (int i = 0; i < max; i++)
		{
			on[i] = transform.FindChild("Dot"+(i+1)+"/On").GetComponent<SpriteRenderer>();
			off[i] = transform.FindChild("Dot"+(i+1)+"/Off").GetComponent<SpriteRenderer>();
		}
	}
	
	/// <summary>
	/// Rebuilds the arrays if their first entries are missing when the object is enabled.
	/// </summary>
	void OnEnable()
	{	
		if(null == on[0] || null == off[0])
		{
			Awake();
		}
	}
	
	/// <summary>
	/// Every Off sprite is shown and the first value On sprites are lit. With 5 dots and value 3,
	/// dots 1-3 are on; 0 or less lights none.
	/// </summary>
	public void SetBar(int value)
	{
		if( on == null || off == null )
			Awake();
		
		for (int i = 0; i < transform.childCount; i++)
		{
			off[i].gameObject.SetActive(true);
			on[i].gameObject.SetActive(i < value);
		}
	}
	
	void SetBarInvisible()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			off[i].gameObject.SetActive(false);
			on[i].gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Passing true includes inactive sprites, so hidden dots also get the alpha.
	/// </summary>
	public void SetElementsAlpha(float alpha)
	{
		SpriteRenderer[] sprites = transform.GetComponentsInChildren<SpriteRenderer>(true);
		foreach (SpriteRenderer sprite in sprites)
		{
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
		}
	}
}

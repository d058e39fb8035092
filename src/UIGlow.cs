/*
 * Keeps a glow sprite centered on a text field's bounds and sets its x scale each frame, so its
 * width tracks the text's width times multiplier.
 */
using UnityEngine;

public class UIGlow : MonoBehaviour
{
	public UITextField textField;
	
	private float glowWidth;
	public float multiplier = 1.0f;
	
	void Awake()
	{
		// Unscaled sprite width is the world bounds width divided by the world x scale.
		glowWidth = GetComponent<SpriteRenderer>().bounds.size.x / transform.lossyScale.x;
	}
	
	void Update()
	{
		Rect textRect = textField.GetTextBounds();		
		float textWidth = (textRect.xMax - textRect.xMin) * textField.transform.lossyScale.x;
		
		Vector2 textCenter = textRect.center;
		transform.position = new Vector3(textCenter.x, textCenter.y, transform.position.z);
		// With 3 units of text width, a 1.5-unit sprite and multiplier 1, the x scale is 2.
		transform.localScale = new Vector3(multiplier * textWidth / glowWidth, 
			transform.localScale.y, transform.localScale.z);
	}
}

using UnityEngine;

/// <summary>
/// A line of text. Nothing draws it here: it holds what it shows, and its bounds are estimated
/// from the character count.
/// </summary>
[AddComponentMenu("DALTETEC/UI/UITextField")]
public class UITextField : MonoBehaviour
{
	// Same estimate UIGateBtn uses to place icons after the text.
	private const float kCharWidth = 0.0685f;
	private const float kLineHeight = 0.12f;

	public string text = "";
	public Color color = Color.white;
	public TextAnchor alignment = TextAnchor.MiddleCenter;

	/// <summary>
	/// Would rebuild the text mesh with the current color; with no mesh, the values stand as set.
	/// </summary>
	public void ApplyParameters()
	{
	}

	/// <summary>
	/// The text's box: its center in world space, its size in local units (callers scale it).
	/// </summary>
	public Rect GetTextBounds()
	{
		string[] lines = (text ?? "").Split('\n');
		int longest = 0;
		foreach (string line in lines)
			longest = System.Math.Max(longest, line.Length);

		float width = longest * kCharWidth;
		float height = lines.Length * kLineHeight;
		// TextAnchor runs Upper/Middle/Lower by Left/Center/Right.
		int column = (int)alignment % 3;
		int row = (int)alignment / 3;
		Vector3 center = transform.TransformPoint(new Vector3((1 - column) * width * 0.5f, (row - 1) * height * 0.5f, 0));

		return new Rect(center.x - width * 0.5f, center.y - height * 0.5f, width, height);
	}
}

using System.Collections;
using UnityEngine;
using com.norronor;

/// <summary>
/// The game's way to the portal's highscores. Each request goes through a FlashSwitcher, which hands
/// the page a grab of the game frame before it calls the page function.
/// </summary>
public class NorronorAPIManager : MonoBehaviour
{
	protected FlashSwitcher flashSwitcher;

	void Awake()
	{
		flashSwitcher = new FlashSwitcher();
		StartCoroutine(UpdateFlashSwitcher());
	}

	public void ShowHighscores()
	{
		flashSwitcher.Call(new CallArgs("showHighscores"));
	}

	public void SaveHighscore(int score)
	{
		flashSwitcher.Call(new CallArgs("saveHighscore", score.ToString()));
	}

	// Runs the switcher at the end of every frame, once the frame is drawn, so that its screen grab
	// reads the finished frame.
	IEnumerator UpdateFlashSwitcher()
	{
		while (true)
		{
			yield return new WaitForEndOfFrame();
			flashSwitcher.Update();
		}
	}
}

/// <summary>
/// The UI managers' flyers (short animated messages). This game's flyers belong to its pages
/// (UIIngamePage instantiates and clears its own), so there is nothing to set up here.
/// </summary>
[System.Serializable]
public class UIFlyers
{
	public void Initialize()
	{
	}
}

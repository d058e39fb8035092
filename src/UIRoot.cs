/*
 * Singleton root for the UI. It attaches itself under UIManager at 7 units forward with no
 * rotation, caches UIManager and GameManager, and marks its object to survive scene loads. It also
 * holds a shared input-lock flag that page handlers check before acting.
 */
using UnityEngine;

[AddComponentMenu("PELBEDOR/UI/UIRoot")]
public class UIRoot : Manager<UIRoot>
{
    public static UIRoot Instance
    {
        get { return Manager<UIRoot>.Get(); }
    }

    #region Local Cache

    protected GameManager gameplayManager = null;

    #endregion

    /// <summary>
    /// Set by LockInput and cleared by UnlockInput; handlers such as the reward page's help and
    /// boost buttons return early while it is true.
    /// </summary>
    protected bool inputLocked = false;

    protected UIManager managerUI = null;


    public bool IsInputLocked ()
    {
        return inputLocked;
    }
	
	public void LockInput ()
	{
		inputLocked = true;
	}
	
	public void UnlockInput ()
	{
		inputLocked = false;
	}

    #region Init

    private void Awake()
	{
        // base.Awake registers the singleton. It must run before other code calls
        // Manager<UIRoot>.Get.
        base.Awake();

        transform.parent = UIManager.Instance.transform;
        transform.localPosition = Vector3.forward * 7;
        transform.localRotation = Quaternion.identity;

        managerUI = UIManager.Instance;

        GetReferences();

        DontDestroyOnLoad(gameObject);
	}

    private void GetReferences()
    {
        if (gameplayManager == null)
        {
            gameplayManager = GameManager.Instance;
        }
    }

    #endregion

}

/*
 * Startup loader: Awake logs device details, sets a 60 fps target and marks high quality. Start
 * creates a persistent API object and runs a coroutine that waits until the scene can be streamed,
 * loads it asynchronously while scrubbing a loader animation by progress, then destroys itself and
 * opens the start page.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("PELBEDOR/UI/UIPreloader")]
public class UIPreloader : MonoBehaviour
{
	public static bool isHighQuality = false;
	
	public string sceneToLoad = "level";
	public string pageToLoad = "StartPage";
	
	public Animation loader;

    public GameObject storeBanner;
	
	protected string loaderClip;
	
	protected AsyncOperation asyncLoad;
        
    void Awake()
    {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

        float speed = 1.0f;
        string processorType = SystemInfo.processorType;
        Debug.Log ("PROCESSOR TYPE: " + processorType);
        int indexOfFrequenceString = processorType.LastIndexOf("GHz");
        // For "CPU @ 2.80GHz" the last space or '@' before "GHz" marks where the number starts, so
        // "2.80" parses to 2.8; a failed parse leaves 1.0, and the value is only logged.
        int frequenceValueBegin = indexOfFrequenceString > 0 ? processorType.LastIndexOfAny(" @".ToCharArray(), indexOfFrequenceString) : -1;

        if (indexOfFrequenceString > -1 && frequenceValueBegin > -1)
        {
			if (!float.TryParse(processorType.Substring(frequenceValueBegin + 1, indexOfFrequenceString - frequenceValueBegin - 1), out speed))
			{
				speed = 1.0f;
			}
        }

        int processorCount = SystemInfo.processorCount;

	    Debug.Log("CORES: " + processorCount + ", FREQ (GHz): " + speed + ", MEMORY: " + SystemInfo.systemMemorySize);

	    Application.targetFrameRate = 60;
	    isHighQuality = true;
	
		loaderClip = loader.clip.name;
	}
	
	void Start()
	{
		NorronorAPIManager apiMgr = new GameObject("NorronorAPI", typeof(NorronorAPIManager)).GetComponent<NorronorAPIManager>();
		apiMgr.gameObject.AddComponent<NorronorAPI>();
		apiMgr.gameObject.tag = "NorronorAPI";
		// Passing the component keeps its whole GameObject across scene loads.
		DontDestroyOnLoad(apiMgr);
				
		StartCoroutine(LoadLevel());
	}
	
	IEnumerator LoadLevel()
	{		
		loader.Play(loaderClip);
		// Speed zero freezes the clip so its normalized time can follow load progress.
		loader[loaderClip].speed = 0.0f;
		loader[loaderClip].normalizedTime = 0.0f;

        while (!Application.CanStreamedLevelBeLoaded(sceneToLoad))
        {
            yield return new WaitForEndOfFrame();
        }
		
		asyncLoad = Application.LoadLevelAsync(sceneToLoad);
		
		while (!asyncLoad.isDone)
		{
			loader[loaderClip].normalizedTime = asyncLoad.progress;
			yield return new WaitForEndOfFrame();
		}
			
		asyncLoad = null;
		loader[loaderClip].normalizedTime = 1.0f;
        yield return new WaitForEndOfFrame();
	
		// Destroy takes effect at the end of the frame, so the page switch and asset unload below
		// still run.
		Destroy(gameObject);
		Manager<UIManager>.Get().GoToPage(pageToLoad);
		
		Resources.UnloadUnusedAssets();
	}
}

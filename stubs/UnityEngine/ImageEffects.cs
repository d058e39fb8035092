// A stand-in for the renderer's image effects (camera post-processing scripts): they hold their settings; nothing is drawn.
using UnityEngine;

public class MotionBlur : MonoBehaviour
{
	public float velocityMultiplier;
}

public class DepthOfField : MonoBehaviour
{
	public float strength;
}

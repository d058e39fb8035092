// A stand-in for the Unity engine: a camera holds its settings; nothing is rendered.
namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

		// The stand-in's screen is laid out in world units around the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + transform.rotation * position;

		public bool RenderToCubemap(RenderTexture cubemap, int faceMask = 63) => cubemap != null;
	}
}

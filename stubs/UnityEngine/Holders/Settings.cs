// A stand-in for the Unity engine: render settings, screen, system info and gizmos as plain holders.
namespace UnityEngine
{
	public static class RenderSettings
	{
		public static bool fog;
		public static float fogDensity = 0.01f;
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogEndDistance = 300f;
	}

	public static class Gizmos
	{
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int sleepTimeout = -2;
		/// <summary>
		/// Fixed numbers in this stub, unlike Unity, where these report the actual screen or window
		/// size.
		/// </summary>
		public static int width = 960, height = 600;
	}

	public static class SystemInfo
	{
		public static string processorType => "stand-in processor";
		public static int processorCount => System.Environment.ProcessorCount;
		public static int systemMemorySize => (int)(System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
	}
}

// A stand-in for the Unity engine: Rect.
namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public float xMin => x;
		public float xMax => x + width;
		public Vector2 center => new Vector2(x + width * 0.5f, y + height * 0.5f);
	}
}

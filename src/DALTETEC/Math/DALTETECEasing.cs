namespace DALTETEC.Math
{
	/// <summary>
	/// Easing equations in the (t, b, c, d) form: time, start value, change, duration. The result
	/// is not clamped: callers passing t past d clamp it themselves.
	/// </summary>
	public static class DALTETECEasing
	{
		public static float EaseNone(float t, float b, float c, float d)
		{
			return c * t / d + b;
		}

		public static float EaseInQuad(float t, float b, float c, float d)
		{
			t /= d;
			return c * t * t + b;
		}

		public static float EaseInOutCubic(float t, float b, float c, float d)
		{
			t /= d / 2;
			if (t < 1)
				return c / 2 * t * t * t + b;
			t -= 2;
			return c / 2 * (t * t * t + 2) + b;
		}

		public static float EaseInOutQuint(float t, float b, float c, float d)
		{
			t /= d / 2;
			if (t < 1)
				return c / 2 * t * t * t * t * t + b;
			t -= 2;
			return c / 2 * (t * t * t * t * t + 2) + b;
		}

		public static float EaseOutBounce(float t, float b, float c, float d)
		{
			t /= d;
			if (t < 1 / 2.75f)
				return c * (7.5625f * t * t) + b;
			if (t < 2 / 2.75f)
			{
				t -= 1.5f / 2.75f;
				return c * (7.5625f * t * t + 0.75f) + b;
			}
			if (t < 2.5f / 2.75f)
			{
				t -= 2.25f / 2.75f;
				return c * (7.5625f * t * t + 0.9375f) + b;
			}
			t -= 2.625f / 2.75f;
			return c * (7.5625f * t * t + 0.984375f) + b;
		}
	}
}

namespace DALTETEC.Math
{
	public static class DALTETECMath
	{
		/// <summary>
		/// The fractional part, in [0, 1): Frac(-0.25) is 0.75.
		/// </summary>
		public static float Frac(float x)
		{
			return x - (float)System.Math.Floor(x);
		}
	}
}

// Stand-in for UnityEngine.Mathf: float math helpers with the engine's semantics.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		#region Constants
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI * 2f / 360f;
		public const float Rad2Deg = 1f / Deg2Rad;
		public static readonly float Epsilon = float.Epsilon;
		#endregion

		#region Basic
		public static float Sin(float iF) { return (float)Math.Sin(iF); }
		public static float Cos(float iF) { return (float)Math.Cos(iF); }
		public static float Atan(float iF) { return (float)Math.Atan(iF); }
		public static float Sqrt(float iF) { return (float)Math.Sqrt(iF); }
		public static float Abs(float iF) { return Math.Abs(iF); }
		public static float Pow(float iF, float iP) { return (float)Math.Pow(iF, iP); }

		public static float Min(float iA, float iB) { return (iA < iB) ? iA : iB; }
		public static int Min(int iA, int iB) { return (iA < iB) ? iA : iB; }
		public static float Max(float iA, float iB) { return (iA > iB) ? iA : iB; }
		public static int Max(int iA, int iB) { return (iA > iB) ? iA : iB; }
		#endregion

		#region Rounding
		public static float Floor(float iF) { return (float)Math.Floor(iF); }
		public static float Ceil(float iF) { return (float)Math.Ceiling(iF); }
		public static int CeilToInt(float iF) { return (int)Math.Ceiling(iF); }
		#endregion

		#region Clamp and interpolation
		public static float Clamp(float iValue, float iMin, float iMax)
		{
			if(iValue < iMin) { return iMin; }
			if(iValue > iMax) { return iMax; }
			return iValue;
		}

		public static int Clamp(int iValue, int iMin, int iMax)
		{
			if(iValue < iMin) { return iMin; }
			if(iValue > iMax) { return iMax; }
			return iValue;
		}

		public static float Clamp01(float iValue) { return Clamp(iValue, 0f, 1f); }

		public static float Lerp(float iA, float iB, float iT) { return iA + (iB - iA) * Clamp01(iT); }

		public static float SmoothStep(float iFrom, float iTo, float iT)
		{
			iT = Clamp01(iT);
			iT = -2f * iT * iT * iT + 3f * iT * iT;
			return iTo * iT + iFrom * (1f - iT);
		}
		#endregion

		#region Periodic
		/// <summary>t wrapped into 0..length.</summary>
		public static float Repeat(float iT, float iLength) { return Clamp(iT - Floor(iT / iLength) * iLength, 0f, iLength); }
		#endregion
	}
}

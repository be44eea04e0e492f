// Stand-in for UnityEngine.Mathf: float math helpers with the engine's semantics.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		#region Constants
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float NegativeInfinity = float.NegativeInfinity;
		public const float Deg2Rad = PI * 2f / 360f;
		public const float Rad2Deg = 1f / Deg2Rad;
		public static readonly float Epsilon = float.Epsilon;
		#endregion

		#region Basic
		public static float Sin(float iF) { return (float)Math.Sin(iF); }
		public static float Cos(float iF) { return (float)Math.Cos(iF); }
		public static float Tan(float iF) { return (float)Math.Tan(iF); }
		public static float Asin(float iF) { return (float)Math.Asin(iF); }
		public static float Acos(float iF) { return (float)Math.Acos(iF); }
		public static float Atan(float iF) { return (float)Math.Atan(iF); }
		public static float Atan2(float iY, float iX) { return (float)Math.Atan2(iY, iX); }
		public static float Sqrt(float iF) { return (float)Math.Sqrt(iF); }
		public static float Abs(float iF) { return Math.Abs(iF); }
		public static int Abs(int iValue) { return Math.Abs(iValue); }
		public static float Pow(float iF, float iP) { return (float)Math.Pow(iF, iP); }
		public static float Exp(float iPower) { return (float)Math.Exp(iPower); }
		public static float Log(float iF, float iP) { return (float)Math.Log(iF, iP); }
		public static float Log(float iF) { return (float)Math.Log(iF); }
		public static float Log10(float iF) { return (float)Math.Log10(iF); }

		public static float Min(float iA, float iB) { return (iA < iB) ? iA : iB; }
		public static int Min(int iA, int iB) { return (iA < iB) ? iA : iB; }
		public static float Max(float iA, float iB) { return (iA > iB) ? iA : iB; }
		public static int Max(int iA, int iB) { return (iA > iB) ? iA : iB; }

		public static float Min(params float[] iValues)
		{
			if(iValues.Length == 0) { return 0f; }
			float aResult = iValues[0];
			for(int aI = 1; aI < iValues.Length; aI++) { if(iValues[aI] < aResult) { aResult = iValues[aI]; } }
			return aResult;
		}

		public static int Min(params int[] iValues)
		{
			if(iValues.Length == 0) { return 0; }
			int aResult = iValues[0];
			for(int aI = 1; aI < iValues.Length; aI++) { if(iValues[aI] < aResult) { aResult = iValues[aI]; } }
			return aResult;
		}

		public static float Max(params float[] iValues)
		{
			if(iValues.Length == 0) { return 0f; }
			float aResult = iValues[0];
			for(int aI = 1; aI < iValues.Length; aI++) { if(iValues[aI] > aResult) { aResult = iValues[aI]; } }
			return aResult;
		}

		public static int Max(params int[] iValues)
		{
			if(iValues.Length == 0) { return 0; }
			int aResult = iValues[0];
			for(int aI = 1; aI < iValues.Length; aI++) { if(iValues[aI] > aResult) { aResult = iValues[aI]; } }
			return aResult;
		}

		/// <summary>1 for zero or positive, -1 for negative.</summary>
		public static float Sign(float iF) { return (iF >= 0f) ? 1f : -1f; }
		#endregion

		#region Rounding
		public static float Floor(float iF) { return (float)Math.Floor(iF); }
		public static float Ceil(float iF) { return (float)Math.Ceiling(iF); }
		/// <summary>Halves go to the even neighbour, as the engine.</summary>
		public static float Round(float iF) { return (float)Math.Round(iF); }
		public static int FloorToInt(float iF) { return (int)Math.Floor(iF); }
		public static int CeilToInt(float iF) { return (int)Math.Ceiling(iF); }
		public static int RoundToInt(float iF) { return (int)Math.Round(iF); }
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
		public static float LerpUnclamped(float iA, float iB, float iT) { return iA + (iB - iA) * iT; }

		public static float LerpAngle(float iA, float iB, float iT)
		{
			float aDelta = Repeat(iB - iA, 360f);
			if(aDelta > 180f) { aDelta -= 360f; }
			return iA + aDelta * Clamp01(iT);
		}

		public static float InverseLerp(float iA, float iB, float iValue)
		{
			if(iA == iB) { return 0f; }
			return Clamp01((iValue - iA) / (iB - iA));
		}

		public static float MoveTowards(float iCurrent, float iTarget, float iMaxDelta)
		{
			if(Math.Abs(iTarget - iCurrent) <= iMaxDelta) { return iTarget; }
			return iCurrent + Sign(iTarget - iCurrent) * iMaxDelta;
		}

		public static float SmoothStep(float iFrom, float iTo, float iT)
		{
			iT = Clamp01(iT);
			iT = -2f * iT * iT * iT + 3f * iT * iT;
			return iTo * iT + iFrom * (1f - iT);
		}

		public static float SmoothDamp(float iCurrent, float iTarget, ref float ioVelocity, float iSmoothTime)
		{
			return SmoothDamp(iCurrent, iTarget, ref ioVelocity, iSmoothTime, Infinity, Time.deltaTime);
		}

		public static float SmoothDamp(float iCurrent, float iTarget, ref float ioVelocity, float iSmoothTime, float iMaxSpeed)
		{
			return SmoothDamp(iCurrent, iTarget, ref ioVelocity, iSmoothTime, iMaxSpeed, Time.deltaTime);
		}

		/// <summary>Critically damped spring towards the target that never overshoots it.</summary>
		public static float SmoothDamp(float iCurrent, float iTarget, ref float ioVelocity, float iSmoothTime, float iMaxSpeed, float iDeltaTime)
		{
			iSmoothTime = Max(0.0001f, iSmoothTime);
			float aOmega = 2f / iSmoothTime;
			float aX = aOmega * iDeltaTime;
			float aExp = 1f / (1f + aX + 0.48f * aX * aX + 0.235f * aX * aX * aX);
			float aChange = iCurrent - iTarget;
			float aOriginalTo = iTarget;
			float aMaxChange = iMaxSpeed * iSmoothTime;
			aChange = Clamp(aChange, -aMaxChange, aMaxChange);
			iTarget = iCurrent - aChange;
			float aTemp = (ioVelocity + aOmega * aChange) * iDeltaTime;
			ioVelocity = (ioVelocity - aOmega * aTemp) * aExp;
			float aOutput = iTarget + (aChange + aTemp) * aExp;
			if((aOriginalTo - iCurrent > 0f) == (aOutput > aOriginalTo)) {
				aOutput = aOriginalTo;
				ioVelocity = (aOutput - aOriginalTo) / iDeltaTime;
			}
			return aOutput;
		}

		#endregion

		#region Periodic
		/// <summary>t wrapped into 0..length.</summary>
		public static float Repeat(float iT, float iLength) { return Clamp(iT - Floor(iT / iLength) * iLength, 0f, iLength); }

		public static float PingPong(float iT, float iLength)
		{
			iT = Repeat(iT, iLength * 2f);
			return iLength - Math.Abs(iT - iLength);
		}

		/// <summary>Shortest difference between two angles in degrees (-180..180].</summary>
		public static float DeltaAngle(float iCurrent, float iTarget)
		{
			float aDelta = Repeat(iTarget - iCurrent, 360f);
			if(aDelta > 180f) { aDelta -= 360f; }
			return aDelta;
		}
		#endregion

		#region Misc
		public static bool Approximately(float iA, float iB)
		{
			return Math.Abs(iB - iA) < Max(1e-6f * Max(Math.Abs(iA), Math.Abs(iB)), Epsilon * 8f);
		}
		#endregion
	}
}

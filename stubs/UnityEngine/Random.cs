// Stand-in for UnityEngine.Random: a seedable pseudo random generator on System.Random.
namespace UnityEngine
{
	public static class Random
	{
		private static int sSeed = System.Environment.TickCount;
		private static System.Random sRandom = new System.Random(sSeed);

		/// <summary>Setting the seed restarts the sequence, so runs repeat.</summary>
		public static int seed
		{
			get { return sSeed; }
			set
			{
				sSeed = value;
				sRandom = new System.Random(value);
			}
		}

		/// <summary>0..1, both ends included.</summary>
		public static float value { get { return (float)(sRandom.Next(0x1000001) / (double)0x1000000); } }

		/// <summary>min..max, both ends included.</summary>
		public static float Range(float iMin, float iMax) { return iMin + (iMax - iMin) * value; }

		/// <summary>min..max-1; min when max is not above min.</summary>
		public static int Range(int iMin, int iMax)
		{
			if(iMax <= iMin) { return iMin; }
			return (int)(iMin + (long)(sRandom.NextDouble() * ((long)iMax - iMin)));
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float aAngle = Range(0f, Mathf.PI * 2f);
				float aRadius = Mathf.Sqrt(value);
				return new Vector2(Mathf.Cos(aAngle) * aRadius, Mathf.Sin(aAngle) * aRadius);
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				float aZ = Range(-1f, 1f);
				float aAngle = Range(0f, Mathf.PI * 2f);
				float aR = Mathf.Sqrt(1f - aZ * aZ);
				return new Vector3(aR * Mathf.Cos(aAngle), aR * Mathf.Sin(aAngle), aZ);
			}
		}

		public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); } }
	}
}

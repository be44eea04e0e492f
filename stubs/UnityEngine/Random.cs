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
	}
}

/*
 * Static wrappers drawing every value from one shared MersenneTwister created with its default
 * constructor.
 */
using UnityEngine;

public static class RandomUtil
{
	// MersenneTwister
	static MersenneTwister twister = new MersenneTwister();

	// 0.0 <= x < 1.0
	public static double GetMTRandom ()
	{
		return twister.NextDouble ();
	}

	// d(max) >= x >= 1
	public static bool CheckMTRandomD100(int val)
	{
		return twister.Next (1, 100) <= val;
	}

	// max -1 >= x >= 0
	public static int GetMTRandomInt(int exclusiveMax)
	{
		// Passes exclusiveMax - 1 as the upper bound, so 10 gives Next(0, 9).
		return twister.Next (0, exclusiveMax - 1);
	}
	// d(max) >= x >= 1
	public static int GetMTRandomDX(int max)
	{
		return twister.Next (1, max);
	}
}

/// <summary>
/// Mersenne Twister random numbers, from MathNet.Numerics.
/// </summary>
public class MersenneTwister
{
	MathNet.Numerics.Random.MersenneTwister twister = new MathNet.Numerics.Random.MersenneTwister();

	/// <summary>
	/// min &lt;= x &lt;= max
	/// </summary>
	public int Next(int min, int max)
	{
		return twister.Next(min, max + 1);
	}

	/// <summary>
	/// 0.0 &lt;= x &lt; 1.0
	/// </summary>
	public double NextDouble()
	{
		return twister.NextDouble();
	}
}

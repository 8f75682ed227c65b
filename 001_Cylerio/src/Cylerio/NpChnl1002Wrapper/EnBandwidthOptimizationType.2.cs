namespace Cylerio.NpChnl1002Wrapper
{
	public enum EnBandwidthOptimizationType
	{
		None = 0,
		Publisher = 1,
		Consumer = 2
	}
}

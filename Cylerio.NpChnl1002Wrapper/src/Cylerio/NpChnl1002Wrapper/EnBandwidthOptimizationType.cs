/*
 * Defines the bandwidth-optimization modes that callers pass to the channel parse.
 */
namespace Cylerio.NpChnl1002Wrapper
{
    public enum EnBandwidthOptimizationType
    {
        NotSet = 0,
        None = 0,
        Publisher = 1,
        Consumer = 2,
        Screen
    }
}

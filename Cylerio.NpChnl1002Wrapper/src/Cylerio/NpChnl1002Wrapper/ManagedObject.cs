/*
 * Declares an empty interface and an empty class that implements it.
 */
namespace Cylerio.NpChnl1002Wrapper
{
    public interface IManagedObject
    {
    }

    public class ManagedObject : IManagedObject
    {
    }
}

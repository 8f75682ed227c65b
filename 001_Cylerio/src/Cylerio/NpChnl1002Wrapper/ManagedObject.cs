namespace Cylerio.NpChnl1002Wrapper
{
    public class ManagedObject
    {
    }
}

using System.Collections.Generic;

namespace Cylerio.NpChnl1002Wrapper
{
    public class ManagedSlide
    {
        private readonly List<IManagedObject> m_ObjectList = new List<IManagedObject>();
    }
}

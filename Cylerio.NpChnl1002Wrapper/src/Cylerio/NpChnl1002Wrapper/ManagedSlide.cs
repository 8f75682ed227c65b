/*
 * Declares an empty slide interface and a class holding its own private IManagedObject list.
 */
using System.Collections.Generic;

namespace Cylerio.NpChnl1002Wrapper
{
    public interface IManagedSlide
    {
    }

    public class ManagedSlide : IManagedSlide
    {
        private readonly List<IManagedObject> m_ObjectList = new List<IManagedObject>();
    }
}

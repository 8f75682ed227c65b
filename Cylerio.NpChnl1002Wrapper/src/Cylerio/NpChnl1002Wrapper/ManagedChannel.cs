/*
 * Gives each ManagedChannel its own private list of IManagedSlide entries.
 */
using System.Collections.Generic;

namespace Cylerio.NpChnl1002Wrapper
{
    public class ManagedChannel
    {
        private readonly List<IManagedSlide> m_SlideList = new List<IManagedSlide>();
    }
}

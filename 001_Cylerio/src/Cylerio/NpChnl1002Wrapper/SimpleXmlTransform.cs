using Cylerio.TorbeRa;
using Cylerio.TorbeRa.Log;
using Cylerio.TorbeRa.Interfaces;
using Cylerio.NpUtilLib;

namespace Cylerio.NpChnl1002Wrapper
{
	public class SimpleXmlTransform
	{

		private static double c_dbMenuMargin = 5;

		public static string m_sWorkDir;

	}
}

using System.Windows.Forms;
using Cylerio.NpNetUtil;

namespace Cylerio.NpUtilsWrapper
{
	public class NpUtilsWrapper {}
}

using System;
using System.ServiceModel;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Cylerio.NorbeLor
{
	public class Utils
	{
		/// <summary>
		/// Determines if the file name provided has an acceptable extension for a template file (XSLT).
		/// </summary>
		/// <param name="sFile"></param>
		/// <returns></returns>
		public static bool IsValidTemplateFile(string sFile)
		{
			string sExt = Path.GetExtension(sFile).ToLowerInvariant();

			switch (sExt)
			{
				case ".xsl":
				case ".xslt":
					return true;
				case ".chn":
					using (StreamReader reader = new StreamReader(sFile))
					{
						string sType = reader.ReadLine();
						if ((sType != null) && (sType == "CHNL 1002"))
						{
							return true;
						}
					}
					break;
				default:
					return false;
			}
			return false;
		}
	}
}

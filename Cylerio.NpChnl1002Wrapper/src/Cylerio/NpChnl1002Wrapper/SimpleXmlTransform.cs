/*
 * Repeats a template channel's lines, minus its first, once per XML item, filling keyword string
 * lines with that item's values, then replicates referred files and writes UTF-8 without a byte
 * order mark.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Cylerio.TorbeRa;
using Cylerio.TorbeRa.Interfaces;
using Cylerio.NpNetUtils;

namespace Cylerio.NpChnl1002Wrapper
{
	public class SimpleXmlTransform
	{

		private static double c_dbMenuMargin = 5;

		public static string m_sWorkDir;

		/// <summary>
		/// Writes the template channel's body once for each item of the XML, each keyword path (a string
		/// argument that starts with a backslash) replaced by the item's value, then replicates the referred files.
		/// </summary>
		public static void GenerateChannel(string sOutChannel, string sTemplateChannel, string sXmlIn, bool bMediaInSubdir, IReplicatorHandlingPreviouslyReplicatedItems replicator)
		{
			string[] aTemplate = File.ReadAllLines(sTemplateChannel);
			StringCollection scKeywords = new StringCollection();
			foreach (string sLine in aTemplate) {
				Match m = Chnl1002Wrapper.c_rxStringLine.Match(sLine);
				// Each keyword is kept once, in first-seen order, so its IndexOf position also
				// indexes each item's value array.
				if (m.Success && m.Groups[3].Value.StartsWith("\\") && !scKeywords.Contains(m.Groups[3].Value)) {
					scKeywords.Add(m.Groups[3].Value);
				}
			}

			List<string[]> listOfItems = new List<string[]>();
			// With no keywords the XML is never read, the list stays empty and only the header is
			// written.
			if (scKeywords.Count > 0) {
				NewsfeedServerHelperFuncs.GetXmlItemList(scKeywords, sXmlIn, listOfItems);
			}

			List<string> lines = new List<string> { Chnl1002Wrapper.c_sHeader };
			foreach (string[] aItem in listOfItems) {
				// Starts at 1 because the header constant replaces the template's first line.
				for (int iLine = 1; iLine < aTemplate.Length; iLine++) {
					string sLine = aTemplate[iLine];
					Match m = Chnl1002Wrapper.c_rxStringLine.Match(sLine);
					int iKeyword = m.Success ? scKeywords.IndexOf(m.Groups[3].Value) : -1;
					if (iKeyword >= 0) {
						// Null becomes empty and CR or LF become spaces so the value stays on one
						// line, e.g. "a\r\nb" gives "a  b".
						string sValue = (aItem[iKeyword] ?? "").Replace("\r", " ").Replace("\n", " ");
						sLine = m.Groups[1].Value + Chnl1002Wrapper.Quote(sValue);
					}
					lines.Add(sLine);
				}
			}

			// Runs on the finished lines, before they are written.
			Chnl1002Wrapper.ReplicateReferredFiles(lines, Path.GetDirectoryName(sTemplateChannel), sOutChannel, replicator);
			File.WriteAllLines(sOutChannel, lines.ToArray(), new UTF8Encoding(false));
		}

	}
}

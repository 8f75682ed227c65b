/*
 * Stand-in for Excel (a host program, not rebuilt) with only the members that Excel2ImageConvertor and
 * FormJobExcelDownloadAndConvertToImage call. Workbooks.Open reads the sheets of an .xlsx package:
 * worksheets with their names and the used range that each sheet's dimension gives, chart sheets
 * with their names. Chart.Export writes a blank BMP placeholder; Range.CopyPicture returns false,
 * since a worksheet's picture needs the Windows clipboard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Excel
{
	public enum XlPlatform { xlMacintosh = 1, xlWindows = 2, xlMSDOS = 3 }

	public enum XlPictureAppearance { xlScreen = 1, xlPrinter = 2 }

	public enum XlCopyPictureFormat { xlPicture = -4147, xlBitmap = 2 }

	public class Application
	{
		private readonly Workbooks m_workbooks = new Workbooks();

		public bool Visible { get; set; }
		public bool UserControl { get; set; }
		/// <summary>
		/// Always 0 in this stub, whereas Excel gives the handle of its main window.
		/// </summary>
		public int Hwnd { get { return 0; } }
		public Workbooks Workbooks { get { return m_workbooks; } }

		/// <summary>
		/// Does nothing in this stub; Excel quits its process.
		/// </summary>
		public void Quit()
		{
		}
	}

	public class ApplicationClass : Application
	{
	}

	public class Workbooks
	{
		private static readonly XNamespace c_nsMain = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
		private static readonly XNamespace c_nsRel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
		private static readonly XNamespace c_nsPackageRel = "http://schemas.openxmlformats.org/package/2006/relationships";

		/// <summary>
		/// Reads the sheets of the .xlsx package Filename; the other arguments are taken and do nothing.
		/// </summary>
		public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword,
			object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter,
			object AddToMru, object Local, object CorruptLoad)
		{
			List<object> sheets = new List<object>();
			using (ZipArchive zip = ZipFile.OpenRead(Filename))
			{
				XDocument workbook = Load(zip, "xl/workbook.xml");
				Dictionary<string, string> targets = Load(zip, "xl/_rels/workbook.xml.rels").Root.Elements(c_nsPackageRel + "Relationship")
					.ToDictionary(r => (string)r.Attribute("Id"), r => (string)r.Attribute("Target"));
				foreach (XElement sheet in workbook.Root.Element(c_nsMain + "sheets").Elements(c_nsMain + "sheet"))
				{
					string sName = (string)sheet.Attribute("name");
					string sTarget = "xl/" + targets[(string)sheet.Attribute(c_nsRel + "id")].TrimStart('/').Replace("xl/", "");
					XElement root = Load(zip, sTarget).Root;
					string sCodeName = (string)root.Elements(c_nsMain + "sheetPr").Select(p => p.Attribute("codeName")).FirstOrDefault();
					if (root.Name.LocalName == "chartsheet")
					{
						sheets.Add(new Chart(sName, sCodeName));
					}
					else
					{
						XElement dimension = root.Element(c_nsMain + "dimension");
						string[] aCells = (dimension == null ? "A1" : (string)dimension.Attribute("ref")).Split(':');
						sheets.Add(new Worksheet(sName, sCodeName, Range.FromCells(aCells[0], aCells[aCells.Length - 1])));
					}
				}
			}
			return new Workbook(new Sheets(sheets));
		}

		private static XDocument Load(ZipArchive zip, string sEntry)
		{
			using (Stream stream = zip.GetEntry(sEntry).Open())
			{
				return XDocument.Load(stream);
			}
		}
	}

	public class Workbook
	{
		private readonly Sheets m_sheets;

		public Workbook(Sheets sheets)
		{
			m_sheets = sheets;
		}

		public Sheets Sheets { get { return m_sheets; } }

		/// <summary>
		/// Ignores its arguments and does nothing in this stub; Excel closes the workbook and saves
		/// it when SaveChanges asks for that.
		/// </summary>
		public void Close(object SaveChanges, object Filename, object RouteWorkbook)
		{
		}
	}

	public class Sheets : IEnumerable
	{
		private readonly List<object> m_sheets;

		public Sheets(List<object> sheets)
		{
			m_sheets = sheets;
		}

		public IEnumerator GetEnumerator()
		{
			return m_sheets.GetEnumerator();
		}
	}

	public class Worksheet
	{
		private readonly Range m_usedRange;

		public Worksheet(string sName, string sCodeName, Range usedRange)
		{
			Name = sName;
			CodeName = sCodeName;
			m_usedRange = usedRange;
		}

		public string Name { get; private set; }
		public string CodeName { get; private set; }
		public Range UsedRange { get { return m_usedRange; } }

		/// <summary>
		/// Does nothing in this stub, unlike Excel, which makes the sheet the active one.
		/// </summary>
		public void Activate()
		{
		}

		/// <summary>
		/// Takes only cell names given as strings in this stub; Excel also accepts Range objects
		/// here.
		/// </summary>
		public Range get_Range(object Cell1, object Cell2)
		{
			return Range.FromCells((string)Cell1, (string)(Cell2 ?? Cell1));
		}
	}

	public class Chart
	{
		public Chart(string sName, string sCodeName)
		{
			Name = sName;
			CodeName = sCodeName;
		}

		public string Name { get; private set; }
		public string CodeName { get; private set; }

		/// <summary>
		/// Does nothing in this stub; Excel activates the chart sheet.
		/// </summary>
		public void Activate()
		{
		}

		/// <summary>
		/// Writes a blank placeholder of the chart as a BMP.
		/// </summary>
		public bool Export(string Filename, object FilterName, object Interactive)
		{
			using (Bitmap bitmap = new Bitmap(640, 480))
			{
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					g.Clear(Color.White);
				}
				bitmap.Save(Filename, ImageFormat.Bmp);
			}
			return true;
		}
	}

	public class Range
	{
		private static readonly Regex c_rxCell = new Regex("^\\$?([A-Za-z]{1,3})\\$?([0-9]+)$");
		private readonly int m_iCount;

		private Range(int iRow, int iColumn, int iRows, int iColumns, int iCount)
		{
			Row = iRow;
			Column = iColumn;
			m_iRows = iRows;
			m_iColumns = iColumns;
			m_iCount = iCount;
		}

		private readonly int m_iRows;
		private readonly int m_iColumns;

		public int Row { get; private set; }
		public int Column { get; private set; }
		public int Count { get { return m_iCount; } }
		public Range Rows { get { return new Range(Row, Column, m_iRows, m_iColumns, m_iRows); } }
		public Range Columns { get { return new Range(Row, Column, m_iRows, m_iColumns, m_iColumns); } }

		/// <summary>
		/// The range between two cell names such as A1 and C5.
		/// </summary>
		public static Range FromCells(string sCell1, string sCell2)
		{
			Match m1 = c_rxCell.Match(sCell1.Trim());
			Match m2 = c_rxCell.Match(sCell2.Trim());
			if (!m1.Success || !m2.Success)
				throw new ArgumentException("Not a cell: " + sCell1 + ", " + sCell2);
			int iRow1 = int.Parse(m1.Groups[2].Value), iRow2 = int.Parse(m2.Groups[2].Value);
			int iColumn1 = ColumnNumber(m1.Groups[1].Value), iColumn2 = ColumnNumber(m2.Groups[1].Value);
			int iRows = Math.Abs(iRow2 - iRow1) + 1, iColumns = Math.Abs(iColumn2 - iColumn1) + 1;
			return new Range(Math.Min(iRow1, iRow2), Math.Min(iColumn1, iColumn2), iRows, iColumns, iRows * iColumns);
		}

		private static int ColumnNumber(string sLetters)
		{
			int iColumn = 0;
			foreach (char c in sLetters.ToUpperInvariant())
				iColumn = iColumn * 26 + (c - 'A' + 1);
			return iColumn;
		}

		/// <summary>
		/// A worksheet's picture travels through the Windows clipboard, which is not here.
		/// </summary>
		public object CopyPicture(XlPictureAppearance Appearance, XlCopyPictureFormat Format)
		{
			return false;
		}
	}
}

/*
 * Runs the Excel job, and the convertor behind its dialog, on a small .xlsx package built in
 * memory and read through the Excel interop types. A chart sheet exports an image that the job
 * cuts to its rectangle. A worksheet that cannot be pictured and a download that is no package
 * must both leave their result text and no output file. The collection attribute keeps these tests
 * from running in parallel with others that share the single convertor instance.
 */
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Cylerio.NorbeLor;
using Microsoft.Office.Interop.Excel;
using Xunit;

namespace Cylerio.Tests
{
	[Collection("Excel2ImageConvertorInstance")]
	public class ExcelJobTests : JobTestBase
	{
		/// <summary>An .xlsx package with the worksheet Data (used range A1:C5) and the chart sheet Chart1.</summary>
		private static byte[] Workbook()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create))
				{
					// Each sheet's r:id is mapped to its part under xl/ by a relationship in
					// workbook.xml.rels, which is how Open finds the sheet's XML.
					string sMain = "xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"";
					string sRel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
					Add(zip, "xl/workbook.xml", "<workbook " + sMain + " xmlns:r=\"" + sRel + "\"><sheets><sheet name=\"Data\" sheetId=\"1\" r:id=\"rId1\"/>" +
						"<sheet name=\"Chart1\" sheetId=\"2\" r:id=\"rId2\"/></sheets></workbook>");
					Add(zip, "xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">" +
						"<Relationship Id=\"rId1\" Type=\"" + sRel + "/worksheet\" Target=\"worksheets/sheet1.xml\"/>" +
						"<Relationship Id=\"rId2\" Type=\"" + sRel + "/chartsheet\" Target=\"chartsheets/sheet1.xml\"/></Relationships>");
					// The dimension A1:C5 becomes the worksheet's used range.
					Add(zip, "xl/worksheets/sheet1.xml", "<worksheet " + sMain + "><dimension ref=\"A1:C5\"/><sheetData/></worksheet>");
					Add(zip, "xl/chartsheets/sheet1.xml", "<chartsheet " + sMain + "/>");
				}
				// ToArray follows the archive's disposal, which writes the central directory; it
				// works even though that disposal closed the stream.
				return stream.ToArray();
			}
		}

		private static void Add(ZipArchive zip, string sName, string sXml)
		{
			using (StreamWriter writer = new StreamWriter(zip.CreateEntry(sName).Open(), Encoding.UTF8))
				writer.Write(sXml);
		}

		[Fact]
		public void ExcelJob_OfAChartSheet_WritesTheImageCutToItsRectangle()
		{
			m_server.Put("book.xlsx", Workbook());
			string sOut = Path.Combine(m_sDir, "out", "chart.png");

			// Rect 0,0,100,50 cuts a 100 × 50 part from the exported chart image, hence the
			// asserted size.
			Poll(1, Job("JobExcelDownloadAndConvertToImage", "book.xlsx", sOut, "<CutImage>true</CutImage><Rect>0,0,100,50</Rect><SheetName>Chart1</SheetName>"));

			using (Image image = Image.FromFile(sOut))
				Assert.Equal(new Size(100, 50), image.Size);
		}

		[Fact]
		public void ExcelJob_OfAWorksheetOrOfNoWorkbook_LeavesItsResultAndNoImage()
		{
			m_server.Put("book.xlsx", Workbook());
			m_server.Put("text.xlsx", "no workbook");

			XDocument cacheMap = Poll(1,
				Job("JobExcelDownloadAndConvertToImage", "book.xlsx", Path.Combine(m_sDir, "out", "data.jpg"), "<SheetName>Data</SheetName><Minimum>A1</Minimum><Maximum>C5</Maximum>"),
				Job("JobExcelDownloadAndConvertToImage", "text.xlsx", Path.Combine(m_sDir, "out", "text.jpg"), "<SheetName>Data</SheetName>"));

			// Results come in job order: the worksheet's picture cannot be made, and the text
			// download is no zip package.
			Assert.Equal(new[] { "Image could not be created.", "File could not be loaded." }, Results(cacheMap));
			Assert.Empty(Directory.GetFiles(Path.Combine(m_sDir, "out")));
		}

		[Fact]
		public void ExcelDialogPath_ListsTheSheets_AndAWorksheetGivesItsUsedRange()
		{
			string sFile = Path.Combine(m_sDir, "book.xlsx");
			File.WriteAllBytes(sFile, Workbook());
			Excel2ImageConvertor convertor = Excel2ImageConvertor.Excel2ImageConvertorInstance;
			convertor.ExcelFileName = sFile;
			try
			{
				Assert.True(convertor.LoadExcelFile());
				Assert.Equal(new[] { "Data", "Chart1" }, convertor.Sheets.Cast<object>()
					.Select(o => o is Worksheet ? ((Worksheet)o).Name : ((Chart)o).Name));
				convertor.SetSheet("Data");
				Assert.Equal("A1", convertor.Minimum);
				Assert.Equal("C5", convertor.Maximum);
			}
			finally
			{
				// The convertor instance is shared, so the workbook is closed even when an
				// assertion fails.
				convertor.CloseWorkbook(true);
			}
		}
	}
}

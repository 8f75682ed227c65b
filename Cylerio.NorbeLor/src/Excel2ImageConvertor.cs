/*
 * Renders one sheet of an Excel workbook into a BMP file through a single shared, hidden Excel
 * instance that is created on first use. A caller sets ExcelFileName and ImageFileName, then calls
 * LoadExcelFile. It picks a worksheet or chart by name with SetSheet, sets the cell range with
 * SetRange, calls CreateImage and finally calls CloseWorkbook. Between these calls, fields hold
 * the workbook, sheet, chart and range COM objects, and CloseWorkbook releases them. Dispose also
 * quits Excel and restores the thread culture that the constructor changed. Excel exports a chart
 * directly, while a worksheet range is copied to the clipboard as a picture and converted from EMF
 * to BMP by a native library.
 */
using Excel = Microsoft.Office.Interop.Excel;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Cylerio.NpNetUtils;

namespace Cylerio.NorbeLor
{
	public class Excel2ImageConvertor
	{
		/// <summary>
		/// Created lazily by ExcelApplication and kept for every later workbook; only Dispose quits
		/// and releases it.
		/// </summary>
		private Excel.Application application = null;
		static Excel2ImageConvertor excel2ImageConvertorInstance = null;
		
		/// <summary>
		/// Culture of the thread that built the instance, put back by Dispose after the constructor
		/// switched that thread to en-US.
		/// </summary>
		readonly CultureInfo oldCI;

		private string excelFileName = null;
		private string imageFileName = null;

		/// <summary>
		/// COM objects of the open workbook. Because of the SetSheet overloads, at most one of
		/// currentWorksheet and currentChart is set at a time. CloseWorkbook releases and clears
		/// all four.
		/// </summary>
		Excel.Workbook currentWorkbook = null;
		Excel.Worksheet currentWorksheet = null;
		Excel.Chart currentChart = null;
		Excel.Range currentRange = null;

		/// <summary>
		/// GetEnhMetaFileBits copies an enhanced metafile's data into a buffer, or returns the size
		/// needed when the buffer is null; DeleteEnhMetaFile frees the handle.
		/// </summary>
		[DllImport("gdi32")]
		public static extern int GetEnhMetaFileBits(int hemf,int cbBuffer,Byte[] lpbBuffer);
		[DllImport("gdi32")]
		public static extern bool DeleteEnhMetaFile(int hemf);

		/// <summary>
		/// Native conversion of an EMF file into a BMP file of the given width and height.
		/// CreateImageFromWorkSheet treats 0 as success and any other result as a Win32 error code.
		/// </summary>
		[DllImport("EMF2BMPConvertor.dll", EntryPoint = "?ConvertToBMP@CConvertEMFToBMP@@QAEHPBD0HH@Z")]
        private static extern int ConvertToBMP(string strFileName, string strBMPFile, Int32 width, Int32 height);

		// Only a COM object is released through Marshal; an object of Excel's stand-in is none.
		private static void ReleaseComObject(object o)
		{
			if (Marshal.IsComObject(o))
				Marshal.FinalReleaseComObject(o);
		}

		/// <summary>
		/// Returns null after tracing when Excel cannot be started. LoadExcelFile then fails on the
		/// null and catches the resulting exception. The instance is hidden and marked as not under
		/// user control.
		/// </summary>
		private Excel.Application ExcelApplication
		{
			get
			{
				if (application == null)
				{
					try
					{
						application = new Excel.ApplicationClass();
						application.Visible = false;
						application.UserControl = false;
					}
					catch (Exception exc)
					{
						Trace.WriteLine("Excel2ImageConvertor::ExcelApplication: Exception " 
							+ exc);
					}
				}
				return application;
			}
		}

		/// <summary>
		/// Lazily creates the one shared converter. Jobs reuse it, so the Excel instance and the
		/// en-US culture stay in place across jobs until Dispose.
		/// </summary>
		public static Excel2ImageConvertor Excel2ImageConvertorInstance
		{
			get
			{
				if (excel2ImageConvertorInstance == null)
				{
					excel2ImageConvertorInstance = new Excel2ImageConvertor();
				}
				return excel2ImageConvertorInstance;
			}
		}

		public string ExcelFileName
		{
			set
			{
				if (excelFileName != value)
				{
					excelFileName = value;
				}
			}
			get
			{
				return excelFileName;
			}
		}

		public string ImageFileName
		{
			set
			{
				if (imageFileName != value)
				{
					imageFileName = value;
				}
			}
			get
			{
				return imageFileName;
			}
		}

		public Excel.Sheets Sheets
		{
			get
			{
				try
				{
					if (currentWorkbook != null)
					{
						return currentWorkbook.Sheets;
					}
				}
				catch (Exception exc)
				{
					Trace.WriteLine("Excel2ImageConvertor::Sheets: Exception " 
						+ exc);
				}
				return null;
			}
		}

		/// <summary>
		/// Address of the top-left cell of the worksheet's used range, such as "B3" for a range
		/// starting at column 2, row 3. Returns null when no worksheet is set or on error.
		/// </summary>
		public string Minimum
		{
			get
			{
				try
				{
					if (
						currentWorksheet != null &&
						currentWorksheet.UsedRange != null
						)
					{
						return GetColumn(currentWorksheet.UsedRange.Column) + currentWorksheet.UsedRange.Row;
					}
				}
				catch (Exception exc)
				{
					Trace.WriteLine("Excel2ImageConvertor::Minimum: Exception " 
						+ exc);
				}
				return null;
			}
		}

		/// <summary>
		/// Address of the bottom-right cell of the used range. For a range at column 2, row 3 with
		/// 4 columns and 10 rows, the column is 2+4-1=5 and the row is 3+10-1=12, giving "E12".
		/// </summary>
		public string Maximum
		{
			get
			{
				try
				{
					if (
						currentWorksheet != null && 
						currentWorksheet.UsedRange != null
						)
					{
						return GetColumn(currentWorksheet.UsedRange.Column + currentWorksheet.UsedRange.Columns.Count - 1) + (currentWorksheet.UsedRange.Row + currentWorksheet.UsedRange.Rows.Count - 1);
					}
				}
				catch (Exception exc)
				{
					Trace.WriteLine("Excel2ImageConvertor::Maximum: Exception " 
						+ exc);
				}
				return null;
			}
		}

		/// <summary>
		/// A chart, when set, wins over the worksheet; with neither set the result is null.
		/// </summary>
		public string CurrentCodeName
		{
			get
			{
				try
				{
					if (currentChart != null)
					{
						return currentChart.CodeName;
					}
					else
					{
						if (currentWorksheet != null)
						{
							return currentWorksheet.CodeName;
						}
					}
				}
				catch (Exception exc)
				{
					Trace.WriteLine("Excel2ImageConvertor::CurrentCodeName: Exception " 
						+ exc);
				}
				return null;
			}
		}

		/// <summary>
		/// Uses the same precedence as CurrentCodeName: the chart's name, else the worksheet's
		/// name, else null.
		/// </summary>
		public string CurrentSheetName
		{
			get
			{
				try
				{
					if (currentChart != null)
					{
						return currentChart.Name;
					}
					else
					{
						if (currentWorksheet != null)
						{
							return currentWorksheet.Name;
						}
					}
				}
				catch (Exception exc)
				{
					Trace.WriteLine("Excel2ImageConvertor::CurrentSheetName: Exception " 
						+ exc);
				}
				return null;
			}
		}

		/// <summary>
		/// Private, so instances come only from Excel2ImageConvertorInstance. Switches the calling
		/// thread's culture to en-US and keeps the previous one for Dispose.
		/// </summary>
		private Excel2ImageConvertor()
		{
			try
			{
				oldCI = Thread.CurrentThread.CurrentCulture;
				Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
			}
			catch (Exception exc)
			{
				Trace.WriteLine("Excel2ImageConvertor::Excel2ImageConvertor: Exception " 
					+ exc);
			}
		}

		/// <summary>
		/// Closes the workbook and clears the file name before quitting Excel; any exception is
		/// only traced.
		/// </summary>
		public void Dispose ()
		{
			try
			{
				CloseWorkbook(true);
				if (application != null)
				{
					application.Quit();
					ReleaseComObject(application);
					application = null;
				}
				Thread.CurrentThread.CurrentCulture = oldCI;
			}
			catch(Exception exc)
			{
				Trace.WriteLine("Excel2ImageConvertor::Dispose:Exception " 
					+ exc.Message);
			}
		}

		/// <summary>
		/// Closes any previous workbook but keeps ExcelFileName, then opens the file read-only
		/// without updating links. A missing file is skipped without error. Returns false if
		/// opening throws; otherwise it reports whether currentWorkbook is set.
		/// </summary>
		public bool LoadExcelFile()
		{
			try
			{
				CloseWorkbook(false);
				if (File.Exists(excelFileName) == true)
				{
				    Excel.Workbooks workbooks = ExcelApplication.Workbooks;
				    currentWorkbook =
					workbooks.Open(excelFileName, 0, true,
					5, "", "",
					true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t",
					false, false, 0, true,
					1, 0);
				    // Only the Workbooks collection is released here; the opened workbook stays in
				    // currentWorkbook until CloseWorkbook.
				    ReleaseComObject(workbooks);
	            }
			}
			catch(Exception exc)
			{
				Trace.WriteLine("Excel2ImageConvertor::LoadExcelFile:exc " 
					+ exc.Message);
				return false;
			}

			return currentWorkbook != null;
		}

		/// <summary>
		/// Matches worksheets and charts by exact, case-sensitive name, activates the match and
		/// makes it current. If nothing matches, the current sheet is left as it was, which right
		/// after LoadExcelFile means none.
		/// </summary>
		public void SetSheet(string sheetName)
		{
			if (currentWorkbook != null)
			{
				Excel.Sheets sheets = currentWorkbook.Sheets;

				// find wanted sheet and release the rest
				bool breakLoop = false;
				foreach (object sheetObject in sheets)
				{
					Excel.Worksheet worksheet = sheetObject as Excel.Worksheet;
					if (worksheet != null && worksheet.Name == sheetName)
					{
						worksheet.Activate();
						SetSheet(worksheet);
						breakLoop = true;
					}
					Excel.Chart chart = sheetObject as Excel.Chart;
					if (chart != null && chart.Name == sheetName)
					{
						chart.Activate();
						SetSheet(chart);
						breakLoop = true;
					}
					// The matched sheet is not released, since a current field now owns it; each
					// sheet passed over before it is released.
					if (breakLoop == true) {break;}
					ReleaseComObject(sheetObject);
				}

				ReleaseComObject(sheets);
			}
		}

		public void SetSheet(Excel.Worksheet sheet)
		{
			currentWorksheet = sheet;
			if (sheet != null)
			{
				currentChart = null;
			}
		}

		public void SetSheet(Excel.Chart sheet)
		{
			currentChart = sheet;
			if (sheet != null)
			{
				currentWorksheet = null;
			}
		}

		/// <summary>
		/// Drops the previous range reference and asks the worksheet for the range between the two
		/// cell addresses. Returns true for a chart, which needs no range, or when Excel accepts
		/// the addresses. An address Excel rejects is traced and gives false.
		/// </summary>
		public bool SetRange(string minimum, string maximum)
		{
			currentRange = null;
			bool bRangeSet = currentChart != null;
			try
			{
				if (currentWorksheet != null)
				{
					currentRange = currentWorksheet.get_Range(minimum, maximum);
					bRangeSet = true;
				}
			}
			catch(Exception exc)
			{
				Trace.WriteLine("Excel2ImageConvertor::SetRange: "+exc);
			}

			return bRangeSet;
		}

		/// <summary>
		/// Charts take precedence over worksheets, matching CurrentSheetName; with neither set the
		/// result is false.
		/// </summary>
		public bool CreateImage()
		{
			if (currentChart != null)
			{
				return CreateImageFromChart();
			}
			else
			{
				if (currentWorksheet != null)
				{
					return CreateImageFromWorkSheet();
				}
			}
			return false;
		}

		/// <summary>
		/// Releases range, sheet and chart before closing the workbook without saving. If Close
		/// throws, the workbook field is kept and the failure is only traced. Passing true also
		/// clears ExcelFileName.
		/// </summary>
		public void CloseWorkbook(bool resetFileName)
		{
			if (currentRange != null)
			{
				ReleaseComObject(currentRange);
				currentRange = null;
			}

			if (currentWorksheet != null)
			{
				ReleaseComObject(currentWorksheet);
				currentWorksheet = null;
			}

			if (currentChart != null)
			{
				ReleaseComObject(currentChart);
				currentChart = null;
			}

			if (currentWorkbook != null)
			{
				try
				{
					currentWorkbook.Close(false, Type.Missing, Type.Missing); 
					ReleaseComObject(currentWorkbook);
					currentWorkbook = null;
				}
				catch (Exception exc)
				{
					Trace.WriteLine("Excel2ImageConvertor::CloseWorkbook: Exception " 
						+ exc);
				}
			}

			if (resetFileName == true)
			{
				excelFileName = null;
			}
		}

		/// <summary>
		/// Needs a range from SetRange. The range is copied as a screen picture, read back from the
		/// clipboard as an enhanced metafile and written to a .emf file beside ImageFileName. It is
		/// then converted into a .bmp with the same base name, so ImageFileName must end in .bmp
		/// for callers to find the result. Returns false if CopyPicture reports failure, no
		/// metafile is read, or any step throws.
		/// </summary>
		private bool CreateImageFromWorkSheet()
		{
			if (currentRange != null)
			{
				try
				{
					Clipboard.Clear();
					if ((bool)currentRange.CopyPicture(
						Excel.XlPictureAppearance.xlScreen,
						Excel.XlCopyPictureFormat.xlPicture)
						)
					{
						// Reads the copied picture back from the clipboard using Excel's window
						// handle; a null result is traced and makes the method fail.
						Metafile metafile = Cylerio.NpNetUtils.ClipboardUtils.GetEnhMetafileOnClipboard(new IntPtr(ExcelApplication.Hwnd));
						if (metafile != null)
						{
							int iWidth = metafile.Width;
							int iHeight = metafile.Height;
							int henhmetafile = metafile.GetHenhmetafile().ToInt32();
							// The first call, with a zero size and a null buffer, returns the byte
							// count; the second fills a buffer of that size. Width and height are
							// read before the metafile is disposed.
							int iBits = GetEnhMetaFileBits(henhmetafile,0,null);
							byte[] arrBits = new byte[iBits];
							bool bBits = GetEnhMetaFileBits(henhmetafile, iBits, arrBits) > 0;
							DeleteEnhMetaFile(henhmetafile);
							metafile.Dispose();
                            if (!bBits)
							{
								Trace.WriteLine("Excel2ImageConvertor::CreateImageFromWorkSheet: GetEnhMetaFileBits Failed!" );
								return false;
							}
							string directoryName = Path.GetDirectoryName(imageFileName);
							string fileName = Path.GetFileNameWithoutExtension(imageFileName);
							// Example: ImageFileName C:\out\x.bmp gives C:\out\x.emf here and
							// C:\out\x.bmp for the converted image.
							string tempEmf = Path.Combine(directoryName, fileName+".emf");
							FileStream emfStream = File.Open(tempEmf, FileMode.Create);
							emfStream.Write(arrBits, 0, iBits);
							emfStream.Close();

							string tempBmp = Path.Combine(directoryName, fileName+".bmp");
							int error = ConvertToBMP(tempEmf, tempBmp, iWidth, iHeight);
							// The EMF is only an intermediate file and is deleted whatever the
							// conversion result.
							File.Delete(tempEmf);

							if (error != 0)
							{
								Win32Exception exc = new Win32Exception(error);
								Trace.WriteLine("Excel2ImageConvertor::CreateImageFromWorkSheet: Exception " 
									+ exc);
							}
							return error == 0;
						}
						else
						{
							Trace.WriteLine("Excel2ImageConvertor::CreateImageFromWorkSheet: Metafile is null");
							return false;
						}
					}
				}
				catch(Exception exc)
				{
					Trace.WriteLine("Excel2ImageConvertor::CreateImageFromWorkSheet:exc " 
						+ exc.Message);
				}
			}
			
			return false;
		}

        /// <summary>
        /// Lets Excel export the chart to ImageFileName with the BMP filter and no filter dialog;
        /// the result is Export's own success flag.
        /// </summary>
        private bool CreateImageFromChart() 
        {
            try {
                if (currentChart != null)
				{
					return currentChart.Export(imageFileName, "BMP", false);
					}
				}
				catch(Exception exc)
				{
					Trace.WriteLine("Excel2ImageConvertor::CreateImageFromChart:exc " 
						+ exc.Message);
				}

				return false;
			}

			/// <summary>
			/// Turns a 1-based column number into letters, base 26 with no zero digit. For 28 the
			/// index is 27, giving B for 27 % 26 = 1 and a prefix of GetColumn(1) = A, so AB.
			/// Likewise 27 gives AA and 703 gives AAA.
			/// </summary>
			static string GetColumn(int index)
			{
				index--;
				int first = index % 26;
				int second = index / 26;
				string column = System.Convert.ToChar(65+first).ToString();
				if (second > 0)
				{
					column = GetColumn(second) + column;
				}
				return column;
			}
    }
}

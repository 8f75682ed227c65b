/*
 * Defines a job that turns a downloaded Excel file into an image. The job acts when the cached
 * download exists and either needs updating or has no output yet. UpdateTarget then drives the
 * shared Excel2ImageConvertor through loading, sheet selection, range and image creation into a
 * temporary GUID-named BMP. It optionally crops the image to the job's rectangle, saves it as the
 * output file and marks the item Updated. Any failure leaves a message in args.result instead. The
 * sheet name and the Minimum and Maximum cell addresses are stored as extra XML elements.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Xml.Schema;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Microsoft.Win32.SafeHandles;

using Cylerio.NorbeLor;
using Cylerio.TorbeRa;
using Cylerio.NpNetUtils;

namespace Cylerio.NorbeLor.Jobs
{
    public class JobExcelDownloadAndConvertToImage : JobImage
    {
		private const String SheetNameTag = "SheetName";
		private const String MinimumTag = "Minimum";
		private const String MaximumTag = "Maximum";

		/// <summary>
		/// Cell addresses such as "A1" and "E12" bounding the worksheet area to render; a chart
		/// sheet ignores them.
		/// </summary>
		string sheetName = null;
		private Excel2ImageConvertor excel2ImageConvertor = null;
		string minimum = null;
		string maximum = null;

		public JobExcelDownloadAndConvertToImage(string sUrl, string sDst, bool bCutImage, Rectangle rect)
            : base(sUrl, sDst, bCutImage, rect, JobType.Excel)
		{
        }
        public JobExcelDownloadAndConvertToImage() : this(null, null, false, Rectangle.Empty) {}

		public override int ImageIndex
		{
			get { return (int)IndexOfImage.idxImageExcel; }
		}

		public String Minimum
		{
			get
			{
				return minimum;
			}
			set
			{
				minimum = value;
			}
		}

		public String Maximum
		{
			get
			{
				return maximum;
			}
			set
			{
				maximum = value;
			}
		}

		public string SheetName
		{
			set
			{
				sheetName = value;
			}
			get
			{
				return sheetName;
			}
		}

		/// <summary>
		/// Any element not named here is handed to the base class, with the element's own name
		/// passed as sName.
		/// </summary>
		protected override void ReadElements(XmlReader xmlReader, string sName, string sReferenceDirectory)
		{
			switch (xmlReader.Name)
			{
				case SheetNameTag:
					sheetName = xmlReader.ReadElementString();
					break;
				case MinimumTag:
					minimum = xmlReader.ReadElementString();
					break;
				case MaximumTag:
					maximum = xmlReader.ReadElementString();
					break;
				default:
					base.ReadElements(xmlReader, xmlReader.Name, sReferenceDirectory);
					break;
			}
		}

		protected override void WriteElements(XmlWriter xmlWriter)
		{
			base.WriteElements(xmlWriter);
			xmlWriter.WriteElementString(SheetNameTag, sheetName);
			xmlWriter.WriteElementString(MinimumTag, minimum);
			xmlWriter.WriteElementString(MaximumTag, maximum);
		}

		/// <summary>
		/// Returns the output path without its extension, so C:\out\a.png gives C:\out\a. If
		/// outputFileName cannot be split, the error is traced and null is returned.
		/// </summary>
		protected override string GetUniqueOutputPath()
		{
			try
			{
					// We have to add temp name since the Excel-MetaFile(BitMap) 
					// file does not overwrite
				return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(outputFileName),
												System.IO.Path.GetFileNameWithoutExtension(outputFileName));
			}
			catch(Exception exc)
			{
				Trace.WriteLine("JobExcelDownloadAndConvertToImage::GetUniqueOutputPath: " + exc);
			}
			return null;
		}
		
		/// <summary>
		/// Adds the current output extension to the new name: with outputFileName C:\out\a.png,
		/// D:\x\b becomes D:\x\b.png.
		/// </summary>
		protected override void CreateOutputFileName(string outputName)
		{
			try
			{
				// We have to add temp name since the Excel-BitMap file 
				// does not overwrite
				outputFileName = outputName + System.IO.Path.GetExtension(outputFileName);
			}
			catch(Exception exc)
			{
				Trace.WriteLine("JobExcelDownloadAndConvertToImage::CreateOutputFileName: " + exc);
			}
		}
		
		protected override void UpdateTarget(CachedItemEventArgs args)
		{
			base.UpdateTarget(args);

			String sInputFileName = args.fullPathToCachedLocation;
			if (
				File.Exists(sInputFileName)
				&& (args.status == CachedItemStatus.NeedsUpdate || !File.Exists(outputFileName))
				)
			{
				try
				{
					Directory.CreateDirectory(System.IO.Path.GetDirectoryName(outputFileName));
					String outputDirectory = System.IO.Path.GetDirectoryName(outputFileName);
					// The temporary name ends in .bmp because the worksheet path writes a BMP
					// named after ImageFileName's base name. A fresh GUID keeps it from clashing
					// with other files in the folder.
					String imageFileName = System.IO.Path.Combine(outputDirectory, Guid.NewGuid() + ".bmp");

					// The converter is shared, so both file names must be set before
					// LoadExcelFile. Loading reads ExcelFileName, and image creation reads
					// ImageFileName.
					excel2ImageConvertor = Excel2ImageConvertor.Excel2ImageConvertorInstance;
					excel2ImageConvertor.ExcelFileName = sInputFileName;
					excel2ImageConvertor.ImageFileName = imageFileName;
					if (excel2ImageConvertor.LoadExcelFile())
					{
						excel2ImageConvertor.SetSheet(sheetName);
						// False here means neither a chart nor an accepted range is current, for
						// example when SheetName matched no sheet or Excel rejected the addresses.
						if (excel2ImageConvertor.SetRange(minimum, maximum))
						{
							try
							{
								if (excel2ImageConvertor.CreateImage() && File.Exists(imageFileName))
								{
									// Bitmap keeps its file open until disposed, so the inner
									// finally disposes it before the outer finally deletes the
									// file.
									System.Drawing.Image image = new Bitmap(imageFileName);

									try
									{
										if (m_bCutImage == true)
										{
											// The cropped copy replaces the original, which is
											// disposed at once; the finally then disposes the
											// copy.
											System.Drawing.Image tempImg = Cylerio.NpNetUtils.ImageUtils.CutImage(image, m_rect);
											image.Dispose();
											image = tempImg;
										}
										Cylerio.NpNetUtils.ImageUtils.SaveImage(image, outputFileName);
									}
									finally
									{
										image.Dispose();
									}
									args.status = CachedItemStatus.Updated;
								}
								else
								{
									args.result = "Image could not be created.";
								}
							}
							finally
							{
								if (File.Exists(imageFileName))
								{
									File.Delete(imageFileName);
								}
							}
						}
						else
						{
							args.result = "Too many rows and/or columns: Change the minimum and/or maximum.";
						}
					}
					else
					{
						args.result = "File could not be loaded.";
					}
				}
				catch(Exception exc)
				{
					args.result = exc.Message;
					Trace.WriteLine("JobExcelDownloadAndConvertToImage::UpdateTarget: Exception " + exc.Message);
				}
				finally
				{
					// Releases the workbook and clears ExcelFileName even after an exception,
					// while Excel itself keeps running for the next job.
					if (excel2ImageConvertor != null)
					{
						excel2ImageConvertor.CloseWorkbook(true);
					}
				}
			}
		}
	}
}

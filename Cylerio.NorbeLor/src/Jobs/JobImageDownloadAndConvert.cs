/*
 * Turns a downloaded image into the job's output file. UpdateTarget runs after JobBase's update
 * and takes the cached download. It either copies the download byte for byte, or decodes it,
 * optionally cuts it to the job rectangle and re-encodes it with ImageUtils.SaveImage. Output
 * naming matches JobImage: the extension is stripped for the unique path and put back when the
 * name is rebuilt.
 */
using System;
using System.IO;
using System.Drawing;
using System.Diagnostics;
using System.Drawing.Imaging;

using Cylerio.NpNetUtils;
using Cylerio.TorbeRa;

namespace Cylerio.NorbeLor.Jobs
{
    public class JobImageDownloadAndConvert : JobImage
    {
        public override int ImageIndex
        {
            get { return (int)IndexOfImage.idxImageImage; }
        }
        public JobImageDownloadAndConvert()
            : base(JobType.WebImage)
        {
        }
        public JobImageDownloadAndConvert(string sUrl, string sDst, bool bCutImage, Rectangle rect)
            : base(sUrl, sDst, bCutImage, rect, JobType.WebImage) { }
        protected override string GetUniqueOutputPath()
        {
            try
            {
                return Path.Combine(Path.GetDirectoryName(outputFileName),
                    Path.GetFileNameWithoutExtension(outputFileName));
            }
            catch (Exception exc)
            {
                Trace.WriteLine("JobImageDownloadAndConvert::GetUniqueOutputPath: " + exc);
            }
            return null;
        }

        protected override void CreateOutputFileName(string outputName)
        {
            try
            {
                outputFileName = outputName + Path.GetExtension(outputFileName);
            }
            catch (Exception exc)
            {
                Trace.WriteLine("JobImageDownloadAndConvert::CreateOutputFileName: " + exc);
            }
        }


        protected override void UpdateTarget(CachedItemEventArgs args)
        {
            base.UpdateTarget(args);

            string sSrc = args.fullPathToCachedLocation;

            if (File.Exists(sSrc))
            {
                // Work is done when the cache reports new content or when the output file is
                // missing, so an unchanged download is still written if no output exists.
                if (args.status == CachedItemStatus.NeedsUpdate ||
                    !File.Exists(outputFileName))
                {
                    try
                    {
                        Stream imageStreamIn = new FileStream(sSrc, FileMode.Open, FileAccess.Read);
                        try
                        {
                            // GDI+ needs the source stream open while the image lives, so the
                            // stream is closed only after the image is disposed.
                            Image image = Image.FromStream(imageStreamIn);
                            try
                            {
                                ImageFormat imageFormatSrc = image.RawFormat;
                                ImageFormat imageFormatDst = CUtils.Extension2ImageFormat(outputFileName);

                                // Re-encodes when cutting or when the formats differ, e.g. a PNG
                                // download with a .jpg output; a JPEG download saved as .jpg
                                // without cutting is copied unchanged.
                                if (m_bCutImage || imageFormatSrc.Guid != imageFormatDst.Guid)
                                {
                                    if (m_bCutImage)
                                        image = ImageUtils.CutImage(image, m_rect);

                                    ImageUtils.SaveImage(image, outputFileName);
                                }
                                else
                                {
                                    File.Copy(sSrc, outputFileName, true);
                                }
                            }
                            finally
                            {
                                image.Dispose();
                            }
                        }
                        finally
                        {
                            imageStreamIn.Close();
                        }
                        // Set only after a successful write; on an exception the status stays as
                        // it was and args.result holds the message.
                        args.status = CachedItemStatus.Updated;
                    }
                    catch (Exception e)
                    {
                        args.result = e.Message;
                        Trace.WriteLine("JobImageDownloadAndConvert::UpdateTarget: Exception " + e.Message);
                    }
                }
            }
        }
    }
}

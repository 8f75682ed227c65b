/*
 * Runs whole jobs through JobTestBase.Poll, then checks the files they write, the requests
 * TestHttpServer logged and the Result attributes in the saved cache map. It also round-trips a
 * configuration through JobGeneric.WriteConfigFile and ReadConfigFile, checks that a truncated
 * configuration throws, and renders an HTML page to a cut image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Cylerio.NorbeLor;
using Cylerio.NorbeLor.Jobs;
using Cylerio.TorbeRa;
using Xunit;

namespace Cylerio.Tests
{
	public class JobTests : JobTestBase
	{
		[Fact]
		public void ImageJob_WritesTheCutJpeg_AndTheNextPollOfAnUnchangedFileDownloadsNothing()
		{
			m_server.Put("photo.png", Png(200, 100));
			string sOut = Path.Combine(m_sDir, "out", "photo.jpg");

			// Rect is x,y,width,height, so the 200x100 PNG is cut to 50x40 starting at (10,20);
			// two polls let the second one send the stored ETag back.
			XDocument cacheMap = Poll(2, Job("JobImageDownloadAndConvert", "photo.png", sOut, "<CutImage>true</CutImage><Rect>10,20,50,40</Rect>"));

			using (Image image = Image.FromFile(sOut))
			{
				Assert.Equal(ImageFormat.Jpeg.Guid, image.RawFormat.Guid);
				Assert.Equal(new Size(50, 40), image.Size);
			}
			// The second request carries If-None-Match, which the server answers with 304 because
			// the PNG bytes did not change, so the cache map keeps Not modified as the result.
			Assert.Equal(new[] { "GET photo.png", "GET photo.png conditional" }, m_server.Requests);
			Assert.Equal(new[] { "Not modified" }, Results(cacheMap));
			XElement item = cacheMap.Descendants("CCachedItemHttp").Single();
			// The update time is set even though the last poll downloaded nothing.
			Assert.True(DateTime.Parse((string)item.Attribute("LastTimeUpdated")) > DateTime.Now.AddMinutes(-1));
		}

		[Fact]
		public void XslTransformJob_WritesTheTransformedOutput()
		{
			m_server.Put("data.xml", "<list><entry>Alpha</entry><entry>Beta</entry></list>");
			string sTemplate = Path.Combine(m_sDir, "page.xslt");
			File.WriteAllText(sTemplate, "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\"><xsl:output method=\"html\"/>" +
				"<xsl:template match=\"/\"><ul><xsl:for-each select=\"list/entry\"><li><xsl:value-of select=\".\"/></li></xsl:for-each></ul></xsl:template></xsl:stylesheet>");
			string sOut = Path.Combine(m_sDir, "out", "data.html");

			// photo.png is never Put, so the second job's download fails; the check below only
			// shows that it was still requested, that is, that both jobs ran.
			Poll(1, Job("JobXmlDownloadAndXslTransform", "data.xml", sOut, "<Template>page.xslt</Template>"),
				Job("JobImageDownloadAndConvert", "photo.png", Path.Combine(m_sDir, "out", "later.jpg")));

			// Whitespace is removed before comparing, so only the elements and their text are
			// checked.
			Assert.Equal("<ul><li>Alpha</li><li>Beta</li></ul>", System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(sOut), "\\s", ""));
			Assert.Contains("GET photo.png", m_server.Requests);
		}

		[Fact]
		public void AFailedDownload_LeavesItsResultText_AndTheOtherJobsRun()
		{
			m_server.Put("photo.png", Png(20, 10));
			string sOut = Path.Combine(m_sDir, "out", "photo.png");

			XDocument cacheMap = Poll(1, Job("JobImageDownloadAndConvert", "missing.png", Path.Combine(m_sDir, "out", "missing.jpg")),
				Job("JobImageDownloadAndConvert", "photo.png", sOut));

			// The first result is taken as the missing.png job's; its text holds the 404 status,
			// and that job writes no output.
			Assert.Contains("404", Results(cacheMap)[0]);
			Assert.False(File.Exists(Path.Combine(m_sDir, "out", "missing.jpg")));
			Assert.True(File.Exists(sOut));
		}

		[Fact]
		public void WrittenConfiguration_ReadsBackEveryJobWithItsSettings()
		{
			string sConfig = Path.Combine(m_sDir, "ConversionJobs.xml");
			JobImageDownloadAndConvert image = new JobImageDownloadAndConvert("http://127.0.0.1/a.png", Path.Combine(m_sDir, "a.jpg"), true, new Rectangle(1, 2, 3, 4));
			image.PollTime = TimeSpan.FromMinutes(5);
			// The & in the query string checks that the URL survives XML escaping on write and
			// read.
			JobXmlDownloadAndConvertToChannel feed = new JobXmlDownloadAndConvertToChannel("http://127.0.0.1/f.rss?x=1&y=2", Path.Combine(m_sDir, "t.xslt"), Path.Combine(m_sDir, "f.chn"));
			List<JobBase> jobs = new List<JobBase> { image, feed };
			foreach (JobBase job in jobs)
				job.Id = Guid.NewGuid();
			JobGeneric.WriteConfigFile(jobs, sConfig, null);

			List<JobBase> read = new List<JobBase>();
			JobGeneric.ReadConfigFile(read, sConfig);

			JobImageDownloadAndConvert image2 = Assert.IsType<JobImageDownloadAndConvert>(read[0]);
			Assert.Equal(new Rectangle(1, 2, 3, 4), image2.ImageRectangle);
			Assert.True(image2.CutImage);
			Assert.Equal(TimeSpan.FromMinutes(5), image2.PollTime);
			JobXmlDownloadAndConvertToChannel feed2 = Assert.IsType<JobXmlDownloadAndConvertToChannel>(read[1]);
			Assert.Equal(feed.Url, feed2.Url);
			Assert.Equal(feed.Template, feed2.Template);
			Assert.Equal(feed.Id, feed2.Id);
		}

		[Fact]
		public void AConfigurationCutShort_IsReportedToTheReader()
		{
			string sConfig = Path.Combine(m_sDir, "ConversionJobs.xml");
			string sJob = Job("JobImageDownloadAndConvert", "b.png", "b.jpg");
			// Cuts 60 characters into the second job, and ten characters past the start of its
			// <Id> element, inside the Id text. Both leave elements unclosed, so the reader must
			// throw rather than keep the jobs read so far.
			foreach (int iCut in new[] { 60, sJob.IndexOf("<Id>") + 10 })
			{
				File.WriteAllText(sConfig, "<?xml version=\"1.0\"?>\n<items>\n" + Job("JobImageDownloadAndConvert", "a.png", "a.jpg") + sJob.Substring(0, iCut));

				Assert.Throws<System.Xml.XmlException>(() => JobGeneric.ReadConfigFile(new List<JobBase>(), sConfig));
			}
		}

		[Fact]
		public void HtmlJob_WritesThePictureOfThePage_CutToItsRectangle()
		{
			m_server.Put("page.html", "<html><body style=\"margin:0;background:#3060c0\"><div style=\"width:200px;height:100px;background:#e04020\"></div></body></html>");
			string sOut = Path.Combine(m_sDir, "out", "page.jpg");

			// The page is 400x300 with a 200x100 red block at the top left on a blue body. The
			// 100x100 cut from (150,50) maps pixel (20,20) to page (170,70), which is red, and
			// (80,80) to (230,130), which is blue.
			Poll(1, Job("JobHtmlDownloadAndConvertToImage", "page.html", sOut,
				"<CutImage>true</CutImage><Rect>150,50,100,100</Rect><BrowserWidth>400</BrowserWidth><BrowserHeight>300</BrowserHeight>"));

			using (Bitmap image = new Bitmap(sOut))
			{
				Assert.Equal(new Size(100, 100), image.Size);
				Assert.True(image.GetPixel(20, 20).R > 200, "the red block of the page");
				Assert.True(image.GetPixel(80, 80).B > 150, "the blue background of the page");
			}
		}

		[Fact]
		public void HtmlJob_OfAPageThatDoesNotAnswer_LeavesAResultAndNoImage()
		{
			string sOut = Path.Combine(m_sDir, "out", "page.jpg");

			// The server prefix is replaced by loopback port 1, so the page request has no server
			// to reach.
			XDocument cacheMap = Poll(1, Job("JobHtmlDownloadAndConvertToImage", "page.html", sOut).Replace(m_server.Prefix, "http://127.0.0.1:1/"));

			Assert.False(File.Exists(sOut));
			Assert.Equal("The page could not be captured.", (string)cacheMap.Descendants("CCachedItemHttp2Image").Single().Attribute("Result"));
		}
	}
}

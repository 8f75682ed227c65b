/*
 * Exercises the channel jobs end to end against the local test server from JobTestBase. The
 * constructor points the channel wrapper's work folder into the test directory and publishes an
 * RSS feed with two PNG enclosures. Each test builds a job, polls it a set number of times, and
 * checks the channel file written, the images beside it and, where it matters, which requests
 * reached the server. The last test writes the control channel without any server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Cylerio.NorbeLor;
using Cylerio.NorbeLor.Jobs;
using Cylerio.NpChnl1002Wrapper;
using Cylerio.TorbeRa;
using Xunit;

namespace Cylerio.Tests
{
	public class ChannelTests : JobTestBase
	{
		/// <summary>
		/// {0} takes the server prefix so the enclosures point back at the test server; the first
		/// title holds an Omega and double quotes to test escaping.
		/// </summary>
		private const string c_sFeed = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<rss version=\"2.0\">\n<channel>\n<title>News</title>\n" +
			"<item>\n<title>Ohm \u03a9 \"quoted\"</title>\n<description>First</description>\n<enclosure url=\"{0}one.png\" type=\"image/png\" length=\"1\"/>\n</item>\n" +
			"<item>\n<title>Second</title>\n<description>Two</description>\n<enclosure url=\"{0}two.png\" type=\"image/png\" length=\"1\"/>\n</item>\n" +
			"</channel>\n</rss>\n";

		public ChannelTests()
		{
			// The work folder is a static field, so it is set anew for each test instance's
			// directory.
			Chnl1002Wrapper.m_sWorkDir = Directory.CreateDirectory(Path.Combine(m_sDir, "MediaCacheMaps")).FullName;
			m_server.Put("feed.rss", string.Format(c_sFeed, m_server.Prefix));
			m_server.Put("one.png", Png(4, 4));
			m_server.Put("two.png", Png(6, 6));
		}

		[Fact]
		public void FeedWithTheDefaultTemplate_WritesAWindows1252Channel_ReferringToTheLocalImages()
		{
			string sTemplate = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Templates", "RssTemplate_01", "RssTemplate_01.xslt");
			string sOut = Path.Combine(m_sDir, "out", "news.chn");

			Poll(2, Job("JobXmlDownloadAndConvertToChannel", "feed.rss", sOut, "<Template>" + sTemplate + "</Template>"));

			string[] aLines = File.ReadAllLines(sOut, Encoding.GetEncoding(1252));
			Assert.True(Utils.IsValidTemplateFile(sOut));
			// Omega is outside Windows-1252, so the default template's output writes it as &#937;,
			// and each double quote inside a TEXT value is doubled.
			Assert.Equal("TEXT \"Ohm &#937; \"\"quoted\"\"\"", aLines[2]);
			// Substring(7) drops "IMAGE", the space and the opening quote, and TrimEnd removes the
			// closing quote, leaving the bare file name.
			string[] aImages = aLines.Where(s => s.StartsWith("IMAGE ")).Select(s => s.Substring(7).TrimEnd('"')).ToArray();
			Assert.Equal(2, aImages.Length);
			foreach (string sImage in aImages)
			{
				Assert.DoesNotContain("/", sImage);
				Assert.True(File.Exists(Path.Combine(m_sDir, "out", sImage)));
			}
			// Over two polls, one.png must be fetched unconditionally only once.
			Assert.Equal(1, m_server.Requests.Count(s => s == "GET one.png"));
		}

		[Fact]
		public void FeedWithAChannelTemplate_WritesOneBlockForEachItem()
		{
			string sTemplate = Path.Combine(m_sDir, "template.chn");
			File.WriteAllLines(sTemplate, new[] { "CHNL 1002", "SLIDE 5", "TEXT \"\\rss\\channel\\item\\title\"", "IMAGE \"\\rss\\channel\\item\\enclosure[@attr=url]\"" });
			string sOut = Path.Combine(m_sDir, "out", "news.chn");

			Poll(1, Job("JobXmlDownloadAndConvertToChannel", "feed.rss", sOut, "<Template>" + sTemplate + "</Template>"));

			string[] aLines = File.ReadAllLines(sOut);
			Assert.Equal(7, aLines.Length);
			Assert.Equal(new[] { "CHNL 1002", "SLIDE 5", "TEXT \"Ohm \u03a9 \"\"quoted\"\"\"" }, aLines.Take(3));
			Assert.Equal("TEXT \"Second\"", aLines[5]);
			Assert.True(File.Exists(Path.Combine(m_sDir, "out", aLines[6].Substring(7).TrimEnd('"'))));
		}

		[Fact]
		public void ChannelReplication_CopiesTheChannelAndItsImages_AndTheNextPollDownloadsNothing()
		{
			// The VIDEO line checks that files named by commands other than IMAGE are copied too.
			m_server.Put("ch/main.chn", "CHNL 1002\nSLIDE 5\nIMAGE \"one.png\"\nVIDEO \"two.png\"\n");
			m_server.Put("ch/one.png", Png(4, 4));
			m_server.Put("ch/two.png", Png(6, 6));
			string sOut = Path.Combine(m_sDir, "out", "main.chn");

			Poll(2, Job("JobChannelReplication", "ch/main.chn", sOut));

			Assert.True(Utils.IsValidTemplateFile(sOut));
			Assert.True(File.Exists(Path.Combine(m_sDir, "out", "one.png")));
			Assert.True(File.Exists(Path.Combine(m_sDir, "out", "two.png")));
			// The exact list fixes the order: the channel, each referenced file once, then only a
			// conditional request for the channel on the second poll.
			Assert.Equal(new[] { "GET ch/main.chn", "GET ch/one.png", "GET ch/two.png", "GET ch/main.chn conditional" }, m_server.Requests);
		}

		[Fact]
		public void WritingTheConfiguration_WritesTheControlChannelWithEachChannelJob()
		{
			string sPublished = Path.Combine(m_sDir, "Published");
			List<JobBase> jobs = new List<JobBase>
			{
				new JobXmlDownloadAndConvertToChannel("http://127.0.0.1/f.rss", "t.xslt", Path.Combine(sPublished, "feeds", "news.chn")),
				new JobImageDownloadAndConvert("http://127.0.0.1/a.png", Path.Combine(sPublished, "a.jpg"), false, System.Drawing.Rectangle.Empty),
				new JobChannelReplication("http://127.0.0.1/c.chn", Path.Combine(sPublished, "c", "c.chn"))
			};
			string sIndex = Path.Combine(sPublished, "index.chn");

			// Only the two channel jobs give SUBCHANNEL lines, with paths relative to the index's
			// folder and forward slashes; the image job adds none.
			JobGeneric.WriteConfigFile(jobs, Path.Combine(m_sDir, "ConversionJobs.xml"), sIndex);

			Assert.Equal(new[] { "CHNL 1002", "SUBCHANNEL \"feeds/news.chn\"", "SUBCHANNEL \"c/c.chn\"" }, File.ReadAllLines(sIndex));
			Assert.True(Utils.IsValidTemplateFile(sIndex));
		}
	}
}

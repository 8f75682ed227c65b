/*
 * Checks FileRequestUtil.UniversalGet against the shared test HTTP server and against a plain
 * local path. It covers a download with Basic credentials, a failing download that must leave the
 * earlier copy in place, and a local copy that is repeated only after the source's write time
 * moves.
 */
using System;
using System.IO;
using Cylerio.NpNetUtils;
using Xunit;

namespace Cylerio.Tests
{
	public class FileRequestUtilTests : JobTestBase
	{
		[Fact]
		public void UniversalGet_SendsBasicCredentials_AndAFailureKeepsThePreviousCopy()
		{
			m_server.Put("secret.txt", "v1");
			// The server answers 401 to any request whose Authorization header is not exactly this
			// Basic value, built from the user and password passed in the first call below.
			m_server.RequiredAuthorization = "Basic " + Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes("user:pass"));
			string sLocal = Path.Combine(m_sDir, "secret.txt");
			DateTime dtLastModified = DateTime.MinValue;
			string sEtag = null, sResult;

			Assert.True(FileRequestUtil.UniversalGet(m_server.Prefix + "secret.txt", sLocal, ref dtLastModified, ref sEtag, out sResult, false, "user", "pass", null, null, null, true));
			Assert.Equal("v1", File.ReadAllText(sLocal));
			Assert.NotNull(sEtag);
			// The year comes from the fixed Last-Modified header TestHttpServer sends, so this
			// shows the header was read back into the ref value.
			Assert.Equal(2026, dtLastModified.Year);

			// With the wrong password the server answers 401, so UniversalGet returns false with
			// the status in sResult, and the file from the first call stays as it was.
			Assert.False(FileRequestUtil.UniversalGet(m_server.Prefix + "secret.txt", sLocal, ref dtLastModified, ref sEtag, out sResult, true, "user", "wrong", null, null, null, true));
			Assert.Contains("401", sResult);
			Assert.Equal("v1", File.ReadAllText(sLocal));
		}

		[Fact]
		public void UniversalGet_CopiesALocalFile_OnlyWhenItChanged()
		{
			string sSource = Path.Combine(m_sDir, "source.xml");
			File.WriteAllText(sSource, "<a/>");
			string sLocal = Path.Combine(m_sDir, "copy.xml");
			DateTime dtLastModified = DateTime.MinValue;
			string sEtag = null, sResult;

			Assert.True(FileRequestUtil.UniversalGet(sSource, sLocal, ref dtLastModified, ref sEtag, out sResult, false, null, null, null, null, null, true));
			// Same source with the ref time and tag from the first call: nothing changed, so
			// nothing is copied.
			Assert.False(FileRequestUtil.UniversalGet(sSource, sLocal, ref dtLastModified, ref sEtag, out sResult, false, null, null, null, null, null, true));
			Assert.Equal("Not modified", sResult);
			File.SetLastWriteTime(sSource, DateTime.Now.AddMinutes(1));
			Assert.True(FileRequestUtil.UniversalGet(sSource, sLocal, ref dtLastModified, ref sEtag, out sResult, false, null, null, null, null, null, true));
		}
	}
}

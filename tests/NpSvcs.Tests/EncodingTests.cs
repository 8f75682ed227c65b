/*
 * Checks that the HTML-escape fallback keeps Windows-1252 characters and writes others as decimal
 * entities; the emoji becomes one entity for its whole code point.
 */
using System.Text;
using Cylerio.NorbeLor.Jobs;
using Xunit;

namespace Cylerio.Tests
{
	public class EncodingTests
	{
		[Fact]
		public void CharactersOutsideWindows1252_BecomeHtmlEscapes_AndTheOthersStay()
		{
			Encoding encoding = Encoding.GetEncoding(1252, new EncoderReplaceByHtmlEscapeSequenceFallback(), DecoderFallback.ReplacementFallback);

			byte[] aBytes = encoding.GetBytes("\u00e5\u20ac \u03a9 \U0001F600");

			Assert.Equal("\u00e5\u20ac &#937; &#128512;", Encoding.GetEncoding(1252).GetString(aBytes));
		}
	}
}

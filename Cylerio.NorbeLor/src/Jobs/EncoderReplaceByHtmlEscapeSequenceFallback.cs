/*
 * An EncoderFallback that replaces each character the target encoding cannot hold with a decimal
 * numeric character reference. Each Fallback call builds the replacement string, and GetNextChar
 * then hands it out one char at a time.
 */
using System;
using System.Text;

namespace Cylerio.NorbeLor.Jobs
{
	/// <summary>
	/// Writes a character that the encoding lacks as its HTML escape sequence, for example &#8364;.
	/// </summary>
	public class EncoderReplaceByHtmlEscapeSequenceFallback : EncoderFallback
	{
		public override int MaxCharCount
		{
			// The longest output is ten chars: &#1114111; for U+10FFFF.
			get { return 10; }
		}

		public override EncoderFallbackBuffer CreateFallbackBuffer()
		{
			return new Buffer();
		}

		private class Buffer : EncoderFallbackBuffer
		{
			private string m_sReplacement = "";
			private int m_iPosition;

			public override int Remaining
			{
				get { return m_sReplacement.Length - m_iPosition; }
			}

			public override bool Fallback(char charUnknown, int index)
			{
				return Replace(charUnknown);
			}

			public override bool Fallback(char charUnknownHigh, char charUnknownLow, int index)
			{
				// A surrogate pair becomes one code point, so U+1F600 gives &#128512;.
				return Replace(char.ConvertToUtf32(charUnknownHigh, charUnknownLow));
			}

			private bool Replace(int iCodePoint)
			{
				m_sReplacement = "&#" + iCodePoint + ";";
				m_iPosition = 0;
				return true;
			}

			public override char GetNextChar()
			{
				// '\0' signals that the replacement is used up.
				return Remaining > 0 ? m_sReplacement[m_iPosition++] : '\0';
			}

			public override bool MovePrevious()
			{
				if (m_iPosition == 0)
					return false;
				m_iPosition--;
				return true;
			}

			public override void Reset()
			{
				m_sReplacement = "";
				m_iPosition = 0;
			}
		}
	}
}

/*
 * Checks that a Slide written with its XmlWriter method reads back the same objects. It also
 * checks that a clone selects and moves objects apart from the slide it came from, and that
 * ReplicationUtils.ResolveLocation maps a URL's file name into a relative cache directory.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using Cylerio.TorbeRa;
using Xunit;

namespace Cylerio.Tests
{
	public class SlideTests
	{
		[Fact]
		public void WrittenSlide_ReadsBackItsObjects()
		{
			Slide slide = new Slide();
			slide.AddObject(new SlideObject(10, 20, 30, 40));
			StringWriter text = new StringWriter();
			using (XmlWriter writer = XmlWriter.Create(text))
				slide.Write(writer);

			Slide read = new Slide();
			using (XmlReader reader = XmlReader.Create(new StringReader(text.ToString())))
			{
				// Skips the XML declaration so Read starts on the slide element.
				reader.MoveToContent();
				read.Read(reader);
			}

			Assert.Equal(1, read.ObjectCount);
			Assert.Equal(slide.ToString(), read.ToString());
			Assert.Contains("x=\"10\", y=\"20\", w=\"30\", h=\"40\"", read.ToString());
		}

		[Fact]
		public void ClonedSlide_MovesAndSelectsItsOwnObjects()
		{
			Slide slide = new Slide();
			slide.AddObject(new SlideObject(10, 20, 30, 40));
			string sBefore = slide.ToString();

			Slide copy = (Slide)slide.Clone();
			copy.SelectObjects(new Rectangle(0, 0, 100, 100));
			copy.GetObjectIfSelected(0).MoveDelta(5, 5);

			Assert.Equal(sBefore, slide.ToString());
			// The original still has nothing selected and keeps its old position, so neither
			// selection nor objects are shared with the clone.
			Assert.Null(slide.GetObjectIfSelected(0));
			Assert.Contains("x=\"15\", y=\"25\"", copy.ToString());
		}

		[Fact]
		public void ResolveLocation_MapsAUrlIntoARelativeDirectory()
		{
			string sResolved = ReplicationUtils.ResolveLocation("cache", "http://127.0.0.1/media/photo.jpg");

			Assert.Equal(Path.Combine(Path.GetFullPath("cache"), "photo.jpg"), new Uri(sResolved).LocalPath);
		}
	}
}

/*
 * Declares the contracts for a replicator that registers remote sources under a Guid, keeps cached
 * copies and their poll times, and saves and restores its state, along with proxy and
 * authentication settings. It also holds an editable rectangle shape and several serializable
 * slide data classes. On the rectangle, GetSuggestedCursor records which of the eight resize
 * handles lies under the pointer, and MouseMove then either moves the shape or resizes it by that
 * handle. The text slide object turns its Font and Color into strings, so XML serialization stores
 * them as text elements.
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Text;

using System.Windows.Forms;

using System.Xml.Serialization;

using TreeNode = System.Windows.Forms.TreeNode;
using TreeView = System.Windows.Forms.TreeView;
using Application = System.Windows.Forms.Application;
using Binder = System.Runtime.Serialization.SerializationBinder;

using System.Runtime.Serialization;

using System.Security.Cryptography;

namespace Cylerio.TorbeRa.Interfaces
{
	/// <summary>
	/// Every registered item is keyed by a Guid: Add ties a source to an id, and GetCachedFileName
	/// and GetLastUpdateTime look it up by that id.
	/// </summary>
	public interface IReplicator
	{
		void Add(String sUrl, Guid id, IAuthenticationSettings authenticationSettings, IProxySettings proxySettings);
		void Add(JobBase job);
		String GetCachedFileName (Guid id);
		DateTime GetNextUpdateTime();
		void MergeDataFromCacheMap(String sCacheMap);
		void ReadState(String sFile);
		void SaveState(string sFilename);
		bool Update();
		/// <summary>
		/// Returns its three results through out parameters rather than a return value.
		/// </summary>
		void GetLastUpdateTime(Guid id, out string sResult, out DateTime lastUpdatedTime, out DateTime lastCheckedTime);
		void Close();
    }

	/// <summary>
	/// Extends IReplicator with a cache directory, cache cleanup that spares a given set of names,
	/// a per-id Update, and a lookup from an original name to a Guid, which is nullable so a miss
	/// can come back as null.
	/// </summary>
	public interface IReplicatorHandlingPreviouslyReplicatedItems : IReplicator
	{
		string sCacheDir { get; }
		void CleanCache(ICollection<string> colExceptions);
		void Update(Guid id);
		Guid? GetCachedItemGuidByOriginalName(string originalName);
		void Add(String sUrl, Guid id);
	}


	public interface ICachedItem
	{
		DateTime dtLastUpdated { get; }
		DateTime dtNextPollTime { get; }
		String sCachedName {get;set;}
		bool bEnabled { get;}
		String sResult { get; }
		String OriginalName { get; set; }
		DateTime LastTimePolled { get; }
		/// <summary>
		/// ReadState is given the name of the enclosing end element, pairing it with WriteState for
		/// XML persistence of one item.
		/// </summary>
		void ReadState(XmlReader reader, string sEndElement);
		void WriteState(XmlWriter writer);
		bool Update();
	}

	/// <summary>
	/// Proxy settings for replicator
	/// </summary>
	public interface IProxySettings
	{
		string ProxyAddress { get; set; }
		int ProxyPort { get; set; }
		bool ProxyEnabled { get; set; }
		string FullAddress { get; }
		/// <summary>
		/// Authentication settings for proxy
		/// </summary>
		IAuthenticationSettings AuthenticationSettings { get; }
	}

	public interface IAuthenticationSettings
	{
		string Password { get; set; }
		string UserName { get; set; }
		bool Enabled { get; set; }
	}
}
namespace Cylerio.TorbeRa
{
	/// <summary>
	/// Authentication settings
	/// </summary>
	public class AuthenticationSettings : Cylerio.TorbeRa.Interfaces.IAuthenticationSettings
	{
		string password;
		string userName;
		bool enabled;

		public string Password
		{
			get { return password; }
			set { password = value; }
		}

		public string UserName
		{
			get { return userName; }
			set { userName = value; }
		}

		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}
	}

	/// <summary>
	/// The values are set explicitly, so the numeric form of each status stays fixed.
	/// </summary>
	public enum  CachedItemStatus
	{
		NeedsUpdate = 0x00,
		Updated = 0x01,
		NoChange = 0x02
	}

	internal interface IEffect
	{
	}

	/// <summary>
	/// Empty marker interface; CBranchUrl and CBranchPresentation implement it without adding
	/// members.
	/// </summary>
	internal interface IBranch
	{
	}

	/// <summary>
	/// Contract for a shape on an editing surface, covering hit and intersection tests, moving,
	/// resize handles and the cursor to show over them.
	/// </summary>
	internal interface IShape
	{
		System.Windows.Forms.Cursor CursorTool { get; }
		int NrOfHandles { get; }
		void DrawHandles(Graphics g);
		Point GetHandle(int handleNumber);
		System.Windows.Forms.Cursor GetSuggestedCursor(Point p);
		bool HitTest(Point p);
		bool IntersectsWith(Rectangle r);
		void Move(int x, int y);
		void MoveDelta(int xDelta, int yDelta);
		void MouseMove(object sender, MouseEventArgs e);
	}
}

namespace Cylerio.TorbeRa
{
	[Serializable()]
	public class CShapeRectangle : Cylerio.TorbeRa.IShape, System.ICloneable
	{
		public CShapeRectangle() :
			base()
		{
			m_x = 0;
			m_y = 0;
			m_w = 1;
			m_h = 1;
			m_color = Color.Black;
			m_PenWidth = 1;
			m_iSelectedHandle = 4;
			m_bSelected = false;
		}
		/// <summary>
		/// Only the geometry is set here; selection and the selected handle keep their field
		/// initializers (false and 4).
		/// </summary>
		public CShapeRectangle(int x, int y, int w, int h)
			: base()
		{
			this.m_x = x;
			this.m_y = y;
			this.m_w = w;
			this.m_h = h;
		}

		private int m_x;
		private int m_y;
		private int m_h = 1;
		private int m_iSelectedHandle = 4;
		private int m_w = 1;
		private bool m_bSelected;

		/// <summary>
		/// Static, so every rectangle shares one outline color and pen width, and neither is part
		/// of an instance's own state.
		/// </summary>
		static private Color m_color = Color.Black;
		static private int m_PenWidth = 1;

		public bool Selected
		{
			get { return this.m_bSelected; }
			set { this.m_bSelected = value; }
		}

		[Category("Layout")]
		public Rectangle rectangle
		{
			// Returns a new Rectangle value, so changing the result does not change the shape;
			// assign a whole Rectangle to update it.
			get { return new Rectangle(m_x, m_y, m_w, m_h); }
			set 
			{
				m_x = value.X;
				m_y = value.Y;
				m_w = value.Width;
				m_h = value.Height;
			}
		}

		public Object Clone()
		{
			// Clone semantics.
			return Cylerio.TorbeRa.XeroxMachine.Clone(this);
		}

		[Browsable(false)]
		public System.Windows.Forms.Cursor CursorTool
		{
			// Builds a new Cursor from a resource embedded next to this type on every access.
			get { return new Cursor(this.GetType(), "Resources.Rectangle.cur"); }
		}

		[Browsable(false)]
		public int NrOfHandles
		{
			// Handles run clockwise from the top-left: 0 top-left, 1 top middle, 2 top-right, 3
			// right middle, 4 bottom-right, 5 bottom middle, 6 bottom-left, 7 left middle.
			get { return 8; }
		}

		public bool IntersectsWith(Rectangle r)
		{
			Rectangle rect = new Rectangle(m_x,m_y,m_w,m_h);
			return rect.IntersectsWith(r);
		}

		public System.Windows.Forms.Cursor GetSuggestedCursor(Point p)
		{
			// An unselected shape suggests no cursor and leaves m_iSelectedHandle untouched.
			if (!m_bSelected)
				return null;

			// Reset first, so a pointer over no handle leaves -1, which MouseMove reads as a plain
			// move.
			m_iSelectedHandle = -1;
			for (int ha = 0; ha < NrOfHandles; ha++)
			{
				Point hp = GetHandle(ha);
				// A 7x7 box centered on the handle: a handle at (10,10) catches pointers with x
				// and y from 7 to 13.
				Rectangle hr = new Rectangle(hp.X - 3, hp.Y - 3, 7, 7);
				if (hr.Contains(p))
				{
					m_iSelectedHandle = ha;
					break;
				}
			}

			// Opposite handles share a resize cursor, since both drag along the same axis or
			// diagonal.
			switch (m_iSelectedHandle)
			{
				case 0:
				case 4:
					return Cursors.SizeNWSE;
				case 1:
				case 5:
					return Cursors.SizeNS;
				case 2:
				case 6:
					return Cursors.SizeNESW;
				case 3:
				case 7:
					return Cursors.SizeWE;
				default:
					return null;

			}
		}

		public void Move(int x, int y)
		{
			m_x = x;
			m_y = y;
		}

		public void MoveDelta(int xDelta, int yDelta)
		{
			m_x += xDelta;
			m_y += yDelta;
		}
		
		public void DrawHandles(Graphics g)
		{
			if (m_bSelected)
			{
				SolidBrush brush = new SolidBrush(Color.Black);
				for (int ha = 0; ha < NrOfHandles; ha++)
				{
					Point hp = GetHandle(ha);
					Rectangle hr = new Rectangle(hp.X - 3, hp.Y - 3, 7, 7);
					g.FillRectangle(brush, hr);
				}
				// Disposed after the loop because one brush fills all eight handle boxes.
				brush.Dispose();
			}
		}

		public Point GetHandle(int handleNumber)
		{
			// Integer division rounds down: x=10, w=5 gives a center x of 12.
			int xCenter = this.m_x + this.m_w/2;
			int yCenter = this.m_y + this.m_h/2;
			switch (handleNumber)
			{
				case 0:
					return new Point(this.m_x, this.m_y);
				case 1:
					return new Point(xCenter, this.m_y);
				case 2:
					return new Point(this.m_x + this.m_w, this.m_y);
				case 3:
					return new Point(this.m_x + this.m_w, yCenter);
				case 4:
					return new Point(this.m_x + this.m_w, this.m_y + this.m_h);
				case 5:
					return new Point(xCenter, this.m_y + this.m_h);
				case 6:
					return new Point(this.m_x, this.m_y + this.m_h);
				case 7:
					return new Point(this.m_x, yCenter);
				// Any out-of-range number falls back to the top-left corner.
				default:
					return new Point(this.m_x, this.m_y);
			}
		}
		
		public bool HitTest(Point p)
		{
			// Rectangle.Contains takes in the left and top edges but not the right and bottom
			// ones, so x must satisfy m_x <= x < m_x + m_w.
			Rectangle rect = new Rectangle(m_x,m_y,m_w,m_h);
			return rect.Contains(p);
		}

		public void MouseMove(object sender, MouseEventArgs e)
		{
			// With no handle grabbed, the top-left corner jumps to the pointer rather than keeping
			// its offset from it. Until GetSuggestedCursor has run on a selected shape, the handle
			// keeps its initial 4, so a drag resizes from the bottom-right corner.
			if (this.m_iSelectedHandle == -1)
			{
				this.m_x = e.X;
				this.m_y = e.Y;
			}
			else
			{
				MoveSelectedHandle(e.X, e.Y);
			}
		}

		private void MoveSelectedHandle(int x, int y)
		{
			int newx = this.m_x;
			int newy = this.m_y;
			// Despite their names, neww and newh hold the right and bottom edges, not sizes; the
			// width and height come from them at the end.
			int neww = this.m_x + this.m_w;
			int newh = this.m_y + this.m_h;

			switch (this.m_iSelectedHandle)
			{
				case 0:
					newx = x;
					newy = y;
					break;
				case 1:
					newy = y;
					break;
				case 2:
					neww = x;
					newy = y;
					break;
				case 3:
					neww = x;
					break;
				case 4:
					neww = x;
					newh = y;
					break;
				case 5:
					newh = y;
					break;
				case 6:
					newx = x;
					newh = y;
					break;
				case 7:
					newx = x;
					break;
			}
	
			// These two lines read the old m_w and m_h, so they must come before those are
			// overwritten. Example: (10,10,20,20) with handle 0 dragged to (40,5) gives
			// m_x=min(40,29)=29, m_y=5, m_w=max(30-40,1)=1, m_h=25.
			this.m_x = Math.Min(newx, this.m_x + this.m_w - 1);
			this.m_y = Math.Min(newy, this.m_y + this.m_h - 1);
			this.m_w = Math.Max(neww - newx, 1);
			this.m_h = Math.Max(newh - newy, 1);
		} 

		/// <summary>
		/// Not part of IShape; it draws the outline with the shared static pen settings, then the
		/// handles on top when the shape is selected.
		/// </summary>
		public void Draw(Graphics g)
		{
			Pen pen = new Pen(m_color, m_PenWidth);
			g.DrawRectangle(pen, m_x, m_y, m_w, m_h);
			pen.Dispose();
            
            
			if (m_bSelected)
            {
				DrawHandles(g);
            }
        }

		public override string ToString()
		{
			// Yields, for example, x="10", y="10", w="20", h="20", selected="False".
			string xmlFormattedObject = @"x=""{0}"", y=""{1}"", w=""{2}"", h=""{3}"", selected=""{4}""";
			return string.Format(xmlFormattedObject, 
				m_x,
				m_y,
				m_w,
				m_h,
				m_bSelected);
		}
	}
}

namespace Cylerio.TorbeRa
{
	[Serializable()]
	public class CSlideObjectBorder
	{
		public CSlideObjectBorder()
		{}
	}

	[Serializable()]
	public class CSlideObjectBackground
	{
		public CSlideObjectBackground()
		{}

		[Category("Appearance"), Description("Background Color")]
		public Color BackgroundColor
		{
			get; set;
		}

		public void Draw(Graphics g, Rectangle r)
		{
		}
	}

	[Serializable()]
	public class CSlideObjectBranch
	{
		public CSlideObjectBranch()
		{}
		
		[Category("Behavior"), Description("The Url to browse to when clicking on this object")]
		public string Branch
		{
			get; set;
		}
	}

	[Serializable()]
	public class CRemoteObject
	{
		/// <summary>
		/// Chains with a null Url, so Monitor and Distribute start false and the location is unset.
		/// </summary>
		public CRemoteObject() :
			this(null)
		{ }

		public CRemoteObject(string sUrl) 
		{ 
			this.Monitor = false; 
			this.Distribute = false; 
			this.Url = sUrl; 
		}

		[Category("Data"), Description("The location of the remote file")]
		public string Url
		{
			get; set;
		}

		[Category("Behavior")]
		public bool Monitor
		{
			get; set;
		}

		[Category("Behavior")]
		public bool Distribute
		{
			get; set;
		}
	}

	[Serializable()]
	public class CSlideObjectBitmap
	{
		private CRemoteObject m_RemoteObject;

		public CSlideObjectBitmap()
		{
		}

		public CSlideObjectBitmap(string sUrl)
		{
			this.m_RemoteObject = new CRemoteObject(sUrl);
		}

		public CRemoteObject remoteObject
		{
			get { return m_RemoteObject; }
			set { m_RemoteObject = value; }
		}

		/// <summary>
		/// Needs remoteObject to be set, which the parameterless constructor does not do. A null
		/// Url draws nothing; otherwise the Url is opened as a file path, scaled into r, and the
		/// image is released on every call.
		/// </summary>
		public void Draw(Graphics g, Rectangle r)
		{
			string f = m_RemoteObject.Url;
			
			if (f != null)
			{
				Image i = Image.FromFile(f);				
				g.DrawImage(i, r.X, r.Y, r.Width, r.Height);
				i.Dispose();
			}
		}
	}

	[Serializable()]
	public class CSlideObjectMultiMedia
	{
		public CSlideObjectMultiMedia()
		{}

		public CRemoteObject remoteObject { get; set; }

	}

	[Serializable()]
	public class CSlideObjectText
	{
		[XmlIgnore]
		private System.Drawing.Font m_font;
		
		[XmlIgnore]
		private System.Drawing.Color m_textColor;

		public CSlideObjectText() { }

		/// <summary>
		/// XML serialization writes the font as text through the Font TypeConverter's invariant
		/// string, under the element name TextFont, and the setter parses it back.
		/// </summary>
		[Browsable(false), XmlElement("TextFont")]
		public string XmlFont
		{
			get
			{
				System.ComponentModel.TypeConverter c = System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Drawing.Font));
				return c.ConvertToInvariantString(m_font);
			}
			set
			{
				System.ComponentModel.TypeConverter c = System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Drawing.Font));
				m_font = c.ConvertFromInvariantString(value) as System.Drawing.Font;
			}

		}

		[Description("The color of the text"), DefaultValue(typeof(Color), "Black"), XmlIgnore, Browsable(true)]
		private System.Drawing.Color TextColor
		{
			get { return m_textColor; }
			set { m_textColor = value; }
		}

		/// <summary>
		/// Unlike XmlFont, this uses ConvertTo and ConvertFrom without the invariant variants, so
		/// the text follows the converter's default culture; a string the converter rejects makes
		/// the setter throw.
		/// </summary>
		[Browsable(false), XmlElement("TextColor")]
		public string XmlTextColor
		{
			get
			{
				System.ComponentModel.TypeConverter c = System.ComponentModel.TypeDescriptor.GetConverter(m_textColor);
				return c.ConvertTo(m_textColor, typeof(string)) as string;
			}
			set
			{
				System.ComponentModel.TypeConverter c = System.ComponentModel.TypeDescriptor.GetConverter(m_textColor);
				m_textColor = (Color)c.ConvertFrom(value);
			}
		}

		[Category("Data"), Description("The text to be displayed")]
		public string Text
		{
			get; set;
		}
	}

	[Serializable()]
	public class CSlideObjectTextFromFile : CSlideObjectText
	{   
		/// <summary>
		/// Private, so code outside this class cannot create instances with new.
		/// </summary>
		private CSlideObjectTextFromFile()
			: base()
		{}

		public CRemoteObject remoteObject { get; set; }
	}

	internal class CBranchUrl : IBranch
	{
		public CBranchUrl()
		{}
	}

	internal class CBranchPresentation : IBranch
	{
		public CBranchPresentation()
		{}
	}
}
/// <summary>
/// Declared outside any namespace, with explicit values so each job type's number stays fixed.
/// </summary>
public enum JobType {
    Channel = 0,
    Excel = 1,
    RSSFeed = 2,
    WebImage = 3,
    WebPage = 4
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Cylerio.NpNetUtils;

namespace Cylerio.TorbeRa
{
	/// <summary>
	/// A Slide contains a collection of SlideObjects ...
	/// </summary>
	public class Slide : ICloneable
	{
		private List<ISlideObject> m_ObjectList;

		/// <summary>
		/// Initializes a new instance of the Slide class.
		/// </summary>
		public Slide() : this( null )
		{
		}

		/// <summary>
		/// Initializes a new instance of the Slide class.
		/// </summary>
		private Slide( List<ISlideObject> ol )
		{
			m_ObjectList = new List<ISlideObject>();
			if ( ol != null )
			{
				foreach ( ISlideObject o in ol )
					m_ObjectList.Add( ( ISlideObject )o.Clone() );
			}
		}

		/// <summary>
		/// Get object by index. Return null if not selected.
		/// </summary>
		public ISlideObject GetObjectIfSelected( int i )
		{
			return i >= 0 && i < m_ObjectList.Count && m_ObjectList[i].Selected ? m_ObjectList[i] : null;
		}

		#region Read and Write with serialization
		/// <summary>
		/// Will find the 'slide' element-node and will then dive into it and parse all possible further child ndoes, recursively
		/// </summary>
		/// <param name="reader">XmlReader containing a 'page'</param>
		public void Read( XmlReader reader )
		{
			try
			{ 
				if ( reader.HasAttributes )
				{ 
					while (reader.MoveToNextAttribute())
					{
					}
					reader.MoveToElement(); //Moves the reader back to the element node.
				}

				while ( reader.Read() )
				{
					switch ( reader.NodeType )
					{
						case XmlNodeType.Element:
							if ( reader.Name == typeof( SlideObject ).Name )
							{
								XmlSerializer ser = new XmlSerializer( typeof( SlideObject ) );
								SlideObject o = ( SlideObject )ser.Deserialize( reader.ReadSubtree() );
								AddObject( o );
							}
							else
							{
								Debug.WriteLine( "Unknown node=" + reader.Name );
							}
							break;

						case XmlNodeType.Comment:
							break;

						default:
							break;
					}
				}
			}
			catch ( Exception e )
			{
				Trace.WriteLine( "Exception in Slide.Read" );
				Trace.WriteLine( CLog.DescribeException( e ) );
				throw;
			}
		}

		/// <summary>
		/// Writes XML for a 'slide'
		/// </summary>
		/// <param name="writer">XmlWriter used for XML writing.</param>
		public void Write( XmlWriter writer )
		{
			writer.WriteStartElement( "slide" );

			foreach ( ISlideObject x in m_ObjectList )
			{
				writer.WriteWhitespace( Environment.NewLine );
				XmlSerializer ser = new XmlSerializer( x.GetType() );
				XmlSerializerNamespaces nsSer = new XmlSerializerNamespaces();
				nsSer.Add( "", "" );
				ser.Serialize( writer, x, nsSer );
				writer.WriteWhitespace( Environment.NewLine );
			}

			writer.WriteEndElement();
		}
		#endregion

		#region ICloneable Members

		public object Clone()
		{
			return new Slide( m_ObjectList );
		}

		#endregion

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine( string.Format( "Nr of objects = {0}", m_ObjectList.Count ) );
			int index = 0;
			foreach ( ISlideObject o in m_ObjectList )
			{
				sb.AppendLine( string.Format( "-- Object no {0} --", index++ ) );
				sb.Append( o.ToString() );
			}
			return sb.ToString();
		}

		#region Public methods

		public void AddObject( ISlideObject o )
		{
			m_ObjectList.Add( o );
			Trace.WriteLine( "AddObject" );
			Trace.WriteLine( ToString() );
		}

		public void RemoveObject( ISlideObject o )
		{
			m_ObjectList.Remove( o );
			Trace.WriteLine( "RemoveObject" );
			Trace.WriteLine( ToString() );
		}

		public void Draw( Graphics g )
		{
			foreach ( ISlideObject x in m_ObjectList )
			{
				x.Draw( g );
			}
		}

		public ISlideObject GetObjectUnderCursor( Point p )
		{
			foreach ( ISlideObject x in m_ObjectList )
			{
				if ( x.HitTest( p ) )
					return x;
			}
			return null;
		}
		#endregion

		#region Properties

		public int ObjectCount
		{
			get
			{
				return m_ObjectList.Count;
			}
		}

		#endregion

		public void DeleteSelected()
		{
			for ( int i = m_ObjectList.Count - 1; i >= 0; i-- )
			{
				if ( m_ObjectList[i].Selected )
					m_ObjectList.RemoveAt( i );
			}
		}

		public void SelectObjects( Rectangle r )
		{
			foreach ( ISlideObject x in m_ObjectList )
			{
				if ( x.IntersectsWith( r ) )
					x.Selected = true;
			}
		}

		public void SelectAll()
		{
			foreach ( ISlideObject x in m_ObjectList )
				x.Selected = true;
		}

		public void UnselectAll()
		{
			foreach ( ISlideObject x in m_ObjectList )
				x.Selected = false;
		}
	}
}

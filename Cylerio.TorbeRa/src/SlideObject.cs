using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace Cylerio.TorbeRa
{
	/// @brief A ISlideObject is used as base class for drawing objects.
	/// It has 8 handles that can be dragged by the mouse.
	public abstract class ISlideObject : ICloneable
	{
		#region ICloneable Members

		public virtual object Clone()
		{
			return MemberwiseClone();
		}
		#endregion

		/// @brief Draw this object in a given Graphics context.
		public virtual void Draw( Graphics g ) { }

		/// @brief CursorTool
		[Browsable( false )]
		public virtual Cursor CursorTool
		{
			get
			{
				return Cursors.Default;
			}
		}

		public virtual bool Selected
		{
			get
			{
				return false;
			}
			set
			{ }
		}

		#region Handling

		/// @brief Test whether this object intersects a rectangle.
		public virtual bool IntersectsWith( Rectangle r )
		{
			return false;
		}

		/// @brief Move one corner.
		public virtual void Move( int x, int y )
		{ }

		/// @brief Move all dots by delta x and y
		public virtual void MoveDelta( int xDelta, int yDelta )
		{ }

		/// @brief MouseMove
		public virtual void MouseMove( object sender, MouseEventArgs e )
		{ }

		/// @brief Test whether point p is within this object.
		public virtual bool HitTest( Point p )
		{
			return false;
		}

		/// @brief Gets the suggested cursor for the item that p hits.
		public virtual Cursor GetSuggestedCursor( Point p )
		{
			return null;
		}
		#endregion

	}

	/// @brief A SlideObject is used for drawing objects.
	/// This is part of a M-V-C architecture.
	public class SlideObject : ISlideObject
	{
		public CSlideObjectBitmap m_bitmap;
        public CShapeRectangle m_shape;

        private readonly CSlideObjectBorder m_border;
        private readonly CSlideObjectBackground m_background;
        private readonly CSlideObjectText m_text;
        private readonly CSlideObjectMultiMedia m_multimedia;
        private readonly CSlideObjectBranch m_branch;
        private readonly IEffect m_effect;
		
        #region Constructors

        public SlideObject( SlideObject r )
        {
            m_shape = r.m_shape == null ? null : ( CShapeRectangle )r.m_shape.Clone();
            m_border = r.m_border;
            m_background = r.m_background;
            m_text = r.m_text;
            m_bitmap = r.m_bitmap;
            m_multimedia = r.m_multimedia;
            m_branch = r.m_branch;
            m_effect = r.m_effect;
        }



        /// <summary>
        /// Initializes a new instance of the SlideObject class.
        /// </summary>
        public SlideObject()
		{
			m_shape = new CShapeRectangle( 0, 0, 0, 0 );
		}

		public SlideObject( int x, int y, int w, int h )
		{
			m_shape = new CShapeRectangle( x, y, w, h );
		}
		#endregion

		/// <summary>
		/// A copy with its own shape, so that moving or selecting it leaves this object as it is.
		/// </summary>
		public override object Clone()
		{
			return new SlideObject( this );
		}

		public override bool Selected
		{
            get { return m_shape != null && m_shape.Selected; }
            set
			{
                if ( m_shape != null )
                {
                    m_shape.Selected = value;
                }
			}
		}

		public void SetContents( CSlideObjectBitmap b )
		{
			m_bitmap = b;
		}

		#region Properties
		#endregion

		#region Serialization

		/// <summary>
		/// Returns an array of all the slide object parts that are supposeed to be serialized to file
		/// </summary>
		/// <returns>The array of supported serializable slideobject parts</returns>
		private object[] GetAllSlideObjectParts()
		{
			// 2012-10: Keep the same order, since some Serializer-code really depends on the order to work...
			object[] parts = new object[8];
			parts[0] = m_shape;
            parts[1] = m_effect;
            parts[2] = m_border;
			parts[3] = m_background;
			parts[4] = m_text;
			parts[5] = m_bitmap;
            parts[6] = m_multimedia;
            parts[7] = m_branch;
			return parts;
		}

		/// <summary>
		/// Returns a string representation of the objects state.
		/// Generally used for debug purposes.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			if (m_shape != null)
			{
				sb.AppendLine(m_shape.ToString());
			}

			object[] parts = GetAllSlideObjectParts();
			if ( parts != null )
			{
				foreach ( object item in parts )
				{
					if ( item != null && item != m_shape )
					{
						sb.Append( item.ToString() );
					}
				}
			}
			return sb.ToString();
		}
		#endregion

		#region Drawing

		/// <summary>
		/// Draws the specified g.
		/// </summary>
		public override void Draw( Graphics g )
		{
			Pen pen = new Pen( Color.Black, 1 );
		    CShapeRectangle asRect = m_shape as CShapeRectangle;
            if ( asRect != null )
            {
                asRect.DrawHandles( g );
                Rectangle r = asRect.rectangle;

                if (m_background != null)
                {
                    m_background.Draw(g, r);
                }
			    if ( m_bitmap != null )
			    {
				    m_bitmap.Draw( g, r );
			    }
			    else
			    {
				    g.DrawRectangle( pen, r );
			    }
            }
			pen.Dispose();
		}

		public void DrawHandles( Graphics g )
		{
		    CShapeRectangle asRect = m_shape as CShapeRectangle;
            if ( asRect != null )
            {
                asRect.DrawHandles( g );
            }
		}
		#endregion

		#region Handling

		public override bool HitTest( Point p )
		{
            CShapeRectangle asRect = m_shape as CShapeRectangle;
		    return asRect != null && asRect.HitTest( p );
		}

		public override bool IntersectsWith( Rectangle r )
		{
            CShapeRectangle asRect = m_shape as CShapeRectangle;
            return asRect != null && asRect.IntersectsWith( r );
		}

		public override Cursor GetSuggestedCursor( Point p )
		{
            CShapeRectangle asRect = m_shape as CShapeRectangle;
		    if ( asRect != null )
		    {
                return asRect.GetSuggestedCursor( p );
		    }
		    return null;
		}

		/// @brief Move one corner.
		public override void Move( int x, int y )
		{
            CShapeRectangle asRect = m_shape as CShapeRectangle;
            if ( asRect != null )
            {
                asRect.Move( x, y );
			}
		}

		public override void MoveDelta( int xDelta, int yDelta )
		{
            CShapeRectangle asRect = m_shape as CShapeRectangle;
            if ( asRect != null )
            {
                asRect.MoveDelta( xDelta, yDelta );
			}
		}

		public override void MouseMove( object sender, MouseEventArgs e )
		{
            CShapeRectangle asRect = m_shape as CShapeRectangle;
            if ( asRect != null )
                asRect.MouseMove( sender, e );
		}

		/// <summary>
		/// Gets the handle.
		/// </summary>
		public Point GetHandle( int handleNumber )
		{
		    CShapeRectangle asRect = m_shape as CShapeRectangle;
            if ( asRect != null )
            {
                return asRect.GetHandle( handleNumber );
            }
		    return new Point( 0, 0 );
		}
		#endregion
	}

	/// @brief A SlideObjectLine is used for drawing lines.
	/// This is part of a M-V-C architecture.
	public class SlideObjectLine : ISlideObject
	{
		#region Declarations

		private static readonly Color m_color = Color.Black;
		private const int m_PenWidth = 1;
		private int m_x;
		private int m_y;
		private readonly int m_w = 1;
		private readonly int m_h = 1;

		#endregion

		#region Constructors

		public SlideObjectLine()
		{
			;
		}
		public SlideObjectLine( int x, int y, int w )
		{
			m_x = x;
			m_y = y;
			m_w = w;
			m_h = 1;
		}
		public SlideObjectLine( SlideObjectLine l )
		{
			m_x = l.m_x;
			m_y = l.m_y;
			m_w = l.m_w;
			m_h = l.m_h;
		}
		#endregion

		public override void Draw( Graphics g )
		{
			Pen pen = new Pen( m_color, m_PenWidth );
			g.DrawRectangle( pen, m_x, m_y, m_w, m_h );
			pen.Dispose();
		}

		/// @brief Move one corner.
		public override void Move( int x, int y )
		{
			m_x = x;
			m_y = y;
		}
	}

    public static class XeroxMachine
    {
        /// <summary>
        /// Make deep copies of objects, for the masses
        /// From http://stackoverflow.com/questions/78536/cloning-objects-in-c-sharp
        /// </summary>
        public static T Clone<T>( T source )
        {
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("The type must be serializable.", "source");
            }

            // Don't serialize a null object, simply return the default for that object
            if (Object.ReferenceEquals(source, null))
            {
                return default(T);
            }

            IFormatter formatter = new BinaryFormatter();
            Stream stream = new MemoryStream();
            using (stream)
            {
                formatter.Serialize(stream, source);
                stream.Seek(0, SeekOrigin.Begin);
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Diagnostics;
using System.Collections.Specialized;
using Cylerio.NpNetUtils;
using Cylerio.TorbeRa.Interfaces;

namespace Cylerio.TorbeRa
{
	/// <summary>
	/// Replicates remote items into a local cache directory.
	/// </summary>
	public class Replicator : IReplicator
	{
		#region declarations and constants

		private const string idTag = "Id";
		#region protected

		public virtual string sCacheDir { get { return m_sCacheDir; } }
		protected Dictionary<Guid, ICachedItem> m_htRemoteObjects;
		protected string m_sCacheDir;

		/// If set, the result item will be given the same name as the originating URL filepart
		/// instead of a GUID.
		protected bool m_bRespectOriginalFilenames;

		#endregion

		private bool closed;

		#endregion

		#region Construction/destruction

		public Replicator()
			: this( null )
		{ }


		public Replicator( string sCacheDir )
		{
			m_htRemoteObjects = new Dictionary<Guid, ICachedItem>();	
			m_sCacheDir = sCacheDir;
			m_bRespectOriginalFilenames = false;
		}
		#endregion
		#region IReplicator Members

		public virtual void Add( JobBase job )
		{
			if ( !m_htRemoteObjects.ContainsKey( job.Id ) )
			{
				string ext = job.SuggestedExtension;
				bool usesUrlExtension = false;
				if ( job.Type == JobType.Excel || job.Type == JobType.WebImage )
				{
					// Kolla på web-vynamik-ext:et då
					usesUrlExtension = true;
				}
				string mappedLocalFileName = mkLocalFileName( job.Url, ext, usesUrlExtension );
				ICachedItem ci = job.CreateCachedItem( mappedLocalFileName );

				Add( job.Id, ci, false );
			}
		}




		public virtual void Add( string sUrl, Guid id, IAuthenticationSettings authenticationSettings, IProxySettings proxySettings )
		{
			if ( !m_htRemoteObjects.ContainsKey( id ) )
			{
				string localFileName = mkLocalFileName( sUrl );
				CCachedItemHttp ci = new CCachedItemHttp( true, TimeSpan.MaxValue, localFileName, sUrl, authenticationSettings, proxySettings );
				Add( id, ci, false );
			}
		}


		public virtual void MergeDataFromCacheMap( string sFile )
		{
			MergeDataFromCacheMap( sFile, false );
		}

		protected string mkLocalFileName( string sUrl )
		{
			return mkLocalFileName( sUrl, null, false );
		}

		private string mkLocalFileName( string sUrl, string sExtension, bool useUrlExtension )
		{
			Uri uri;

			if ( sExtension == null || useUrlExtension )
			{
				string ext;
				if ( Uri.TryCreate( sUrl, UriKind.Absolute, out uri ) )
				{
					ext = Path.GetExtension( uri.LocalPath );
				}
				else
				{
					ext = Path.GetExtension( sUrl );
				}
				if ( ext != null )
				{
					sExtension = ext;
				}
			}

			string file;
			if ( m_bRespectOriginalFilenames )
			{
				try
				{
					file = Path.Combine( m_sCacheDir, Path.ChangeExtension( Path.GetFileName( sUrl ), sExtension ) );
				}
				catch ( Exception e )
				{
					Trace.WriteLine( "Replicator::mkLocalFileName: Exception while determining filename of '" + sUrl + "'" );
					Trace.WriteLine( CLog.DescribeException( e ) );
					file = Path.Combine( m_sCacheDir, Path.ChangeExtension( Guid.NewGuid().ToString(), sExtension ) );
				}
			}
			else
			{
				file = Path.Combine( m_sCacheDir, Path.ChangeExtension( Guid.NewGuid().ToString(), sExtension ) );
			}
			return file;
		}

		/// <summary>
		/// Read Replicator state from XML file.
		/// </summary>
		/// <param name="sFile">Filename to read from.</param>
		public virtual void ReadState( string sFile )
		{
			MergeDataFromCacheMap( sFile, true );
		}

		/// <summary>
		/// Save Replicator state to XML file.
		/// </summary>
		/// <param name="sFile">Filename to save to.</param>
		public virtual void SaveState( string sFile )
		{
			string sDir = Path.GetDirectoryName( sFile );

			if ( sDir.Length > 0 && !Directory.Exists( sDir ) )
				return;

			string sFileTmp = Path.ChangeExtension( sFile, "nw.xml" );

			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.NewLineOnAttributes = true;
			settings.CloseOutput = true;
			XmlWriter writer = XmlWriter.Create( sFileTmp, settings );
			try
			{
				// Begin writing.
				WriteXml( writer );

				if ( writer != null )
				{
					writer.Flush();
					writer.Close();
				}

				if ( File.Exists( sFile ) )
					File.Copy( sFile, Path.ChangeExtension( sFile, "bk.xml" ), true );
				File.Copy( sFileTmp, sFile, true );
				File.Delete( sFileTmp );
			}
			catch ( Exception e )
			{
				Trace.WriteLine( "Replicator::SaveState: Exception " + CLog.DescribeException( e ) );
			}
			finally
			{
				if ( writer != null && writer.WriteState != WriteState.Closed )
					writer.Close();
			}
		}

		/// <summary>
		/// Retrieve the cached file name for a given guid.
		/// </summary>
		/// <param name="id">Guid to retrieve cached file name for..</param>
		/// <returns>CachedFileName</returns>
		public virtual string GetCachedFileName( Guid id )
		{
			ICachedItem ci;
			m_htRemoteObjects.TryGetValue( id, out ci );
			return ci == null ? null : ci.sCachedName;
		}

		/// <summary>
		/// Gets the last update time.
		/// </summary>
		/// <param name="id">Guid.</param>
		/// <param name="sResult">Result.</param>
		/// <param name="lastUpdatedTime">Last updated time.</param>
		/// <param name="lastCheckedTime">Last checked time.</param>
		public void GetLastUpdateTime( Guid id, out string sResult, out DateTime lastUpdatedTime, out DateTime lastCheckedTime )
		{
			sResult = null;
			ICachedItem ci;
			if ( m_htRemoteObjects.Count > 0 && m_htRemoteObjects.TryGetValue( id, out ci ) )
			{
				sResult = ci.sResult;
				lastUpdatedTime = ci.dtLastUpdated;
				lastCheckedTime = ci.LastTimePolled;
			}
			else
			{
				lastUpdatedTime = DateTime.MinValue;
				lastCheckedTime = DateTime.MinValue;
			}
		}

		public DateTime GetNextUpdateTime()
		{
			DateTime d = DateTime.MaxValue;
			foreach ( KeyValuePair<Guid, ICachedItem> kvp in m_htRemoteObjects )
			{
				try
				{
					ICachedItem ci = kvp.Value;
					if ( ci != null )
					{
						DateTime d2 = ci.dtNextPollTime;
						if ( d > d2 )
							d = d2;
					}
				}
				catch ( Exception e )
				{
					Trace.WriteLine( "Replicator::GetNextUpdateTime: Exception " + e );
				}
			}
			return d;
		}

		/// <summary>
		/// Update all items, both as deemed necessary by CachedItem, and forced by update-tags.
		/// </summary>
		/// <returns>Whether any item has changed since previous session or last Update();</returns>
		public bool Update()
		{
			bool bChange = false;

			if ( m_htRemoteObjects.Count == 0 )
				return false;

			if ( !Directory.Exists( m_sCacheDir ) )
				Directory.CreateDirectory( m_sCacheDir );

			foreach ( KeyValuePair<Guid, ICachedItem> kvp in m_htRemoteObjects )
			{
				if ( closed )
					break;
				try
				{
					ICachedItem ci = kvp.Value;
					// this build on for example ICachedItem:s returning non-null for LastModified()
					bChange |= ci.Update();
				}
				catch ( System.Threading.ThreadAbortException )
				{
					throw;
				}
				catch ( Exception e )
				{
					Trace.WriteLine( "Replicator::Update: Exception: " );
					Trace.WriteLine( CLog.DescribeException( e ) );
				}
			}
			try
			{
				CleanCache( null );
			}
			catch ( System.Threading.ThreadAbortException )
			{
				throw;
			}
			catch ( Exception e )
			{
				Trace.WriteLine( "Replicator::Update: Exception: " + CLog.DescribeException( e ) );
			}

			return bChange;
		}


		public void Close()
		{
			closed = true;
		}
		#endregion

		#region protected methods
		protected void MergeDataFromCacheMap( string sFile, bool bAddIfNotExist )
		{
			if ( File.Exists( sFile ) )
			{
				XmlReader reader = null;
				try
				{
					// Free & disposed immediately.
					reader = XmlReader.Create( sFile );
					MergeDataFromCacheMap( reader, bAddIfNotExist );
				}
				catch ( Exception e )
				{
					Trace.WriteLine( "Replicator::MergeDataFromCacheMap: Exception: " + e.Message );
					if ( bAddIfNotExist && e.GetType() == typeof( IOException ) )
						throw;
				}
				if ( reader != null )
					reader.Close();
			}
			else
			{
				Trace.WriteLine( "Replicator::MergeDataFromCacheMap: Cannot open CacheMap at \"" + sFile + "\"" );
			}
		}

		protected void CleanCache( ICollection<string> colExceptions )
		{
			try
			{
				StringCollection colStr = new StringCollection();
				if ( colExceptions != null )
				{
					foreach ( string s in colExceptions )
						colStr.Add( s.ToLowerInvariant() );
				}

				foreach ( KeyValuePair<Guid, ICachedItem> kvp in m_htRemoteObjects )
				{
					colStr.Add( kvp.Value.sCachedName.ToLowerInvariant() );
				}

				if ( Directory.Exists( m_sCacheDir ) )
				{
					DirectoryInfo di = new DirectoryInfo( m_sCacheDir );
					FileSystemInfo[] files = di.GetFileSystemInfos();

					foreach ( FileSystemInfo f in files )
					{
						FileInfo fi = f as FileInfo;
						if ( fi != null )
						{
							if ( !colStr.Contains( fi.FullName.ToLowerInvariant() ) )
							{
								File.Delete( fi.FullName );
							}
						}
					}
				}
			}
			catch ( Exception e )
			{
				Trace.WriteLine( "Replicator::CleanCache: Exception: " + CLog.DescribeException( e ) );
			}
		}

		/// <summary>
		/// Hold and return a string representation of the objects state
		/// </summary>
		protected virtual string StateToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine( "m_htRemoteObjects" );
			if ( m_htRemoteObjects != null )
			{
				foreach ( KeyValuePair<Guid, ICachedItem> kvp in m_htRemoteObjects )
				{
					sb.AppendLine( kvp.Key.ToString() );
					sb.AppendLine( kvp.Value.ToString() );
				}
			}
			return sb.ToString();
		}


		#endregion

		#region private methods
		private void Add( Guid id, ICachedItem ci, bool bReplacePrevious )
		{
			if ( m_htRemoteObjects.ContainsKey( id ) )
			{
				if ( bReplacePrevious )
					m_htRemoteObjects.Remove( id );
				else
					return;
			}
			m_htRemoteObjects.Add( id, ci );
		}

		/// <summary>
		/// Begin write.
		/// </summary>
		/// <param name="writer">XmlWriter to write XML to.</param>
		private void WriteXml( XmlWriter writer )
		{
			writer.WriteStartDocument();
			writer.WriteComment( "Cylerio Replicator cache map file " + CUtils.MyToString( DateTime.Now ) );

			writer.WriteStartElement( "Replicator" );

			writer.WriteStartElement( "RemoteObjects" );

			foreach ( KeyValuePair<Guid, ICachedItem> kvp in m_htRemoteObjects )
			{
				writer.WriteStartElement( "RemoteObject" );
				writer.WriteAttributeString( idTag, kvp.Key.ToString() );
				kvp.Value.WriteState( writer );
				writer.WriteEndElement(); //RemoteObject
			}

			writer.WriteEndElement(); // RemoteObjects

			writer.WriteEndElement(); // Replicator

			writer.WriteEndDocument();

		}

		/// <summary>
		/// Read items from XML file.
		/// </summary>
		/// <param name="reader">XmlReader to read XML from.</param>
		private void MergeDataFromCacheMap( XmlReader reader, bool bAddIfNotExist )
		{
			try
			{
				while ( reader.Read() )
				{
					switch ( reader.NodeType )
					{
						case XmlNodeType.Element: // The node is an element.
							if ( reader.Name == "RemoteObject" )
							{
								ReadRemoteObject( reader, reader.Name, bAddIfNotExist );
							}
							break;
						case XmlNodeType.EndElement:
							if ( reader.Name == "RemoteObjects" ) // Get out of RemoteObjects loop
								return;
							break;
					}
				}
			}
			catch ( Exception e )
			{
				Trace.WriteLine( "Replicator::MergeDataFromCacheMap: Exception: " + CLog.DescribeException( e ) );
			}
		}


		// Read-functions
		private void ReadRemoteObject( XmlReader reader, string sEndElement, bool bAddIfNotExist )
		{
			Guid id = Guid.Empty;
			while ( reader.MoveToNextAttribute() )
			{
				if ( reader.Name == idTag )
					id = new Guid( reader.Value );
			}
			reader.MoveToElement();

			if ( id == Guid.Empty )
			{
				// This is the result of giving a string (i.e. "1") as index to the server
				Trace.WriteLine( "Replicator::ReadRemoteObject: Encountered a RemoteObject without Guid?" );
				return;
			}

			while ( reader.Read() )
			{
				switch ( reader.NodeType )
				{
					case XmlNodeType.Element: // The node is an element.
						ICachedItem ci;
						if ( m_htRemoteObjects.TryGetValue( id, out ci ) )
						{
							string sOriginalName = ci.OriginalName;
							string sCachedNameCurrent = ci.sCachedName;

							ci.ReadState( reader, reader.Name );
							// 2009-11-17: Could be that the newly created item from the script has NOT got a proper OriginalName
							// Keep the original, as we keep keep using the "value" from the script any time, just to be sure that
							// every update really reflects the script and no cached crap is kept somewhere
							if ( ci.OriginalName != sOriginalName )
							{
								ci.OriginalName = sOriginalName;
							}

							// 2009-11-18: Well, in fact, content pushed from a WP7, for example, will be in a .jpg format when
							// reaching here. Still, what is cached locally is in .png (which won't match .jpg). Keep that .png extension
							// hence, in order to mathc with the items that are stored...
							string sExtensionCurrent = Path.GetExtension( sCachedNameCurrent );
							string sExtensionOnDisk = Path.GetExtension( ci.sCachedName );
							if ( sExtensionCurrent != sExtensionOnDisk )
							{
								ci.sCachedName = Path.ChangeExtension( ci.sCachedName, sExtensionCurrent );
							}
						}
						else if ( bAddIfNotExist )
						{
							CCachedItemHttp ci2 = new CCachedItemHttp();
							ci2.ReadState( reader, reader.Name );
							Add( id, ci2, true );
						}
						break;
					case XmlNodeType.EndElement:
						if ( reader.Name == sEndElement ) // Get out of RemoteObject loop
							return;
						break;
				}
			}
		}
		#endregion

	}
}

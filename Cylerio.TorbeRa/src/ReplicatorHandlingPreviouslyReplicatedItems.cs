using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Cylerio.TorbeRa.Interfaces;

namespace Cylerio.TorbeRa
{
	/// <summary>
	/// If no Guid exists (indicating ICachedItem d), this class looks into memory (or disk)
	/// to determine if it's a perhaps previous version of this item.
	/// If it is, it uses this file instead of replicating it once more. This recycling
	/// is invaluable when dealing with many mediaPlayers with limited connection speed.
	/// 
	/// Again: Besides supporting IsSupposedToExist() in ICachedItems this class also handles
	///		  discovery of already cached items, given the same URI, even if they have lost their
	///		  Guid identity.
	/// </summary>
	public class ReplicatorHandlingPreviouslyReplicatedItems : Replicator, IReplicatorHandlingPreviouslyReplicatedItems
	{
		private Dictionary<Guid, ICachedItem> m_htRemoteObjectsPreviousSession;
		private IAuthenticationSettings authenticationSettings;
		private IProxySettings proxySettings;

		public IAuthenticationSettings AuthenticationSettings
		{
			set
			{
				authenticationSettings = value;
			}
		}

		public IProxySettings ProxySettings
		{
			set
			{
				proxySettings = value;
			}
		}

		public ReplicatorHandlingPreviouslyReplicatedItems( string sCacheDir, bool bRespectOriginalFilenames )
			: base( sCacheDir )
		{
			m_bRespectOriginalFilenames = bRespectOriginalFilenames;
		}


		/// <summary>
		/// Add item to cache. (Old style ID)
		/// </summary>
		/// <param name="sUrl">Url (of item to be cached)</param>
		/// <param name="id">ID (index to item)</param>
		public void Add( string sUrl, Guid id )
		{
			if ( m_htRemoteObjects.ContainsKey( id ) )
			{
				return;
			}

			bool bAddNew = true;

			// Do a compare to see if the file happens to already/still exist
			// If it does, make sure we pick up on it
			if ( m_htRemoteObjectsPreviousSession != null &&
				m_htRemoteObjectsPreviousSession.ContainsKey( id ) )
			{
				ICachedItem ci = m_htRemoteObjectsPreviousSession[id];

				// For HTTP get requests, use the newer authentication settings, since it might
				// have changed.
				CCachedItemHttp citemHttp = ci as CCachedItemHttp;
				if ( citemHttp != null )
				{
					citemHttp.AuthenticationSettings = authenticationSettings;
					citemHttp.ProxySettings = proxySettings;
					// In case option "respect original filename" has changed, re-set name.
					citemHttp.sCachedName = mkLocalFileName( sUrl );
				}

				// Move this cached item into the current session
				m_htRemoteObjects[id] = ci;

				// Don't tag it as new
				bAddNew = false;
			}

			if ( bAddNew )
				base.Add( sUrl, id, authenticationSettings, proxySettings );
		}


		/// <summary>
		/// CleanCache takes an exception list and can for example be used in JIT scenarios
		///	to remove any item received before.
		///	</summary>
		///	<param name="colExceptions">Filenames to exclude from cleanup</param>
		public void CleanCache( ICollection<string> colExceptions )
		{
			base.CleanCache( colExceptions );
		}


		/// <summary>
		/// Read Replicator state from a local file the replicator set up during previous session
		/// </summary>
		/// <param name="sFile">Filename to read from.</param>
		public override void ReadState( string sFile )
		{
			if ( File.Exists( sFile ) )
			{ 
				MergeDataFromCacheMap( sFile, true );
				m_htRemoteObjectsPreviousSession = m_htRemoteObjects;
				m_htRemoteObjects = new Dictionary<Guid, ICachedItem>();
			}
		}





		/// <summary>
		/// Will tell every item currently managed to write its new values to a file that will be consumed
		///		by a later ReadState-call up.
		/// </summary>
		/// <param name="sFile">Filename to save to.</param>
		public override void SaveState( string sFile )
		{
			base.SaveState( sFile );
			m_htRemoteObjectsPreviousSession = null;
		}

		public virtual void Update( Guid id )
		{
			ICachedItem ci;

			if ( m_htRemoteObjects.TryGetValue( id, out ci ) )
			{
				if ( !Directory.Exists( m_sCacheDir ) )
					Directory.CreateDirectory( m_sCacheDir );

				if ( ci != null )
				{
					ci.Update();
				}
			}
		}

		/// <summary>
		/// Lookup Guid of CachedItem by orginal URI.
		/// </summary>
		/// <returns>Guid or null.</returns>
		public Guid? GetCachedItemGuidByOriginalName( string originalName )
		{
			if ( m_htRemoteObjectsPreviousSession != null )
			{
				foreach ( KeyValuePair<Guid, ICachedItem> kvp in m_htRemoteObjectsPreviousSession )
				{
					if ( kvp.Value != null && kvp.Value.OriginalName == originalName )
						return kvp.Key;
				}
			}
			return null;
		}

		/// <summary>
		/// Return a string representation of the objects state
		/// </summary>
		protected override string StateToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine( base.StateToString() );
			sb.AppendLine( "m_htRemoteObjectsPreviousSession" );
			if ( m_htRemoteObjectsPreviousSession != null )
			{
				foreach ( KeyValuePair<Guid, ICachedItem> kvp in m_htRemoteObjectsPreviousSession )
				{
					sb.AppendLine( kvp.Key.ToString() );
					sb.AppendLine( kvp.Value.ToString() );
				}
			}
			return sb.ToString();
		}

	}
}

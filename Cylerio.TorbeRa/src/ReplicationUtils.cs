using System;
using System.IO;
using System.Diagnostics;

namespace Cylerio.TorbeRa
{
	/// <summary>
	/// ReplicationUtils contains utilities to assist some of the replicators in their work.
	/// </summary>
	public class ReplicationUtils
	{
		/// <summary>
		/// ResolveLocation will take the supplied new directory (e.g. "c:\output") and apply it to the
		/// file name of the original location.
		///	</summary>
		/// <param name="sDirectoryToAppendToRelativePaths">A relative or absolute directory where src items will be mapped to</param>
		/// <param name="sUrlOriginalLocation">Source of item to be mapped to directory</param>
		/// <returns>A reformatted "string URI" that principially changes the "path" to "sDirectoryToAppendToRelativePaths"</returns>
		public static string ResolveLocation( string sDirectoryToAppendToRelativePaths, string sUrlOriginalLocation )
		{
			Uri uri;

			if ( Uri.TryCreate( sUrlOriginalLocation, UriKind.RelativeOrAbsolute, out uri ) )
			{
				try
				{
					if ( uri.IsAbsoluteUri )
					{
						Uri uriBase;

						if ( Uri.TryCreate( sDirectoryToAppendToRelativePaths, UriKind.RelativeOrAbsolute, out uriBase ) )
						{
							// a relative directory is taken from the current directory
							if ( !uriBase.IsAbsoluteUri )
								uriBase = new Uri( Path.GetFullPath( sDirectoryToAppendToRelativePaths ) );
							string sBaseNameFromTo = Path.GetFileName( uriBase.LocalPath );
							string sBaseNameOriginal = Path.GetFileName( uri.LocalPath );
							if ( sBaseNameFromTo.Length > 0 )
								sBaseNameOriginal = Path.Combine( sBaseNameFromTo, sBaseNameOriginal );

							// Use the original file "directory and name" but adapt it to whereever it was cached to
							// CachedItemHttp and CachedItemFtp will pick it up, the rest of the filenames will NOT require replication
							Uri	uriResolved = new Uri( uriBase, sBaseNameOriginal );

							// Still, the new "local" base directory from the CachedItem* is unaware of the basedir of the original source...
							// (e.g. "W:\..\products" will have become "W:\CacheBasedirectory\productsw0311" and not "W:\CacheBasedirectory\products")
							return uriResolved.ToString();
						}
						return sUrlOriginalLocation;
					}
					Trace.WriteLine( "ReplicationUtils::ResolveLocation: 2: relative uri" );
					return sUrlOriginalLocation;
				}
				catch ( Exception e )
				{ 
					Trace.WriteLine( "ReplicationUtils::ResolveLocation: 4: no good " + e );
					return sUrlOriginalLocation;
				}
			}
			// If it was a weird uri with e.g. %2f in it (= "/" slash) 
			Trace.WriteLine( "ReplicationUtils::ResolveLocation: 3: no uri" );
			return sUrlOriginalLocation;
		}
	}
}

/*
 * Reads records out of an XML document given by URL or path. GetXmlItemList turns each keyword
 * into a bare element name with an optional attribute or regex qualifier. ParseElement then walks
 * down the element path recursively and, at record depth, fills one string array per record, with
 * one slot per keyword. Arrays are appended to the caller's list, which is never cleared. The path
 * walked comes from the last keyword, while every keyword contributes its bare name.
 */
using System;
using System.Xml;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Collections.Specialized;
using System.Collections.Generic;
using Cylerio.NpNetUtils;

namespace Cylerio.TorbeRa
{
	/// <summary>
	/// Use the static methods in this class to read items from a remote XML file.
	/// </summary>
	public class NewsfeedServerHelperFuncs
	{
		#region XML element parsing
		/// <summary>
		/// Structure storing a single XML element name along with its attribute and a regex to filter by.
		/// </summary>
		struct CXmlItem
		{
			/// <summary>
			/// The element name a record child must have. When m_sAttribute is set it names the
			/// attribute whose value is taken, and when m_sRegex is set it filters the element's
			/// text.
			/// </summary>
			public string m_sBareKeyword;
		    public string m_sAttribute;
            public string m_sRegex;
		}

		/// <summary>
		/// Parse the element given as an XmlReader containing the file. Results are stored in the given table.
		/// These results are added to, the table is never cleared.
		/// </summary>
		static void ParseElement( XmlReader reader, int iLevel, string[]aNode, CXmlItem[] aXmlItems, ref List<string[]> listOfItems )
		{
			// sName is the element this call runs inside, and its end tag ends the call. On the
			// first call the reader has not been read yet, so sName is empty and the loop runs to
			// the end of the document.
			string sName = reader.Name;
			string[] aItem = null;
			if( reader.IsEmptyElement )
				return;
			while( reader.Read() )
			{
				// Nodes deeper than the path length are skipped. For the path rss, channel, item,
				// the record element sits at depth 2 and its fields at depth 3, so grandchildren
				// of a record are never examined.
				if( reader.Depth > aNode.Length ) continue;
				switch( reader.NodeType )
				{
					case XmlNodeType.Element :
						// Once iLevel equals the path length the reader is inside a record, and
						// each child is compared with every keyword's bare name. Above that level,
						// only the element the path names for this level is entered.
						if( iLevel == aNode.Length )
						{
							for ( int i = 0; i < aXmlItems.Length; ++i )
							{
								CXmlItem xmlItem = aXmlItems[i];
								try
								{
									if( reader.Name == xmlItem.m_sBareKeyword )
									{
										// The record's array is created on its first matching
										// child. Slots never matched stay null, and a record with
										// no matches adds nothing to the list.
										if ( aItem == null )
										    aItem = new string[aXmlItems.Length];
										if ( xmlItem.m_sAttribute != null )
										{
                                            // For an attribute keyword the value is the named
                                            // attribute, and the slot stays null when that
                                            // attribute is absent. MoveToElement returns the
                                            // reader to the element so reading continues from it.
                                            if (reader.HasAttributes)
                                            {
                                                while (reader.MoveToNextAttribute())
                                                {
                                                    if (reader.Name == xmlItem.m_sAttribute)
                                                    {
                                                        aItem[i] = reader.Value;
                                                        break;
                                                    }
                                                }
                                                reader.MoveToElement();
                                            }
										}
										else
										{
											// ReadString reads the element's text. The inner loop
											// gives that text to this keyword and to each later
											// keyword whose bare name equals reader.Name where
											// ReadString left off, so several keywords can share
											// one element with different filters.
											string sValue = reader.ReadString();
                                            for (; i < aXmlItems.Length; ++i)
                                            {
                                                CXmlItem xmlSubItem = aXmlItems[i];
                                                try
                                                {
                                                    if (reader.Name == xmlSubItem.m_sBareKeyword)
                                                    {
                                                        if (xmlSubItem.m_sRegex != null)
                                                        {
                                                            // With a regex, the value is capture group 1,
                                                            // matched case-insensitively. For example,
                                                            // "@regex=id=(\d+)" on "item id=42" gives "42", so
                                                            // the expression needs at least one capture group.
                                                            Regex rx = new Regex(xmlSubItem.m_sRegex, RegexOptions.IgnoreCase);
                                                            Match m = rx.Match(sValue);
                                                            GroupCollection groups = m.Groups;
                                                            if (groups.Count >= 2)
                                                            {
                                                                aItem[i] = groups[1].Value;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Text starting with '<' is passed through
                                                            // CUtils.StripHtmlFromString, and any other text is
                                                            // kept as read.
                                                            if (sValue.StartsWith("<"))
                                                                aItem[i] = CUtils.StripHtmlFromString(sValue, true);
                                                            else
                                                                aItem[i] = sValue;
                                                        }
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    Trace.WriteLine(ex);
                                                }
                                            }
										}
										// Stops comparing this element with further keywords once
										// one keyword has taken it.
										break;
									}
								}
								catch( Exception e )
								{
									Trace.WriteLine( e );
								}
							}
						}
						else if( reader.Name == aNode[iLevel] )
							ParseElement( reader, iLevel + 1, aNode, aXmlItems, ref listOfItems );
						break;
					case XmlNodeType.EndElement :
						// The end tag of this call's own element closes the record. Its array, if
						// one was created, joins the list, and control returns to the level above.
						if( reader.Name == sName )
						{
                            if ( aItem != null )
                            {
                                listOfItems.Add( aItem );
                            }
                            return;
						}
						break;
				}
			}
		}


		/// <summary>
		/// Get an XML file from a given URL.  You can specify one or more keywords in the
		/// scKeywords StringCollection.  Each keyword specifies a node hierarchy in
		/// backslash notation, for example
		/// \wmydeluxeoutput\item\link or
        /// \wmydeluxeoutput\item\title.
		/// 
        /// Optionally, you can also specify which attribute to pair with each element (tag) by inserting
        /// a square bracket after the element, and then "@attr=attrname", or a regex to filter the
        /// element's value with "@regex=expression".
		/// </summary>
		public static void GetXmlItemList(StringCollection scKeywords, string sUrlXmlFile, List<string[]> listOfItems)
		{
		    // splitRegex splits a keyword such as "\rss\channel\item\link[@attr=href]" into the
		    // path before '[' (group 1) and the qualifier inside the brackets (group 2).
		    Regex splitRegex = new Regex(@"([^\[]+)\[(.*)\]");
            Regex attrRegex = new Regex (@"@attr=(.*)");
            Regex regexRegex = new Regex(@"@regex=(.*)");

			CXmlItem[] aXmlItems = new CXmlItem[scKeywords.Count];
			string [] aParts = null;
			int i = 0;
			foreach( string sKw in scKeywords )
			{
				Match m = splitRegex.Match( sKw );
				GroupCollection groups = m.Groups;
				string sKeyPath = null;
				if ( groups.Count >= 2 )
                {
                    sKeyPath = groups[1].Value;
                }
				else
				    sKeyPath = sKw;
				// Outer backslashes are trimmed before splitting, so "\rss\channel\item\link"
				// gives rss, channel, item, link. The last part is the bare keyword and the rest
				// become aParts.
				sKeyPath = sKeyPath.Trim(new [] { '\\' } );
                string[] aPathParts = sKeyPath.Split(new[] { '\\' });
				string sBareKeyword = null;
				if ( aPathParts.Length > 0 )
				{
				    sBareKeyword = aPathParts[aPathParts.Length-1];
				    aParts = new string[aPathParts.Length-1];
				    for ( int iPart = 0; iPart < aPathParts.Length-1; ++iPart )
				        aParts[iPart] = aPathParts[iPart];
				}
				else
				{
				    sBareKeyword = sKeyPath;
				    aParts = aPathParts;
				}
	            aXmlItems[i].m_sBareKeyword = sBareKeyword;
                aXmlItems[i].m_sAttribute = null;
	            aXmlItems[i].m_sRegex = null;
                // The qualifier is tried as "@attr=" first and then as "@regex="; whichever is
                // taken sets bMatched, so the other is not applied.
                if (groups.Count >= 3)
                {
                    string sQualifier = groups[2].Value;
                    Boolean bMatched = false;
                    if (!bMatched)
                    {
                        Match qualifierMatch = attrRegex.Match(sQualifier);
                        GroupCollection qualifierGroups = qualifierMatch.Groups;
                        if (qualifierGroups.Count == 2)
                        {
                            aXmlItems[i].m_sAttribute = qualifierGroups[1].Value;
                            bMatched = true;
                        }
                    }

                    if (!bMatched)
                    {
                        Match qualifierMatch = regexRegex.Match(sQualifier);
                        GroupCollection qualifierGroups = qualifierMatch.Groups;
                        if (qualifierGroups.Count == 2)
                        {
                            aXmlItems[i].m_sRegex = qualifierGroups[1].Value;
                            bMatched = true;
                        }
                    }
                }

				++i;
			}
		    // aParts stays null only when scKeywords is empty, and then no document is opened.
		    if ( aParts != null )
		    {
		        XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
                // DTDs in the document are allowed, and with a null XmlResolver no external
                // entities or DTD files are fetched while it is parsed.
                xmlReaderSettings.ProhibitDtd = false;
                xmlReaderSettings.XmlResolver = null;
		        XmlReader reader = XmlReader.Create(sUrlXmlFile, xmlReaderSettings);
		        try
		        {
                    reader.MoveToElement();
		            ParseElement( reader, 0, aParts, aXmlItems, ref listOfItems );
		        }
		        finally
		        {
		            reader.Close();
		        }
		    }
		}
		#endregion
	}
}

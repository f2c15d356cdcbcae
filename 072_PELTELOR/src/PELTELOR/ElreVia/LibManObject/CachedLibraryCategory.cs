/*
 * Holds one library category read from an XML element: its id, parent id, default name, version
 * and optional per-culture names. The static Save writes any ILibraryCategory back in the same
 * element layout. The constructor sets every field once. GetLocalizedName falls back to the
 * default name only when asked to. Save asks it for each culture the runtime knows, with no
 * fallback, so only cultures that have a stored name get a LocalizedName child.
 */
using System;
using System.Diagnostics;
using System.Xml;
using System.Globalization;

using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
	class CachedLibraryCategory : ILibraryCategory
	{
		readonly Guid	_id;
		readonly Guid	_parentCategoryId;
		readonly string _stDefaultName;

        /// <summary>
        /// Stays null when the element has no readable LocalizedName child; GetLocalizedName treats
        /// a null dictionary the same as a missing culture.
        /// </summary>
        readonly LDictionary<CultureInfo,string> _localizedNames;
        readonly IVersion _version = APEnvironment.CreateVersionImpl();

        internal CachedLibraryCategory(XmlElement xmlElement)
		{
			Debug.Assert(xmlElement != null);

			// new Guid throws FormatException if the attribute text is not a GUID, so a bad Id or
			// ParentCategoryId fails the whole constructor, unlike the localized names below.
			_id = new Guid(xmlElement.GetAttribute("Id"));

			_parentCategoryId = new Guid(xmlElement.GetAttribute("ParentCategoryId"));

			_stDefaultName = xmlElement.GetAttribute("DefaultName");

            _version.FromString(xmlElement.GetAttribute("Version"));

			foreach (XmlNode childNode in xmlElement.ChildNodes)
			{
				// Each LocalizedName child is parsed on its own: an unknown culture name makes the
				// CultureInfo constructor throw, and the empty catch skips only that entry. A
				// repeated culture overwrites the earlier value, so the last one wins.
				try
				{
					if (childNode is XmlElement && childNode.Name == "LocalizedName")
					{
						CultureInfo cultureInfo = new CultureInfo(((XmlElement) childNode).GetAttribute("Culture"));
						string stValue = ((XmlElement) childNode).GetAttribute("Value");
						
						if (_localizedNames == null)
						{
							_localizedNames = new LDictionary<CultureInfo, string>();
						}
						
						_localizedNames[cultureInfo] = stValue;
					}
				}
				catch {}
			}
		}

        #region ILibraryCategory Members
		
        public Guid Id
		{
			get
			{
				return _id;
			}
		}
		
        public Guid ParentCategoryId
		{
			get
			{
				return _parentCategoryId;
			}
		}
		
        public string DefaultName
		{
			get
			{
				return _stDefaultName;
			}
		}
		
        public string GetLocalizedName(CultureInfo cultureInfo, bool bReturnDefaultNameIfNotPresent)
		{
			if (cultureInfo == null)
			{
				throw new ArgumentNullException("cultureInfo");
			}

			if (_localizedNames != null)
			{
				string stLocalizedName;
				_localizedNames.TryGetValue(cultureInfo, out stLocalizedName);
				
                // TryGetValue leaves the out value null when the culture is absent, so a missing
                // culture and a stored null value take the same path here.
                if (stLocalizedName == null)
				{
					if (bReturnDefaultNameIfNotPresent == false)
					{
						return null;
					}
					
                    return _stDefaultName;
				}
				
				return stLocalizedName;
			}
			
			if (bReturnDefaultNameIfNotPresent == false)
			{
				return null;
			}
			
            return _stDefaultName;
		}

        public IVersion Version
        {
            get
            {
                return _version;
            }
        }
		
        #endregion
		
		internal static void Save(XmlWriter writer, ILibraryCategory libraryCategory)
		{
			Debug.Assert(writer != null);
			Debug.Assert(libraryCategory != null);
			
			writer.WriteStartElement("LibraryCategory");
			// The B format writes the Guid in braces, which new Guid accepts, so the constructor
			// can read this element back.
			writer.WriteAttributeString("Id", libraryCategory.Id.ToString("B"));
			writer.WriteAttributeString("ParentCategoryId", libraryCategory.ParentCategoryId.ToString("B"));
			writer.WriteAttributeString("DefaultName", libraryCategory.DefaultName);
			writer.WriteAttributeString("Version", libraryCategory.Version.ToString());

            foreach (CultureInfo cultureInfo in ALL_CULTURES)
			{
				string stLocalizedName = libraryCategory.GetLocalizedName(cultureInfo, false);
				
                if (stLocalizedName != null)
				{
					writer.WriteStartElement("LocalizedName");
					writer.WriteAttributeString("Culture", cultureInfo.Name);
					writer.WriteAttributeString("Value", stLocalizedName);
					writer.WriteEndElement();
				}
			}
			
			writer.WriteEndElement();
		}
		
		/// <summary>
		/// Computed once and shared by every Save call; a localized name is written only if its
		/// culture appears in this list.
		/// </summary>
		private static readonly CultureInfo[] ALL_CULTURES = CultureInfo.GetCultures(CultureTypes.AllCultures);
	}
}

/*
 * A storable property block holds two flags for a text list: download for visualization and
 * internal usage. Attributes bind each field to a serialized name, a storage version and a
 * duplication method. The internal flag is tagged with a higher storage version and carries a
 * storage default of false.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
namespace PELTELOR.ElreVia.TextList
{
	[TypeGuid("{9DB18249-9FCF-4264-A9DE-410A659A36B3}")]
	[StorageVersion("3.4.3.0")]
	public class TextListPropertiesObject : GenericObject2, ITextListObjectProperty3
	{
		#region Const

		public const bool DownloadForVisuDefault = true;

        public const bool InternalDefault = false;

		#endregion

		#region Properties

		/// <summary>
		/// Reads the guid from this class's own TypeGuid attribute by reflection on each access,
		/// and returns Guid.Empty if the attribute is absent.
		/// </summary>
		public static Guid TypeGuid
		{
			get
			{
				object[] atts = typeof(TextListPropertiesObject).GetCustomAttributes(typeof(TypeGuidAttribute), false);
				if (atts != null && atts.Length > 0)
					return ((TypeGuidAttribute)atts[0]).Guid;
				return Guid.Empty;
			}
		}

		public bool DownloadForVisu
		{
			get { return this._bDownloadForVisu; }
			// The setter is internal, so code outside this assembly changes the flag only through
			// SetDownloadForVisu.
			internal set { this._bDownloadForVisu = value; }
		}

		public void SetDownloadForVisu(bool bDownloadForVisu)
		{
			this._bDownloadForVisu = bDownloadForVisu;
		}

		#endregion

		#region Fields

		[DefaultSerialization("DownloadForVisu")]
		[StorageVersion("3.4.3.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private bool _bDownloadForVisu = DownloadForVisuDefault;
		
		[DefaultSerialization("Internal")]
		[StorageVersion("3.5.5.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private bool _bInternal;

	    /// <summary>
	    /// Unlike DownloadForVisu, this flag has a public setter, which the properties control uses
	    /// directly.
	    /// </summary>
	    public bool Internal
	    {
	        get { return _bInternal; }
	        set { _bInternal = value; }
	    }
	    #endregion
	}
}

/*
 * Describes the fonts and image-pool images that an alarm class refers to. AlarmFontDescription is
 * a read-only value that compares by its formatted text, so two descriptions with the same name,
 * size and style are equal. ReferencedImagePool keeps a list of ImagePoolItemDescription entries
 * for one image pool. Add wraps an item with its ID and file ID. AddItemsIfNotExisting merges in
 * another pool's entries and skips any image ID that is already present. ImagePoolItemDescription
 * cuts a file ID down to a bare file name when it holds exactly one '|' separator.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass
{
	public sealed class AlarmFontDescription : IAlarmFontDescription
	{
		internal AlarmFontDescription(string stFontName, float fFontSize, int iFontStyle)
		{
			_stFontName = stFontName;
			_fFontSize = fFontSize;
			_iFontStyle = iFontStyle;
		}

		#region IAlarmFontDescription Members
		public string Name
		{
			get
			{
				return _stFontName;
			}
		}

		public float Size
		{
			get
			{
				return _fFontSize;
			}
		}

		public int Style
		{
			get
			{
				return _iFontStyle;
			}
		}
		#endregion

		#region object overrides
		/// <summary>
		/// The hash comes from the same text that Equals compares, so equal descriptions always
		/// hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			return this.ToString().GetHashCode();
		}

		public override bool Equals(object obj)
		{
			// Only the formatted text is compared, so any object, even of another type, whose
			// ToString gives the same text counts as equal.
			return null != obj && this.ToString().Equals(obj.ToString());
		}

		public override string ToString()
		{
			// For example, "Arial", 10.5 and 1 give "Arial, size 10.5, style 1"; the size is
			// formatted with the current culture.
			return string.Format("{0}, size {1}, style {2}", _stFontName, _fFontSize, _iFontStyle);
		}
		#endregion

		#region Attributes
		private string _stFontName;
		private float _fFontSize;
		private int _iFontStyle;
		#endregion
	}
}

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass
{
	/// <summary>
	/// A class that contains name and file for an ImagePool item.
	/// </summary>
	internal sealed class ImagePoolItemDescription : IImagePoolItemDescription
	{
		#region Attributes
		private PELTELOR.ElreVia.ImagePool.IImagePoolItem _item = null;
		private string _stImageID = null;
		private string _stFileName = null;
		private IAlarmClassObject _referencingAlarmClass = null;
		#endregion

		internal ImagePoolItemDescription(PELTELOR.ElreVia.ImagePool.IImagePoolItem item, string stImageID, string stFileName, IAlarmClassObject referencingAlarmClass)
		{
			_item = item;
			_stImageID = stImageID;
			_referencingAlarmClass = referencingAlarmClass;
			// stFileName must not be null. For example, "x|images\\pic.png" splits into two parts,
			// and the second part is split on backslashes. With no '|' or with more than one, the
			// whole string is kept as it is.
			string[] asFileName = stFileName.Split(new char[] { '|' });
			if ((null != asFileName) && (2 == asFileName.Length))
			{
				asFileName = asFileName[1].Split(new char[] { '\\' });
				// The last segment is taken, so a part with no backslash is kept whole; for
				// example, "x|pic.png" yields "pic.png".
				_stFileName = asFileName[asFileName.Length - 1];
			}
			else
			{
				_stFileName = stFileName;
			}
		}

		#region Properties
		public string ImageID
		{
			get
			{
				return _stImageID;
			}
		}

		public string FileName
		{
			get
			{
				return _stFileName;
			}
		}

		public PELTELOR.ElreVia.ImagePool.IImagePoolItem Item
		{
			get
			{
				return _item;
			}
		}

		public IAlarmClassObject ReferencingAlarmClass
		{
			get
			{
				return _referencingAlarmClass;
			}
		}
		#endregion
	}
}

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass
{
    /// <summary>
    /// A referenced image pool.
    /// </summary>
    internal sealed class ReferencedImagePool : IReferencedImagePool
    {
        internal ReferencedImagePool(PELTELOR.ElreVia.ImagePool.IImagePoolObject imagePool)
        {
            _imagePool = imagePool;
            _lstItems = new List<IImagePoolItemDescription>();
        }

        /// <summary>
        /// A linear, case-sensitive search by image ID; an empty list returns false, and stImageId
        /// must not be null.
        /// </summary>
        public bool ContainsImage(string stImageId)
        {
            bool found = false;
            int index = 0;
            while (!found && index < _lstItems.Count)
            {
                found = stImageId.Equals(_lstItems[index].ImageID);
                if (!found) index++;
            }
            return found;
        }

        public void Add(PELTELOR.ElreVia.ImagePool.IImagePoolItem item, IAlarmClassObject referencingAlarmClass)
        {
            // No duplicate check is made here, so calling Add twice with the same item lists it
            // twice.
            _lstItems.Add(new ImagePoolItemDescription(item, item.ID, item.FileID, referencingAlarmClass));
        }

        public void AddItemsIfNotExisting(IReferencedImagePool other)
        {
            // Each entry is cast to the concrete class, so another IImagePoolItemDescription
            // implementation would throw. IDs added during this loop count as existing, so
            // duplicates within the other pool collapse to the first one. The stored FileName
            // becomes the new file ID and stays unchanged unless it holds exactly one '|'.
            foreach (ImagePoolItemDescription itemDescr in other.ImagePoolItems)
            {
                if (!ContainsImage(itemDescr.ImageID))
                {
                    _lstItems.Add(new ImagePoolItemDescription(itemDescr.Item, itemDescr.ImageID, itemDescr.FileName, itemDescr.ReferencingAlarmClass));
                }
            }
        }

        public string ImagePoolName
        {
            get
            {
                return _imagePool.MetaObject.Name;
            }
        }

        public PELTELOR.ElreVia.ImagePool.IImagePoolObject ImagePool
        {
            get
            {
                return _imagePool;
            }
        }

        /// <summary>
        /// The live list is returned, so changes made through it alter this pool.
        /// </summary>
        public ICollection<IImagePoolItemDescription> ImagePoolItems
        {
            get
            {
                return _lstItems;
            }
        }

        private PELTELOR.ElreVia.ImagePool.IImagePoolObject _imagePool = null;
        private List<IImagePoolItemDescription> _lstItems = null;
    }
}

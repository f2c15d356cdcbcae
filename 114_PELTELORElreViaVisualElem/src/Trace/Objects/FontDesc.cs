/*
 * Describes a font by name, size and a flags field, each a plain value behind a get/set property
 * with no validation.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.VisualElem.Trace.Objects
{
    /// <summary>
    /// font description
    /// </summary>
    [TypeGuid("{1CE6363D-1BE6-4E8C-BCB6-D71BE28DB94D}")]
    [StorageVersion("3.5.1.0")]
    public sealed class FontDesc : GenericObject2, IFontDesc2
    {
        #region FontDesc - Serializable Properties

        [DefaultSerialization("Name")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.1.0")]
        private string _stName;
        [DefaultSerialization("Size")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.1.0")]
        private float _fSize;
        /// <summary>
        /// Has no defined meaning within this class and starts at zero, including through the
        /// name-and-size constructor; it is marked StorageIgnorable.
        /// </summary>
        [DefaultSerialization("Flags")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.2.0")]
        [StorageIgnorable]
        private uint _uiFlags;

        #endregion


        /// <summary>
        /// plain ctor (used by object manager)
        /// </summary>
        public FontDesc() : base() { }


        /// <summary>
        /// Sets only the name and size; the name is not checked for null and the size is not
        /// checked for being positive.
        /// </summary>
        internal FontDesc(string stName, float fSize) : base()
        {
            _stName = stName;
            _fSize = fSize;
        }

        #region Properties of interface IFontDesc

        /// <summary>
        /// name of the font
        /// </summary>
        public string Name
        {
            // May be null on an object made by the parameterless constructor, since no default
            // name is assigned there.
            get { return _stName; }
            set { _stName = value; }
        }

        /// <summary>
        /// size of the font
        /// </summary>
        public float Size
        {
            get { return _fSize; }
            set { _fSize = value; }
        }
        
        /// <summary>
        /// flags
        /// </summary>
        public uint Flags
        {
            get { return _uiFlags; }
            set { _uiFlags = value; }
        }

    	#endregion
    }		// class FontDesc
}		// namespace PELTELOR.ElreVia.VisualElem.Trace.Objects

using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualEditor.VisualElemList
{
    /// <summary>
    /// Item representing a visual OE in the Tree-Table-View. [S] {73D680CA-4ACA-4761-B775-1D008FC3D248} [D] {76A6E057-E0D9-4797-965E-5C5553F94607}
    /// </summary>
    public class VisualElemListItem : IVisualElemListItem3  
    {
        /// <summary>
        /// Type and name start as empty strings. The full constructor can still set them to null.
        /// </summary>
        private string _stType = string.Empty;
        private Image _image;
        private string _stName = string.Empty;
        /// <summary>
        /// Shown in the type column as "#&lt;Index&gt; &lt;Type&gt;". For example, Index 3 and Type
        /// "Button" give "#3 Button".
        /// </summary>
        private int _iIndex;
        /// <summary>
        /// X, Y, Width and Height map to columns 1 to 4 of the node.
        /// </summary>
        private Rectangle _position;
        private int _iId;
        /// <summary>
        /// Defaults to true, and the full constructor leaves it true. When it is false, the node
        /// makes width and height read-only.
        /// </summary>
        private bool _bIsRectangleType = true;
        /// <summary>
        /// When true, the access-right column shows a padlock.
        /// </summary>
        private bool _bLimitedAccessRights;

        /// <summary>
        /// Default constructor
        /// </summary>
        public VisualElemListItem()
        {
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="image">image</param>
        /// <param name="stType">node type</param>
        /// <param name="iIndex">node index</param>
        /// <param name="position">node position</param>
        /// <param name="iId">node Id</param>
        /// <param name="stName">node name</param>
        /// <param name="bLimitedAccessRights">True if limited access rights</param>
        public VisualElemListItem(Image image, string stType, int iIndex, 
             System.Drawing.Rectangle position, int iId, string stName, bool bLimitedAccessRights)
        {
            _image = image;
            _stType = stType;
            _iIndex = iIndex;
            _position = position;
            _iId = iId;
            _stName = stName;
            _bLimitedAccessRights = bLimitedAccessRights;
        }

        #region Implementation of IVisualElemListItem

        /// <summary>
        /// Image of the node
        /// </summary>
        public Image Image
        {
            get
            {
                return _image;
            }
            set
            {
                _image = value;
            }
        }
        /// <summary>
        /// Type of the node
        /// </summary>
        public string Type
        {
            get
            {
                return _stType;
            }
            set
            {
                _stType = value;
            }
        }
        /// <summary>
        /// Index of the node
        /// </summary>
        public int Index
        {
            get
            {
                return _iIndex;
            }
            set
            {
                _iIndex = value;
            }
        }
        /// <summary>
        /// Position of the node
        /// </summary>
        public System.Drawing.Rectangle Position
        {
            get
            {
                return _position;
            }
            set
            {
                // Rectangle is a struct, so an edit must read it, change it and assign it back
                // here, as the node's SetValue does.
                _position = value;
            }
        }
        /// <summary>
        /// Id of the node
        /// </summary>
        public int Id
        {
            get
            {
                return _iId;
            }
            set
            {
                _iId = value;
            }
        }
        /// <summary>
        /// Name of the node
        /// </summary>
        public string Name
        {
            get
            {
                return _stName;
            }
            set
            {
                _stName = value;
            }
        }
        /// <summary>
        /// True if the access rights of the node are limited
        /// IVisualElemListItem2
        /// </summary>
        public bool LimitedAccessRights 
        {
             get
            {
                return _bLimitedAccessRights;
            }
            set
            {
                _bLimitedAccessRights = value;
            }
            
        }
        /// <summary>
        /// Is the type of the node is reactangular
        /// </summary>
        public bool RectangleType
        {
            get
            {
                return _bIsRectangleType;
            }
            set
            {
                _bIsRectangleType = value;
            }

        }
        #endregion
    }
}

/*
 * Provides the category and item types that the visual editor's toolbox displays.
 * VisualToolBoxCategory carries a text and description, either from resources or from given
 * strings, and compares by value, so categories built separately with the same strings match.
 * VisualPointerToolBoxItem is the non-draggable pointer entry, equal to another pointer item
 * whenever their category texts match. VisualElemToolBoxItem wraps one element identification and
 * an optional sub-element index with the icons, name and description supplied by the manager; its
 * identity rests on type name, installation library and index, not on icons or localized names.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.VisualElemRepository;
using System.Drawing;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualEditor
{
    #region VisualElementToolboxCategory

    public class VisualToolBoxCategory : IToolBoxCategory
    {
        /// <summary>
        /// Default category with localized resource text, used for elements that declare no
        /// category.
        /// </summary>
        public static readonly VisualToolBoxCategory Singleton = new VisualToolBoxCategory();

		public VisualToolBoxCategory()
		{
            _stText = SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "VisualToolBoxCategory_Name");
            _stDescription = SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "VisualToolBoxCategory_Description");
		}

		public VisualToolBoxCategory(string stText, string stDescription)
		{
			_stText = stText;
			_stDescription = stDescription;
		}

        #region Private Attributes
        private string _stText;
        private string _stDescription;
        #endregion

        #region Properties
        public string Description
        {
            get { return _stDescription; }
        }

        public string Text
        {
            get { return _stText; }
        }
        #endregion

        #region Methodes
        /// <summary>
        /// Value equality over text and description, so two category objects created for the same
        /// string compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            VisualToolBoxCategory category = obj as VisualToolBoxCategory;

            if (category == null)
            {
                return false;
            }

            // different in text
            if (_stText != category._stText)
            {
                return false;
            }

            // different in description
            if (_stDescription != category._stDescription)
            {
                return false;
            }

            // they are fully equal
            return true;
        }

        /// <summary>
        /// XORs the hashes of both strings, with a null string contributing 0, so categories equal
        /// under Equals always hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            int iResult = 0;

            if (_stText != null)
            {
                iResult ^= _stText.GetHashCode();
            }

            if (_stDescription != null)
            {
                iResult ^= _stDescription.GetHashCode();
            }

            return iResult;
        }
        #endregion
    }
    #endregion

    #region VisualPointerToolBoxItem
    public class VisualPointerToolBoxItem : IToolBoxItem
    {
        #region Private Attributes
        private IToolBoxCategory _category;
        #endregion // Private Attributes

        #region Constructors
        public VisualPointerToolBoxItem(IToolBoxCategory category)
        {
            Debug.Assert(category != null, "category != null");

            _category = category;
        }
        #endregion // Constructors

        #region Properties
        /// <summary>
        /// No separate large icon exists; the small pointer icon is returned for both sizes.
        /// </summary>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Description
        {
            get { return SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "VisualPointerToolBoxItem_Description"); }
        }

        public string Name
        {
            get { return SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "VisualPointerToolBoxItem_Name"); }
        }

        public bool Draggable
        {
            get { return false; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        /// <summary>
        /// Loaded from the resource manager on each access rather than held in a field.
        /// </summary>
        public Icon SmallIcon
        {
            get { return SystemInstances.Engine.ResourceManager.GetIcon(
                    this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.PointerSmall.ico"); }
        }

        public IToolBoxCategory Category
        {
            get { return _category; }
        }
        #endregion

        #region Methodes
        /// <summary>
        /// Only the category text is compared; the category description and the item instance play
        /// no part.
        /// </summary>
        public override bool Equals(object obj)
        {
            VisualPointerToolBoxItem other = obj as VisualPointerToolBoxItem;

            if (other == null)
                    return false;

            return other._category.Text == this._category.Text;
        }

        public override int GetHashCode()
        {
            return this._category.Text.GetHashCode();
        }
        #endregion // Methodes
    }
    #endregion

    #region VisualElemToolBoxItem
    public class VisualElemToolBoxItem : IToolBoxItem
    {

        #region Constructors
        /// <summary>
        /// An index of -1 means the whole element; any other index must lie within SubElementTypes
        /// or ArgumentException is thrown. Name, description and identification must not be null,
        /// while icons and category are not checked.
        /// </summary>
        public VisualElemToolBoxItem(Icon smallIcon, Icon largeIcon, IVisualElementIdentification elemIdent, int iSubelementIndex, string stName, string stDescription, 
            VisualToolBoxCategory category)
        {
            if (stName == null)
                throw new ArgumentNullException("stName");

            if (stDescription == null)
                throw new ArgumentNullException("stDescription");

            if (elemIdent == null)
                throw new ArgumentNullException("elemIdent");

            if (iSubelementIndex != -1)
            {
                if (iSubelementIndex < 0 || iSubelementIndex >= elemIdent.SubElementTypes.Length)
                    throw new ArgumentException("iSubelementIndex");
            }

            _smallIcon = smallIcon;
            _largeIcon = largeIcon;
            _stName = stName;
            _stDescription = stDescription;
            _category = category;

            _elemIdent = elemIdent;
            _iSubElementIndex = iSubelementIndex;
        }
        #endregion // Constructors

        #region Private Attributes
        private Icon _smallIcon;
        private Icon _largeIcon;
        private string _stName;
        private IVisualElementIdentification _elemIdent;
        private string _stDescription;
        private VisualToolBoxCategory _category;

        private int _iSubElementIndex = -1;
        #endregion // Private Attributes

        #region Properties
        public Icon LargeIcon
        {
            get { return _largeIcon; }
        }

        public string Description
        {
            get { return _stDescription; }
        }

        public string Name
        {
            get { return _stName; }
        }

        /// <summary>
        /// Returns the subelement name as used in the visualization.
        /// </summary>
        public string SubElementName
        {
            // Returns the raw sub-element type string, not the localized display name;
            // CreateElementFromToolbox passes it on to the element factory.
            get
            {
                if (_iSubElementIndex == -1)
                    return null;
                return _elemIdent.SubElementTypes[_iSubElementIndex];
            }
        }

        public IVisualElementIdentification ElementIdentification
        {
            get
            {
                return _elemIdent;
            }
        }

        public bool Draggable
        {
            get { return true; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        public Icon SmallIcon
        {
            get { return _smallIcon; }
        }

        public IToolBoxCategory Category
        {
            get { return _category; }
        }
        #endregion // Properties

        #region Methodes

        /// <summary>
        /// Items are equal when they refer to the same type name from the same installation library
        /// and the same sub-element index; icons, name, description and category are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            VisualElemToolBoxItem other = obj as VisualElemToolBoxItem;

            if (other == null)
                return false;

            return this._elemIdent.TypeName == other._elemIdent.TypeName &&
                this._elemIdent.InstallationLibrary == other._elemIdent.InstallationLibrary &&
                this._iSubElementIndex == other._iSubElementIndex;
        }

        /// <summary>
        /// Combines the same three fields Equals compares, so equal items always produce equal
        /// hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return (this._elemIdent.TypeName.GetHashCode()) ^
                (this._elemIdent.InstallationLibrary.GetHashCode()) ^
                (this._iSubElementIndex.GetHashCode());
        }
        #endregion // Methodes
    }
    #endregion
}

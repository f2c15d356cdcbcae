/*
 * Supplies default-value editing and input-assistant lists for image pool images. The
 * default-value editor subclass reads the element's type description tree to build an image ID,
 * adds an orientation suffix for three element types, then looks that ID up in an image pool
 * object and renders its image. DefaultImagePoolInputAssistantCategory offers that single result
 * as one item. AvailableImagePoolsInputAssistantCategory lists every pool entry that has both an
 * ID and a file ID. Both categories use the project handle and object guid given to their
 * constructors instead of those passed to GetItems. ImagePoolInputAssistantItem carries just an ID
 * and an image and answers the other item members with fixed values such as null, empty, true or
 * false.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;

using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem.Trace.Compare;
using PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes;
using PELTELOR.ElreVia.VisualElem.Trace;

namespace PELTELOR.ElreVia.VisualElem
{
    #region InputAssistantImagePoolDefaultValueTreeTableViewEditor

    /// <summary>
    /// Image-pool editor variant that adds a default entry, backed by the given IntelliSense
    /// default item and the element's type description tree.
    /// </summary>
    public class InputAssistantImagePoolDefaultValueTreeTableViewEditor
        : InputAssistantImagePoolTreeTableViewEditor
    {
        #region members

        /// <summary>
        /// Item handed to the base editor through GetDefaultIntelliSenseItem.
        /// </summary>
        private IntelliSenseItemDefault _defaultListItem = null;
        /// <summary>
        /// Type tree of the element being edited. Its node names and values decide which pool image
        /// is the default.
        /// </summary>
        private ITypeNodeTree _descriptionTree = null;

        #endregion

        #region constructor

        public InputAssistantImagePoolDefaultValueTreeTableViewEditor(int nProjectHandle, Guid objectGuid
            , IntelliSenseItemDefault defaultListItem, ITypeNodeTree descriptionTree)
            : base(nProjectHandle, objectGuid)
        {
            _defaultListItem = defaultListItem;
            _descriptionTree = descriptionTree;
        }

        #endregion

        #region protected methods
        /// <summary>
        /// Tells the base editor to include the extra default entry. The two overrides below supply
        /// its item and its image.
        /// </summary>
        protected override bool AdditionalDefaultEntry()
        {
            return true;
        }

        protected override IntelliSenseItem GetDefaultIntelliSenseItem()
        {
            return _defaultListItem;
        }
        protected override void GetDefaultImageForDefaultCategory(int projectHandleForDefault, Guid objectGuidForDefault
            , out Image defaultImage, out IImagePoolItem3 defaultItem)
        {
            // Both outputs start null and stay null when no pool item with an ID and file ID
            // matches.
            defaultImage = null;
            defaultItem = null;


            string imageId = string.Empty;
            // Only StyleTypes nodes named m_Background that have children are searched for the
            // m_stBitmapID child holding the base image ID.
            ITypeNode[] typeNodes = Utilities.FindTypeNodesByAttribute(_descriptionTree, "StyleTypes");
            foreach (ITypeNode typeNode in typeNodes)
            {
                if (typeNode.ChildCount > 0 && typeNode.Name.Equals("m_Background"))
                {
                    int nSize = typeNode.ChildCount;
                    for (int i = 0; i < nSize; i++)
                    {
                        ITypeNode child = typeNode.GetChild(i);
                        if (child != null &&
                            child.Name.Equals("m_stBitmapID"))
                        {
                            IBasicTypeNode basicTypeNode =
                                child as IBasicTypeNode;

                            // The node's value text becomes the base ID. The blocks below may
                            // append a suffix before the pool lookup.
                            imageId = basicTypeNode.Value.ToString();

                            // For this element type the arrow's AngleRange picks a suffix. For
                            // example, a base ID Needle with TOPLEFT becomes Needle-TopLeft. A
                            // value not listed leaves the ID unchanged.
                            if (_descriptionTree.Name == "VISUFBELEMMETER90")
                            {
                                ITypeNode[] mAngleRange = null;

                                foreach (ITypeNode node in _descriptionTree.TypeNodes)
                                {
                                    if (node.Name == "m_Arrow")
                                    {
                                        mAngleRange = Utilities.FindTypeNodesByPath(node, "m_Arrow.AngleRange");

                                        break;
                                    }
                                }

                                if (mAngleRange != null &&
                                    mAngleRange.Length > 0 &&
                                    mAngleRange[0] != null)
                                {
                                    IBasicTypeNode angleRangeTypeNode =
                                        mAngleRange[0] as IBasicTypeNode;

                                    switch (angleRangeTypeNode.Value.ToString())
                                    {
                                        case "TOPRIGHT":
                                            imageId += "-TopRight";
                                            break;
                                        case "TOPLEFT":
                                            imageId += "-TopLeft";
                                            break;
                                        case "BOTTOMLEFT":
                                            imageId += "-BottomLeft";
                                            break;
                                        case "BOTTOMRIGHT":
                                            imageId += "-BottomRight";
                                            break;
                                    }
                                }
                            }

                            // The same scheme with four sides: TOP, LEFT, BOTTOM or RIGHT add
                            // -Top, -Left, -Bottom or -Right.
                            if (_descriptionTree.Name == "VISUFBELEMMETER180")
                            {
                                ITypeNode[] mAngleRange = null;

                                foreach (ITypeNode node in _descriptionTree.TypeNodes)
                                {
                                    if (node.Name == "m_Arrow")
                                    {
                                        mAngleRange = Utilities.FindTypeNodesByPath(node, "m_Arrow.AngleRange");

                                        break;
                                    }
                                }

                                if (mAngleRange != null &&
                                    mAngleRange.Length > 0 &&
                                    mAngleRange[0] != null)
                                {
                                    IBasicTypeNode angleRangeTypeNode =
                                        mAngleRange[0] as IBasicTypeNode;

                                    switch (angleRangeTypeNode.Value.ToString())
                                    {
                                        case "TOP":
                                            imageId += "-Top";
                                            break;
                                        case "LEFT":
                                            imageId += "-Left";
                                            break;
                                        case "BOTTOM":
                                            imageId += "-Bottom";
                                            break;
                                        case "RIGHT":
                                            imageId += "-Right";
                                            break;
                                    }
                                }
                            }

                            // Here the bar's BarOrientation decides, adding -Vertical or
                            // -Horizontal.
                            if (_descriptionTree.Name == "VISUFBELEMBARDISPLAYIMAGE")
                            {
                                ITypeNode[] mAngleRange = null;

                                foreach (ITypeNode node in _descriptionTree.TypeNodes)
                                {
                                    if (node.Name == "m_Bar")
                                    {
                                        mAngleRange = Utilities.FindTypeNodesByPath(node, "m_Bar.BarOrientation");

                                        break;
                                    }
                                }

                                if (mAngleRange != null &&
                                    mAngleRange.Length > 0 &&
                                    mAngleRange[0] != null)
                                {
                                    IBasicTypeNode angleRangeTypeNode =
                                        mAngleRange[0] as IBasicTypeNode;

                                    switch (angleRangeTypeNode.Value.ToString())
                                    {
                                        case "VERTICAL":
                                            imageId += "-Vertical";
                                            break;
                                        case "HORIZONTAL":
                                            imageId += "-Horizontal";
                                            break;
                                    }
                                }
                            }


                            // Stops scanning this node's children once the bitmap ID child has
                            // been handled.
                            break;
                        }
                    }
                }
            }

            // The pool searched is the object named by the two parameters.
            IMetaObject metaObject =
            APEnvironment.ObjectMgr.GetObjectToRead(projectHandleForDefault, objectGuidForDefault);

            if (metaObject.Object is IImagePoolObject)
            {
                IImagePoolObject imagePool = (IImagePoolObject)metaObject.Object;

                for (int i = 0; i < imagePool.Count; i++)
                {
                    IImagePoolItem imagePoolItem = imagePool.GetImagePoolItem(i);

                    // The ID comparison is exact and case-sensitive. The first matching item with
                    // a non-empty ID and file ID ends the search.
                    if (imagePoolItem.ID.Equals(imageId))
                    {
                        if (string.IsNullOrEmpty(imagePoolItem.ID) == false &&
                            string.IsNullOrEmpty(imagePoolItem.FileID) == false)
                        {
                            defaultItem = imagePoolItem as IImagePoolItem3;
                            if (defaultItem != null)
                            {
                                // Vector-based images are rendered at their intrinsic size, and
                                // others use the stored image. An item that is not IImagePoolItem3
                                // leaves both outputs null but still ends the loop.
                                IImageInfoVectorBased imageInfo = defaultItem.ImageInfo as IImageInfoVectorBased;

                                if (imageInfo != null)
                                {
                                    defaultImage = imageInfo.RenderIntriniscSize();
                                }
                                else
                                    defaultImage = defaultItem.ImageInfo.Image;
                            }

                            break;
                        }
                    }
                }
            }
        }

        #endregion
    }
    #endregion

    #region DefaultImagePoolInputAssistantCategory

    /// <summary>
    /// Input-assistant category holding the single default image worked out by the default-value
    /// editor.
    /// </summary>
    public class DefaultImagePoolInputAssistantCategory : IInputAssistantCategory, IInputAssistantImageDefaultCategory, IInputAssistantImageListCategory
    {
        #region IInputAssistantCategory Members

        Guid _gdObject;
        int _nProjectHandle;
        

        string _stCategoryName = string.Empty;
        Image _image = null;
        IImagePoolItem3 _item = null;


        public DefaultImagePoolInputAssistantCategory(int nProjectHandle, Guid objectGuid, string DefaultCategory
            , Image image, IImagePoolItem3 item)
        {
            _stCategoryName = DefaultCategory;
            _nProjectHandle = nProjectHandle;
            _gdObject = objectGuid;

            _image = image;
            _item = item;
        }

        /// <summary>
        /// The arguments are not used. The item comes from the image and pool item given at
        /// construction.
        /// </summary>
        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            return CollectItem(_nProjectHandle, _gdObject);
        }

        public string Name
        {
            get { return _stCategoryName; }
            set { _stCategoryName = value; }
        }

        public bool EnableStructuredView
        {
            get { return false; }
        }

        private ImagePoolInputAssistantItem[] CollectItem(int nRequestingProjHandle, Guid gdrequestingObj)
        {

            // Returns exactly one item. When either the image or the pool item is missing, it is
            // an entry with an empty ID and no image.
            ImagePoolInputAssistantItem[] ret = new ImagePoolInputAssistantItem[1];

            if (_item != null && _image != null)
            {
                ret[0] = new ImagePoolInputAssistantItem(_item.ID, _image);
            }
            else
            {
                ret[0] = new ImagePoolInputAssistantItem(string.Empty, null);
            }

            return ret;

        }
        #endregion
    }
    #endregion


    #region ImagePoolInputAssistantItem

    public class ImagePoolInputAssistantItem : IInputAssistantItem6
    {
        #region IInputAssistantItem Members

        string _stQualifiedName = string.Empty;
        Image _image = null;
        

        /// <summary>
        /// The ID serves as both the name and the qualified name.
        /// </summary>
        public ImagePoolInputAssistantItem(string stID, Image image)
        {
            _stQualifiedName = stID;
            _image = image;
        }

        /// <summary>
        /// Returns whether the item is selectable or not
        /// </summary>
        public bool Selectable
        {
            get { return true; }
        }

        public string HtmlDocumentation
        {
            get { return null; }
        }

        /// <summary>
        /// Gets all sub items. Since we do not have sub items for the input assistant we always
        /// return an empty list.
        /// </summary>
        /// <returns>Sub items</returns>
        public IInputAssistantItem[] GetItems()
        {
            return new IInputAssistantItem[0];
        }

        /// <summary>
        /// Returns the qualified name of the item.
        /// </summary>
        public string QualifiedName
        {
            get { return _stQualifiedName; }
        }

        /// <summary>
        /// Returns the name of the item.
        /// </summary>
        public string Name
        {
            get { return _stQualifiedName; }
        }

        /// <summary>
        /// Returns the type of the item in textual form.
        /// </summary>
        public string Type
        {
            get { return null; }
        }

        /// <summary>
        /// Returns an icon for the item.
        /// </summary>
        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public System.Drawing.Image Image
        {
            get { return _image; }
        }

        /// <summary>
        /// Returns whether one (but only one) specific flag is set for the item or not.
        /// </summary>
        /// <param name="itemFlag">wanted flag type</param>
        /// <returns>is the wanted flag set or not?</returns>
        public bool GetFlag(ItemFlags itemFlag)
        {
            return false;
        }

        #endregion
        #region IInputAssistantItem2 Members

        /// <summary>
        /// Gets the GVL prefix for this variable (or empty string if not an external variable).
        /// </summary>
        public string GVLPrefix
        {
            get
            {
                // empty as we are no symbol (with or without address info).
                return string.Empty;
            }
        }

        public PELTELOR.ElreVia.Core.LanguageModel.IDirectVariable Address
        {
            get { return null; }
        }

        public PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext PreCompileContext
        {
            get { return null; }
        }

        public string Namespace
        {
            get { return null; }
        }

        public string Origin
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// This explicit setter does nothing, so the public Selectable getter keeps returning true.
        /// </summary>
        bool IInputAssistantItem2.Selectable
        {
            set {  }
        }

        /// <summary>
        /// Gets the comment for the complete path. The comment will be appended after the item's path.
        /// </summary>
        public string Comment
        {
            get { return String.Empty; }
        }
        #endregion
        #region IInputAssistantItem3 Members

        /// <summary>
        /// Adds this item under its name only when the name is not yet present, so the first item
        /// with a given ID wins. stAccessPath is not used.
        /// </summary>
        public void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
        {
            if (!items.ContainsKey(this.Name))
            {
                items[this.Name] = this;
            }
        }

        #endregion

    }
    #endregion

    #region AvailableImagePoolsInputAssistantCategory

    /// <summary>
    /// Category listing the images of one image pool object, named by the path given at
    /// construction.
    /// </summary>
    public class AvailableImagePoolsInputAssistantCategory : IInputAssistantCategory, IInputAssistantImageListCategory
    {
        #region IInputAssistantCategory Members
        private string m_stName = string.Empty;
        Guid _gdObject;
        int _nProjectHandle;
        

        public AvailableImagePoolsInputAssistantCategory(int nProjectHandle, Guid objectGuid, string stCompletePath)
        {
            m_stName = stCompletePath;
            _nProjectHandle = nProjectHandle;
            _gdObject = objectGuid;
        }
        
        /// <summary>
        /// The handle and guid passed here are not used. Those from the constructor are used
        /// instead.
        /// </summary>
        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            return CollectItems(_nProjectHandle, _gdObject);
        }

        public string Name
        {
            get { return m_stName; }
            set { m_stName = value; }
        }

        public bool EnableStructuredView
        {
            get { return false; }
        }

        private ImagePoolInputAssistantItem[] CollectItems(int nRequestingProjHandle, Guid gdrequestingObj)
        {
            // Returns null, not an empty array, when the object is not an image pool.
            IMetaObject requestingMetaObject =
                APEnvironment.ObjectMgr.GetObjectToRead(nRequestingProjHandle, gdrequestingObj);

            ImagePoolInputAssistantItem[] retV = null;
            if (requestingMetaObject.Object is IImagePoolObject)
            {
                IImagePoolObject imagePool = (IImagePoolObject)requestingMetaObject.Object;

                List<ImagePoolInputAssistantItem> imagePoolItems = new List<ImagePoolInputAssistantItem>();
                for (int i = 0; i < imagePool.Count; i++)
                {
                    IImagePoolItem imagePoolItem = imagePool.GetImagePoolItem(i);

                    // Entries without an ID or without a file ID are skipped.
                    if (string.IsNullOrEmpty(imagePoolItem.ID) == false &&
                        string.IsNullOrEmpty(imagePoolItem.FileID) == false)
                    {
                        IImagePoolItem3 item3 = imagePoolItem as IImagePoolItem3;

                        Image image = null;
                        if (item3 != null)
                        {
                            // Vector images are rendered at their intrinsic size, and other images
                            // use their stored image.
                            IImageInfoVectorBased imageInfo = item3.ImageInfo as IImageInfoVectorBased;

                            if (imageInfo != null)
                            {
                                image = imageInfo.RenderIntriniscSize();
                            }
                            else
                                image = item3.ImageInfo.Image;
                        }
                        else
                        {
                            // For items that are not IImagePoolItem3, the image pool utilities
                            // load an image into the pool item when it has none and has a file ID.
                            // The list entry itself is still created with a null image.
                            if (imagePoolItem.Image == null)
                            {
                                if (imagePoolItem.FileID != null && 
                                    imagePoolItem.FileID.Length > 0)
                                {
                                     IImagePoolUtilities poolUtilities = APEnvironment.CreateImagePoolUtilitiesExternAccess();

                                     poolUtilities.SetImageInImagePoolItem(imagePoolItem, nRequestingProjHandle, gdrequestingObj);
                                }
                            }
                        }

                        imagePoolItems.Add(new ImagePoolInputAssistantItem(imagePoolItem.ID, image));
                    }
                    
                }

                // The returned items follow the pool's index order.
                retV = imagePoolItems.ToArray();
            }

            return retV;
        }
        #endregion
    }
    #endregion
}

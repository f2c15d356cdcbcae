/*
 * Represents one I/O declaration of a module instance as a node in the mapping tree. The
 * constructor stores the model, object and declaration, then appends the node to its parent's
 * ChildNodes when a parent is given. FindMapping looks up the object's I/O mapping for this
 * declaration on first use and caches it, and Connection builds on that lookup. GetValue supplies
 * the icon-and-label cell for column 0, and DevPath gives the object's dotted name followed by the
 * declaration id.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Composer
{
    public class ComposerNode : TreeNode
    {
        private IIoMapping _mapping;
        /// <summary>
        /// Set before the search starts, so the object manager is queried at most once per node; a
        /// search that finds nothing leaves _mapping null and later reads return null without
        /// searching again.
        /// </summary>
        private bool _bMappingSearch;
        private IModuleIoDecl _ioDecl;
        private ISVNode _node;
        private string _stDevPath;

        public ComposerNode(MappingViewModel model, TreeNode parent, ISVNode node, IModuleIoDecl ioDecl)
        {
            this.Model = model;
            _node = node;
            _ioDecl = ioDecl;

            this.ParentNode = parent;
            if (ParentNode != null)
            {
                ParentNode.ChildNodes.Add(this);
            }
        }

        /// <summary>
        /// Never returns null: when no mapping exists for the declaration, a new
        /// IoMissingConnection is returned in its place, and a fresh one is created on every call.
        /// </summary>
        public IIoConnection Connection
        {
            get 
            {
                if (FindMapping == null)
                    return new IoMissingConnection();
                return FindMapping.Connection;
            }
        }

        public IIoMapping FindMapping
        {
            get
            {
                if (_mapping == null && !_bMappingSearch)
                {
                    _bMappingSearch = true;

                    // When the object no longer exists in the project, no mapping is assigned, and
                    // because the search flag is already set, it stays unassigned for the node's
                    // lifetime.
                    if (SystemInstances.ObjectMgr.ExistsObject(_node.ProjectHandle, _node.ObjectGuid))
                    {
                        IMetaObject moReference = SystemInstances.ObjectMgr.GetObjectToRead(_node.ProjectHandle, _node.ObjectGuid);
                        // Objects that are not module instances yield no mapping through the as
                        // cast.
                        IModuleInstanceObject moiConnector = moReference.Object as IModuleInstanceObject;
                        if (moiConnector != null)
                        {
                            foreach (IIoMapping mapping in moiConnector.IoMapping)
                            {
                                // The first mapping whose DeclId matches the declaration id wins;
                                // any later duplicates are ignored.
                                if (mapping.DeclId == _ioDecl.Id)
                                {
                                    _mapping = mapping;
                                    break;
                                }
                            }
                        }
                    }
                }
                return _mapping;
            }
        }

        public IModuleIoDecl IoDecl
        {
            get { return _ioDecl; }
        }

        public override object GetValue(int nColumnIndex)
        {
            // Only column 0 carries data, and only when a declaration was given; every other case
            // yields an empty string.
            if (nColumnIndex == 0 && _ioDecl != null)
            {
                return new IconLabelTreeTableViewCellData(GetImage, _ioDecl.Id);
            }
            else
            {
                return string.Empty;
            }
        }

        private System.Drawing.Image GetImage
        {
            get
            {
                System.Drawing.Icon icon = null;
                if (_ioDecl != null)
                {
                    // Only Input gets the input icon; any other direction gets the output icon.
                    if (_ioDecl.Dir == EModuleIo.Input)
                        icon = MiscHelpers.LoadIcon("InputChannelSmall.ico");
                    else
                        icon = MiscHelpers.LoadIcon("OutputChannelSmall.ico");
                }

                // Falls back to Empty.ico, and returns null only if that also fails to load.
                if (icon == null)
                    icon = MiscHelpers.LoadIcon("Empty.ico");
                if (icon != null)
                    return System.Drawing.Bitmap.FromHicon(icon.Handle);
                return null;
            }
        }

        public override string DevPath
        {
            get
            {
                // The result always contains the dot, so it is never empty and is computed only
                // once; for example, dotted name "A.B" with declaration id "X" gives "A.B.X".
                if (string.IsNullOrEmpty(_stDevPath))
                    _stDevPath = SystemInstances.ObjectMgr.GetDottedFullName(_node.ProjectHandle, _node.ObjectGuid) + "." + _ioDecl.Id;
                return _stDevPath;
            }
        }

        public override Guid ObjectGuid
        {
            get { return _node.ObjectGuid; }
        }

        public override int ProjectHandle
        {
            get { return _node.ProjectHandle; }
        }
    }
}

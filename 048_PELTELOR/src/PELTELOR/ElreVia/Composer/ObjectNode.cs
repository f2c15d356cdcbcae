/*
 * Represents a project object as a node in the mapping tree, identified by the project handle and
 * object Guid of its ISVNode. The constructor appends the node to its parent's ChildNodes when a
 * parent is given. For column 0, GetValue reads the object's meta stub from the object manager on
 * every call and builds the icon and display name from it. ObjectType, EmbeddedObjectTypes and
 * DevPath are looked up on first read and cached; the identity members pass through to the
 * ISVNode.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Core.Devices;

namespace PELTELOR.ElreVia.Composer
{
    public class ObjectNode : TreeNode
    {
        private ISVNode _node;

        /// <summary>
        /// Filled on first read of ObjectType; stays null for an empty Guid.
        /// </summary>
        private Type _objectType;
        /// <summary>
        /// Filled on first read of EmbeddedObjectTypes; stays null for an empty Guid.
        /// </summary>
        private Type[] _embeddedObjectTypes;
        private string _stDevPath;

        public ObjectNode(MappingViewModel model, TreeNode parent, ISVNode node)
        {
            this.Model = model;
            this.ParentNode = parent;
            _node = node;
            if (ParentNode != null)
            {
                ParentNode.ChildNodes.Add(this);
            }
        }

        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                // The stub is not cached, so each read of column 0 queries the object manager
                // again.
                IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(_node.ProjectHandle, _node.ObjectGuid);
                return new IconLabelTreeTableViewCellData(GetImage(mos), GetObjectName(mos));
            }
            else
            {
                return string.Empty;
            }
        }

        public override Type ObjectType
        {
            get 
            {
                // An empty Guid skips the lookup and yields null; a null type from the stub is
                // also not kept, so the lookup is retried on the next read.
                if (_objectType == null && !Guid.Empty.Equals(_node.ObjectGuid))
                {
                    IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(_node.ProjectHandle, _node.ObjectGuid);
                    _objectType = mos.ObjectType;
                }
                return _objectType; 
            }
        }

        public override Type[] EmbeddedObjectTypes
        {
            get
            {
                if (_embeddedObjectTypes == null && !Guid.Empty.Equals(_node.ObjectGuid))
                {
                    IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(_node.ProjectHandle, _node.ObjectGuid);
                    _embeddedObjectTypes = mos.EmbeddedObjectTypes; 
                }
                return _embeddedObjectTypes;
            }
        }

        /// <summary>
        /// Gives the raw node name, which can differ from the localized name shown in column 0.
        /// </summary>
        public override string OrgName
        {
            get { return _node.Name; }
        }

        // gibt einen Proportionalen Icon als ein Image Zurück
        private static System.Drawing.Image GetImage(IMetaObjectStub mos)
        {
            // A frame that implements IFrame2 is first asked for a complex icon with false, then
            // with true; only if both return null does the code fall back to converting a plain
            // icon from GetIcon.
            IFrame f = SystemInstances.Engine.Frame;
            if (f != null && f is IFrame2)
            {
                IFrame2 f2 = f as IFrame2;
                System.Drawing.Image img = f2.GetComplexIconForObject(mos, false);
                if (img != null)
                    return img;
                img = f2.GetComplexIconForObject(mos, true);
                if (img != null)
                    return img;
            }
            // GetIcon never returns null unless Empty.ico fails to load, so in practice this falls
            // back to a bitmap.
            System.Drawing.Icon icon = GetIcon(mos);
            if (icon != null)
                return System.Drawing.Bitmap.FromHicon(icon.Handle);
            return null;
        }

        // gibt einen Icon zu Objekt zurück bzw. von Temaplate
        private static System.Drawing.Icon GetIcon(IMetaObjectStub mos)
        {
            IFrame f = SystemInstances.Engine.Frame;
            // The frame is asked for an icon with false and then with true; without a frame, both
            // lookups are skipped and the code goes straight to Empty.ico.
            System.Drawing.Icon icon = f != null ? f.GetIconForObject(mos, false) : null;
            if (icon == null && f != null)
                icon = f.GetIconForObject(mos, true);
            if (icon == null)
                icon = MiscHelpers.LoadIcon("Empty.ico");
            return icon;
        }

        private static string GetObjectName(IMetaObjectStub mos)
        {
            // Objects whose type implements IHasLocalizedDisplayName are opened for reading to get
            // the localized name; all others use the stub's stored name.
            if (typeof(IHasLocalizedDisplayName).IsAssignableFrom(mos.ObjectType))
            {
                return (SystemInstances.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as IHasLocalizedDisplayName).LocalizedDisplayName;
            }
            else
            {
                return mos.Name;
            }
        }

        public override string DevPath 
        { 
            get
            {
                // The dotted full name is cached once it is non-empty; an empty result is looked
                // up again on the next read.
                if (string.IsNullOrEmpty(_stDevPath))
                    _stDevPath = SystemInstances.ObjectMgr.GetDottedFullName(_node.ProjectHandle, (_node.ObjectGuid));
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

        /// <summary>
        /// Passes through the ISVNode's index.
        /// </summary>
        public override int Index
        {
            get { return _node.Index; }
        }
    }
}

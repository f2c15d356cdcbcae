/*
 * Defines a folder-like project object whose only persisted state is a structured-view Guid
 * exposed through StructuredViewGuid. Nearly every interface member answers with a fixed value:
 * the namespace is Guid.Empty, name checks fail, renaming is refused, text search yields empty
 * strings, and there are no embedded objects or id generator. It accepts any child type but only a
 * null parent, and its relationship check always reports 0.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Storing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using System.Resources;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ApplicationObject
{
    [TypeGuid("{7F130CB6-D36F-496A-86E5-316D9DFF5121}")]
    [StorageVersion("3.5.8.0")]
    public class DeviceApplicationData : GenericObject2, IFolderObject, ICloneable, IDeviceApplicationData, IHasDocumentation
    {
        /// <summary>
        /// The only field carrying storage attributes: it is serialized under the name
        /// "StructuredViewGuid" and marked with DuplicationMethod.None.
        /// </summary>
        [StorageVersion("3.5.8.0")]
        [DefaultDuplication(DuplicationMethod.None)]
        [DefaultSerialization("StructuredViewGuid")]
        Guid _structuredViewGuid;

        /// <summary>
        /// Carries no storage attributes, unlike _structuredViewGuid, and is only set and read
        /// through MetaObject.
        /// </summary>
        private IMetaObject _metaObject;

        /// <summary>
        /// The IMetaObject that refers to me. Stored to save some time.
        /// </summary>
        public IMetaObject MetaObject { get { return _metaObject; } set { _metaObject = value; } }

        #region IGenericObject Members

        /// <summary>
        /// The Guid of the Namespace this object belongs to.
        /// </summary>
        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        #endregion

        #region IObject Members

        public bool CheckName(string stName)
        {
            // we do not care
            return false;
        }
        public bool CanRename { get { return false; } }
        public void HandleRenamed()
        {
        }
        public string GetPositionText(long nPosition)
        {
            return string.Empty;
        }
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return string.Empty;
        }

        #endregion

        #region IGenericObject Members

        public Core.Objects.IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return null; }
        }

        #endregion

        #region IBrowsableObject Members

        public bool AcceptsParentObject(Core.Objects.IObject parentObject)
        {
            // Only a null parent is accepted, so the object can only sit at the top level of the
            // tree.
            return (parentObject == null);
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return true;
        }

        /// <summary>
        /// Returns 0 whatever parent and children are passed.
        /// </summary>
        public int CheckRelationships(Core.Objects.IObject parentObject, Core.Objects.IObject[] childObjects)
        {
            return 0;
        }

        #endregion

        #region IFolderObject Members

        public Guid StructuredViewGuid { get { return _structuredViewGuid; } set { _structuredViewGuid = value; } }

        #endregion
    }
}

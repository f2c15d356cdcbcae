// Stand-in for the platform's workspace object plug-in: the hidden object of a project (object guid
// {6470A90F-B7CB-43ac-9AE5-94B2338B4573}) that keeps the project's options with it.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.WorkspaceObject
{
    [TypeGuid("{4B2E349F-FFC0-49A9-B107-D7A2959E6CF2}")]
    public class WorkspaceObject : GenericObject2, IObject, IWorkspaceObject, IHiddenObject
    {
        /// <summary>The guid a project's workspace object has.</summary>
        public static readonly Guid ObjectGuid = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");

        [DefaultSerialization("OptionData")]
        private byte[] _optionData;

        /// <summary>The project options, saved by the option storage.</summary>
        public byte[] OptionData
        {
            get { return _optionData; }
            set { _optionData = value; }
        }

        public IMetaObject MetaObject { get; set; }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return null; }
        }

        public bool CanRename
        {
            get { return false; }
        }

        public bool CheckName(string stName)
        {
            return !string.IsNullOrEmpty(stName);
        }

        public void HandleRenamed()
        {
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return parentObject == null;
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return 0;
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return null;
        }

        public string GetPositionText(long nPosition)
        {
            return null;
        }
    }
}

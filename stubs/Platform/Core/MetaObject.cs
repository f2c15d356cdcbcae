// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class MetaObject
    {
        public static int ProjectHandle { get; set; }

        public static Guid ParentObjectGuid { get; set; }

        public static Guid ObjectGuid { get; set; }

        public static string Name { get; set; }

        public MetaObject(int nProjectHandle, IProjectSourceNode node, Guid structuredViewGuid)
        {
        }

        public MetaObject(int nProjectHandle)
        {
        }

        public MetaObject(int nProjectHandle, Guid newObjectGuid, IObject arg2, string stName)
        {
        }
        public long TimeStamp { get; set; }

        public IObject Object { get; set; }

        public Guid Namespace { get; set; }

        public bool IsObjectLoaded { get; set; }

        public object CurrentObjectReference { get; set; }

        public object IncompleteDeserializationInfo { get; set; }

        public object ObjectType { get; set; }

        public Guid[] SubObjectGuids { get; set; }

        public bool OrderedSubObjects { get; set; }

        public void SetObject(IObject obj, bool bIllegalTypeLoaded, long nNewTimestamp)
        {
            throw new NotImplementedException();
        }

        public void CopyPropertiesFrom(object moTmp)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }

        public void AddProperty(IObjectProperty property, bool arg1)
        {
            throw new NotImplementedException();
        }

        public void EnsureObjectLoaded()
        {
            throw new NotImplementedException();
        }

        public void ReplaceObject(IObject arg0)
        {
            throw new NotImplementedException();
        }
    }
}

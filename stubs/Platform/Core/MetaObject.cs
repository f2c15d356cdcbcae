// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class MetaObject
    {
        public static int ProjectHandle { get; set; }

        public static System.Guid ParentObjectGuid { get; set; }

        public static System.Guid ObjectGuid { get; set; }

        public static string Name { get; set; }

        public MetaObject(int nProjectHandle, PELTELOR.ElreVia.Core.IProjectSourceNode node, System.Guid structuredViewGuid)
        {
        }

        public MetaObject(int nProjectHandle)
        {
        }

        public MetaObject(int nProjectHandle, System.Guid newObjectGuid, PELTELOR.ElreVia.Core.Objects.IObject arg2, string stName)
        {
        }
        public long TimeStamp { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IObject Object { get; set; }

        public System.Guid Namespace { get; set; }

        public bool IsObjectLoaded { get; set; }

        public object CurrentObjectReference { get; set; }

        public object IncompleteDeserializationInfo { get; set; }

        public object ObjectType { get; set; }

        public System.Guid[] SubObjectGuids { get; set; }

        public bool OrderedSubObjects { get; set; }

        public void SetObject(PELTELOR.ElreVia.Core.Objects.IObject obj, bool bIllegalTypeLoaded, long nNewTimestamp)
        {
            throw new System.NotImplementedException();
        }

        public void CopyPropertiesFrom(object moTmp)
        {
            throw new System.NotImplementedException();
        }

        public void Dispose()
        {
            throw new System.NotImplementedException();
        }

        public void AddProperty(PELTELOR.ElreVia.Core.Objects.IObjectProperty property, bool arg1)
        {
            throw new System.NotImplementedException();
        }

        public void EnsureObjectLoaded()
        {
            throw new System.NotImplementedException();
        }

        public void ReplaceObject(PELTELOR.ElreVia.Core.Objects.IObject arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class SwappedObject
    {
        public static void Set(ref PELTELOR.ElreVia.Core.Objects.SwappedObject mergeTargetOriginal, PELTELOR.ElreVia.Core.Objects.IObject obj)
        {
            throw new System.NotImplementedException();
        }
        public void Dispose()
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.Objects.IObject GetObject()
        {
            throw new System.NotImplementedException();
        }
    }
}

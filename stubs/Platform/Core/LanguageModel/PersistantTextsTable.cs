// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class PersistantTextsTable
    {
        public PersistantTextsTable()
        {
        }
        public void FillTable()
        {
            throw new System.NotImplementedException();
        }

        public void AddReference(object displayName, int handle, System.Guid objId)
        {
            throw new System.NotImplementedException();
        }
    }
}

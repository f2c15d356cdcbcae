// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class PersistantTextListObjects
    {
        public System.Collections.Generic.ICollection<PELTELOR.ElreVia.Core.Components.FullyQualifiedTextlistRow> GetAllTexts(string stLang)
        {
            throw new System.NotImplementedException();
        }

        public System.Collections.Generic.IEnumerable<string> GetLanguages()
        {
            throw new System.NotImplementedException();
        }
    }
}

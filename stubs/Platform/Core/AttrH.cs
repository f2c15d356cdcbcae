// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class AttrH
    {
        public static string GetPersistenceGroup(PELTELOR.ElreVia.Core.LanguageModel.IVariable varCur)
        {
            throw new System.NotImplementedException();
        }

        public static string GetDefaultGroup(PELTELOR.ElreVia.Core.LanguageModel.IVariable varCur)
        {
            throw new System.NotImplementedException();
        }

        public static bool HasPersistExclude(PELTELOR.ElreVia.Core.LanguageModel.IVariable varCur)
        {
            throw new System.NotImplementedException();
        }

        public static string GetUnionSetRepresentant(PELTELOR.ElreVia.Core.LanguageModel.IVariable varCur)
        {
            throw new System.NotImplementedException();
        }

        public static string GetUnionRepresentant(PELTELOR.ElreVia.Core.LanguageModel.IVariable var)
        {
            throw new System.NotImplementedException();
        }
    }
}

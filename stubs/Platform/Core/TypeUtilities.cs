// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class TypeUtilities
    {
        public static int GetRecipesTypeCode(PELTELOR.ElreVia.Core.LanguageModel.TypeClass value)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Core.LanguageModel.IType GetScalarTypeByTypeClass(PELTELOR.ElreVia.Core.LanguageModel.TypeClass valueTypeClass)
        {
            throw new System.NotImplementedException();
        }

        public static object GetDefaultInitValue(PELTELOR.ElreVia.Core.LanguageModel.TypeClass valueTypeClass)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Core.LanguageModel.IType GetTypeFromRecipesTypeCode(int iTypeCode)
        {
            throw new System.NotImplementedException();
        }
    }
}

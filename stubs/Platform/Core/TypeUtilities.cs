// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public class TypeUtilities
    {
        public static int GetRecipesTypeCode(TypeClass value)
        {
            throw new NotImplementedException();
        }

        public static IType GetScalarTypeByTypeClass(TypeClass valueTypeClass)
        {
            throw new NotImplementedException();
        }

        public static object GetDefaultInitValue(TypeClass valueTypeClass)
        {
            throw new NotImplementedException();
        }

        public static IType GetTypeFromRecipesTypeCode(int iTypeCode)
        {
            throw new NotImplementedException();
        }
    }
}

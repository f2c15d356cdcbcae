// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public class AttrH
    {
        public static string GetPersistenceGroup(IVariable varCur)
        {
            throw new NotImplementedException();
        }

        public static string GetDefaultGroup(IVariable varCur)
        {
            throw new NotImplementedException();
        }

        public static bool HasPersistExclude(IVariable varCur)
        {
            throw new NotImplementedException();
        }

        public static string GetUnionSetRepresentant(IVariable varCur)
        {
            throw new NotImplementedException();
        }

        public static string GetUnionRepresentant(IVariable var)
        {
            throw new NotImplementedException();
        }
    }
}

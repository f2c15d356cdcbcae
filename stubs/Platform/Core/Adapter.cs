// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public class Adapter
    {
        public static bool IsReal(TypeClass tc)
        {
            throw new NotImplementedException();
        }

        public static bool IsLType(TypeClass tc)
        {
            throw new NotImplementedException();
        }

        public static string MakeUniqueLabel(string arg0)
        {
            throw new NotImplementedException();
        }

        public static int GetTypeSize(TypeClass tc)
        {
            throw new NotImplementedException();
        }

        public static bool IsSigned(TypeClass tc)
        {
            throw new NotImplementedException();
        }

        public static bool IsString(TypeClass tc)
        {
            throw new NotImplementedException();
        }

        public static bool IsScalar(TypeClass tc)
        {
            throw new NotImplementedException();
        }

        public static bool IsCommutative(Operator op)
        {
            throw new NotImplementedException();
        }

        public static bool IsLInteger(TypeClass tc)
        {
            throw new NotImplementedException();
        }
    }
}

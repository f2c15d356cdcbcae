// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class Adapter
    {
        public static bool IsReal(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc)
        {
            throw new System.NotImplementedException();
        }

        public static bool IsLType(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc)
        {
            throw new System.NotImplementedException();
        }

        public static string MakeUniqueLabel(string arg0)
        {
            throw new System.NotImplementedException();
        }

        public static int GetTypeSize(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc)
        {
            throw new System.NotImplementedException();
        }

        public static bool IsSigned(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc)
        {
            throw new System.NotImplementedException();
        }

        public static bool IsString(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc)
        {
            throw new System.NotImplementedException();
        }

        public static bool IsScalar(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc)
        {
            throw new System.NotImplementedException();
        }

        public static bool IsCommutative(PELTELOR.ElreVia.Core.LanguageModel.Operator op)
        {
            throw new System.NotImplementedException();
        }

        public static bool IsLInteger(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc)
        {
            throw new System.NotImplementedException();
        }
    }
}

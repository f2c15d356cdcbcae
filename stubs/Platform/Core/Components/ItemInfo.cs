// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class ItemInfo
    {
        public ItemInfo(string localInstancePath, string stInfo, PELTELOR.ElreVia.Core.LanguageModel.IType type, string stNamespace, bool bQualifiedOnly)
        {
        }
        public object LocalInstancePath { get; set; }

        public PELTELOR.ElreVia.Core.LanguageModel.IType Type { get; set; }

        public string Namespace { get; set; }

        public bool QualifiedOnly { get; set; }

        public string Info { get; set; }
    }
}

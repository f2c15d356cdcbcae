// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Components
{
    public class ItemInfo
    {
        public ItemInfo(string localInstancePath, string stInfo, IType type, string stNamespace, bool bQualifiedOnly)
        {
        }
        public object LocalInstancePath { get; set; }

        public IType Type { get; set; }

        public string Namespace { get; set; }

        public bool QualifiedOnly { get; set; }

        public string Info { get; set; }
    }
}

// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public class NWLLanguageImplicitDeclarationProvider
    {
        public NWLLanguageImplicitDeclarationProvider(LStringBuilder stVarDecl, IBoxTree tree, IObject ownerObject, ref bool blFirstDecl)
        {
        }
        public bool AttributeInstanceVarDeclared { get; set; }
    }
}

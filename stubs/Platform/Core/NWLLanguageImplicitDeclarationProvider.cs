// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class NWLLanguageImplicitDeclarationProvider
    {
        public NWLLanguageImplicitDeclarationProvider(PELTELOR.ElreVia.Utilities.LStringBuilder stVarDecl, PELTELOR.ElreVia.NWLObject.IBoxTree tree, PELTELOR.ElreVia.Core.Objects.IObject ownerObject, ref bool blFirstDecl)
        {
        }
        public bool AttributeInstanceVarDeclared { get; set; }
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IExtensionDeclCreator
    {
        PELTELOR.ElreVia.Utilities.IExtensionDecl Read(PELTELOR.ElreVia.Utilities.IMDecl mtc);
    }
}

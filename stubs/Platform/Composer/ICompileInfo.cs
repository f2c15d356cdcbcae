// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface ICompileInfo
    {
        bool IsInterfaceType(PELTELOR.ElreVia.Composer.IIECType type);

        bool IsEnumType(PELTELOR.ElreVia.Composer.IDecl fBDeclaration, string type);

        bool IsPrimitiveType(string stType);

        bool IsFBOrStructType(PELTELOR.ElreVia.Composer.IIECType type);

        PELTELOR.ElreVia.Composer.IDecl FindDeclaration(int projectHandle, System.Guid objectGuid, string clsDecl);

        object FromIECLiteral(object fBDeclaration, string st, string stIECType);

        bool TypesEqual(int nLBH, string paramTypeVisuFBArray, object projectHandle, object type);

        bool ImplementsInterface(PELTELOR.ElreVia.Composer.IDecl dclFB, PELTELOR.ElreVia.Composer.IDecl iifModule);

        int FindPoolLibByTitleAndCompany(string aC_MODULEBASE, string cOMPANY_3S);
        bool IsValidLiteral(PELTELOR.ElreVia.Composer.IDecl fBDeclaration, string stVal, string type);

        bool IsIECIdentifier(string arg0);

        bool IsIntegralType(PELTELOR.ElreVia.Composer.IIECType type);
    }
}

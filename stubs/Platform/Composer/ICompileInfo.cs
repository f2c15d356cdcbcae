// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Composer
{
    public interface ICompileInfo
    {
        bool IsInterfaceType(IIECType type);

        bool IsEnumType(IDecl fBDeclaration, string type);

        bool IsPrimitiveType(string stType);

        bool IsFBOrStructType(IIECType type);

        IDecl FindDeclaration(int projectHandle, Guid objectGuid, string clsDecl);

        object FromIECLiteral(PELTELOR.ElreVia.Composer.IDecl dclCalling, string stValue, string stType);

        bool TypesEqual(int nProj1, string stType1, int nProj2, string stType2);

        bool ImplementsInterface(IDecl dclFB, IDecl iifModule);

        int FindPoolLibByTitleAndCompany(string title, string company);
        bool IsValidLiteral(IDecl fBDeclaration, string stVal, string type);

        bool IsIECIdentifier(string name);

        bool IsIntegralType(IIECType type);
    }
}

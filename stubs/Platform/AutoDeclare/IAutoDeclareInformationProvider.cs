// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.AutoDeclare
{
    public interface IAutoDeclareInformationProvider
    {
        IAutoDeclare2 GetAutoDeclareInformation(PELTELOR.ElreVia.Core.IDeclarationInfo unknownIdentifier, string stPreselectedType);

        IAutoDeclareContext GetAutoDeclareContext();
    }
}

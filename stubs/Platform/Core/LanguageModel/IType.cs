// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IType : PELTELOR.ElreVia.Composer.IIECType
    {
        PELTELOR.ElreVia.Core.LanguageModel.TypeClass Class { get; }
        PELTELOR.ElreVia.Core.LanguageModel.IType DeRefType { get; }

        string ModuleIdent { get; }

        string ModuleClass { get; }

        string Name { get; }

        object ModulePdoGroup { get; }

        bool ModulePdoGroupSpecified { get; }

        string Value { get; }

        string GetQualifiedName(int projectHandle, System.Guid empty);
        int Size(PELTELOR.ElreVia.Core.LanguageModel.IScope scp);
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IModule
    {
        PELTELOR.ElreVia.Composer.IDecl FBDeclaration { get; }

        System.Collections.Generic.ICollection<PELTELOR.ElreVia.Composer.IModuleIoDecl> Ios { get; }

        PELTELOR.ElreVia.Utilities.IModuleToplevelInfo ToplevelInfo { get; }

        string ModuleName { get; }

        System.Collections.Generic.ICollection<PELTELOR.ElreVia.Utilities.IModuleInstRefDecl> InstanceRefs { get; }

        System.Collections.Generic.ICollection<PELTELOR.ElreVia.Utilities.IModuleSlotDecl> Slots { get; }

        System.Collections.Generic.ICollection<PELTELOR.ElreVia.Composer.IModuleParamDecl> Params { get; }

        System.Collections.Generic.ICollection<PELTELOR.ElreVia.Utilities.IModuleVarArray> VarArrays { get; }

        System.Collections.Generic.ICollection<PELTELOR.ElreVia.Utilities.IModuleProxyDecl> ProxyDecls { get; }

        PELTELOR.ElreVia.Utilities.IModuleMetaData MetaData { get; }

        PELTELOR.ElreVia.Utilities.IMDecl Declaration { get; }

        PELTELOR.ElreVia.Utilities.EModuleFlags Flags { get; }

        PELTELOR.ElreVia.Utilities.IExtensionDecl GetExtensionDecl(string stDeclId);
    }
}

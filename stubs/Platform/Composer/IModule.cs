// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    public interface IModule
    {
        IDecl FBDeclaration { get; }

        ICollection<IModuleIoDecl> Ios { get; }

        IModuleToplevelInfo ToplevelInfo { get; }

        string ModuleName { get; }

        ICollection<IModuleInstRefDecl> InstanceRefs { get; }

        ICollection<IModuleSlotDecl> Slots { get; }

        ICollection<IModuleParamDecl> Params { get; }

        ICollection<IModuleVarArray> VarArrays { get; }

        ICollection<IModuleProxyDecl> ProxyDecls { get; }

        IModuleMetaData MetaData { get; }

        IMDecl Declaration { get; }

        EModuleFlags Flags { get; }

        IExtensionDecl GetExtensionDecl(string stDeclId);
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPreCompileContext : PELTELOR.ElreVia.Core.Objects.IPrecompileContext
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.ISignature> GVLSignatures { get; }

        string LibraryPath { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISignature[] AllSignatures { get; }

        System.Guid ApplicationGuid { get; }

        System.Collections.IEnumerable LibraryContexts { get; }

        string Namespace { get; }

        object AllValidSignatures { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IIdentifierInfo[] FindSubelements(System.Guid objectGuid, string stAccessPath, PELTELOR.ElreVia.Core.LanguageModel.FindSubelementsFlags fsf, out bool bCompleted);

        PELTELOR.ElreVia.Core.LanguageModel.IPrecompileScope CreatePrecompileScope(System.Guid empty);

        PELTELOR.ElreVia.Core.LanguageModel.IExpressionInfo GetExpressionInfo(System.Guid gdIntelliAppGuid, string stVariableName);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature GetSignature(object objectGuid);

        PELTELOR.ElreVia.Core.LanguageModel.IIdentifierInfo[] GetIdentifierInfo(System.Guid empty, string stVariable);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature[] FindSignature(string typeName);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature[] GetSubSignatures(System.Guid objectGuid);

        object ParseForUnknownIdentifiers(string arg0, string stPOU, string empty);

        bool IsEmpty();

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU GetCompiledPOU(System.Guid objectGuid);
    }
}

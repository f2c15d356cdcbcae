// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPreCompileContext : IPrecompileContext
    {
        ISignature[] GVLSignatures { get; }

        string LibraryPath { get; }

        ISignature[] AllSignatures { get; }

        Guid ApplicationGuid { get; }

        IPreCompileContext[] LibraryContexts { get; }

        string Namespace { get; }

        ISignature[] AllValidSignatures { get; }

        IIdentifierInfo[] FindSubelements(Guid objectGuid, string stAccessPath, FindSubelementsFlags fsf, out bool bCompleted);

        IExpressionInfo GetExpressionInfo(Guid gdIntelliAppGuid, string stVariableName);

        ISignature GetSignature(object objectGuid);

        IIdentifierInfo[] GetIdentifierInfo(Guid objectGuid, string stVariable);

        ISignature[] FindSignature(string typeName);

        ISignature[] GetSubSignatures(Guid objectGuid);

        IDeclarationInfo[] ParseForUnknownIdentifiers(string stContent, string stPOU, string stAction);

        bool IsEmpty();

        ICompiledPOU GetCompiledPOU(Guid objectGuid);
    }
}

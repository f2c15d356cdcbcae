// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemInitData
    {
        ISubElementType SubElementType { get; }

        bool InitByDefault { get; }

        Guid OwningObjectGuid { get; }

        string Identifier { get; }

        ISignature Signature { get; }
    }
}

// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface ISelector
    {
        IInputAssistantCategory2 Category { get; }

        object variableCallback { get; }

        List<Type> typesToExclude { get; }

        object signatureCallback { get; }

        object subSignatureCallback { get; }

        IWalker Walker { get; set; }

        TypeClass[] typeClasses { get; }

        Guid objectGuid { get; }

        bool GetFlag(SelectorFlags subSignaturesOnly);
    }
}

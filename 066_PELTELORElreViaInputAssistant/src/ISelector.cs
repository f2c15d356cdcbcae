using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// What a signature collector asks of the category that it collects for: the callbacks that
    /// filter signatures and variables, the type filters, the flags and the walker in use.
    /// </summary>
    public interface ISelector
    {
        IInputAssistantCategory2 Category { get; }

        Common.CollectSignaturesCallback signatureCallback { get; }

        Common.CollectVariablesCallback variableCallback { get; }

        Common.CollectSubSignaturesCallback subSignatureCallback { get; }

        PreCompileContextWalker Walker { get; set; }

        List<Type> typesToExclude { get; }

        TypeClass[] typeClasses { get; }

        Guid objectGuid { get; }

        bool GetFlag(SelectorFlags sfFlag);
    }

    [Flags]
    public enum SelectorFlags
    {
        TopLevelSignaturesOnly = 0x01,
        InstanceCalls = 0x02,
        SubSignaturesOnly = 0x04,
        UseStructuringNames = 0x08,
        SignaturesSelectable = 0x10,
        TestIfEmpty = 0x20,
        StructuredView = 0x40,
        IgnoreCurrentSignature = 0x80
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface ISelector
    {
        PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory2 Category { get; }

        object variableCallback { get; }

        System.Collections.Generic.List<System.Type> typesToExclude { get; }

        object signatureCallback { get; }

        object subSignatureCallback { get; }

        PELTELOR.ElreVia.DeviceObject.IWalker Walker { get; set; }

        PELTELOR.ElreVia.Core.LanguageModel.TypeClass[] typeClasses { get; }

        System.Guid objectGuid { get; }

        bool GetFlag(PELTELOR.ElreVia.Core.LanguageModel.SelectorFlags subSignaturesOnly);
    }
}

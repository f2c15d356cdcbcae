// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface ITreeTableNode : IParent
    {

        ITreeTableNode Parent { get; set; }

        bool HasChildren { get; }

        GatewayConfigInterfaceType InterfaceType { get; }

        ITreeTableNode GetChild(int i);

        object GetValue(int nColumnIndex);

        void SetValue(int columnIndex, object updatedFont);

        void SwapChildren(int nIndex, int arg1);
        object ItemData { get; set; }

        ICompiledType CompiledType { get; set; }

        object WriteValue { get; }

        object CurrentValue { get; set; }
    }
}

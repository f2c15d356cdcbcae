// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface ITreeTableNode : PELTELOR.ElreVia.Core.Objects.IParent
    {
        int ChildCount { get; }

        PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Parent { get; set; }

        bool HasChildren { get; }

        PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.GatewayConfigInterfaceType InterfaceType { get; }

        PELTELOR.ElreVia.Controls.Controls.ITreeTableNode GetChild(int i);

        int GetIndex(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node);

        object GetValue(int nColumnIndex);

        void SetValue(int columnIndex, object updatedFont);

        void SwapChildren(int nIndex, int arg1);
        object ItemData { get; set; }

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledType CompiledType { get; set; }

        object WriteValue { get; }

        object CurrentValue { get; set; }
    }
}

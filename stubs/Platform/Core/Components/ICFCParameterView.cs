// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface ICFCParameterView
    {
        event System.EventHandler<System.EventArgs> ViewClosing;

        System.Collections.Generic.IDictionary<long, string> ChangedParameters { get; }

        void Execute();

        void Initialize(PELTELOR.ElreVia.CFCEditor.ICFCParameterPresenter cfcParameterPresenter);

        void Dispose();

        void Close();

        void Refresh();

        void SetParameters(PELTELOR.ElreVia.Utilities.LDictionary<PELTELOR.ElreVia.CFCObject.ICFCParameter2, PELTELOR.ElreVia.Core.LanguageModel.ICFCWatchBox> parameterToWatchBox);
    }
}

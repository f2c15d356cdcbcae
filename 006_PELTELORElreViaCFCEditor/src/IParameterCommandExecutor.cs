/*
 * A command executor that also exposes its parameter presenter.
 */
namespace PELTELOR.ElreVia.CFCEditor
{
    public interface IParameterCommandExecutor : ICommandExecutor
    {
        ICFCParameterPresenter Presenter { get; }
    }
}

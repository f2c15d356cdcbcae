/*
 * Two executer variants on a shared base: one acts on source and target type nodes with an owner,
 * the other takes no arguments.
 */
namespace PELTELOR.ElreVia.VisualElem
{
    internal interface IButtonActionExecuter : IButtonActionExecuterBase
    {
        void Execute(ITypeNode typeNodeSource, ITypeNode typeNodeTarget, GenericVisualElem owner);
    }

    internal interface IButtonActionExecuterSimple : IButtonActionExecuterBase
    {
        void Execute();
    }
}

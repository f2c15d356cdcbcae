// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Inputs
{
    public interface IWriteVariableInputActionCreator : IInputActionCreator
    {
        string Variable { get; set; }

        bool UseTextoutputVariable { get; set; }
    }
}

// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITextfieldCreator : IVisualElemCreator
    {
        Rectangle Position { get; set; }

        string TextVariableExpression { get; set; }

        string Text { get; set; }
    }
}

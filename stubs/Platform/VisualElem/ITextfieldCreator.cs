// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITextfieldCreator : PELTELOR.ElreVia.VisualElem.IVisualElemCreator
    {
        System.Drawing.Rectangle Position { get; set; }

        string TextVariableExpression { get; set; }

        string Text { get; set; }
    }
}

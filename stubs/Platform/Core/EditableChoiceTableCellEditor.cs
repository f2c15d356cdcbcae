// Stand-in for the platform's table view: the editor of a cell, a text with proposed choices.
namespace PELTELOR.ElreVia.Core
{
    public class EditableChoiceTableCellEditor
    {
        public EditableChoiceTableCellEditor(string[] astChoices, bool bSorted)
        {
            Choices = astChoices;
        }

        public string[] Choices { get; private set; }
    }
}

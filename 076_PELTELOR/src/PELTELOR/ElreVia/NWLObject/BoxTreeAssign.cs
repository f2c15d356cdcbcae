/*
 * An assignment node: one right-hand tree whose value is stored into every operand of its output
 * list, in list order.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
    [TypeGuid("{A94F2C18-6E07-4D3B-B5A1-3C8E9D0F7264}")]
    public class BoxTreeAssign : BoxTree, IBoxTreeAssign
    {
        [DefaultSerialization("Outputs")]
        Outputs _outputs = new Outputs();

        /// <summary>
        /// May be null, in which case NWLLanguageSnippetProvider marks the object inconsistent and
        /// writes nothing for the assignment.
        /// </summary>
        [DefaultSerialization("RValue")]
        IBoxTree _rValue;

        public IOutputs Outputs
        {
            get { return _outputs; }
        }

        public IBoxTree RValue
        {
            get { return _rValue; }
            set { _rValue = value; }
        }

        /// <summary>An assignment has one input, its right value.</summary>
        public void SetInputTree(int index, IBoxTree tree)
        {
            // Any index but 0 throws, since the right value is the only input slot.
            if (index != 0)
                throw new System.ArgumentOutOfRangeException("index");
            _rValue = tree;
        }

        public override void Visit(IBoxTreeVisitor visitor)
        {
            visitor.VisitAssign(this);
        }
    }
}

/*
 * A leaf of a box tree that wraps one operand. When the tree becomes ST, its expression text is
 * negated first by the operand's flags and then by the node's own flags.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
    [TypeGuid("{8B41D0E2-5C3F-4A96-B7E8-0D2F6A1C9B57}")]
    public class BoxTreeOperand : BoxTree, IBoxTreeOperand
    {
        [DefaultSerialization("Operand")]
        Operand _operand = new Operand();

        public IOperand Operand
        {
            get { return _operand; }
        }

        public override bool IsOperand()
        {
            return true;
        }

        public override void Visit(IBoxTreeVisitor visitor)
        {
            visitor.VisitOperand(this);
        }
    }
}

/*
 * Each DoAction passes the element to one helper that drops null items and stops once the
 * processor reports it is finished, so a processor can end the walk early. The Finished property
 * forwards that same state to the base visitor. Composite elements are handed over parent first,
 * then the operand they own.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Hands every element of a network list to an item processor, the networks, the box
    /// instances and the operands of IL lines included, until the processor is finished.
    /// </summary>
    public class NWLItemVisitor : AbstractNWLItemVisitor
    {
        readonly IItemProcessor _processor;

        public NWLItemVisitor(IItemProcessor processor)
        {
            _processor = processor;
        }

        protected override bool Finished
        {
            get { return _processor.Finished; }
        }

        void Process(INWLItem item)
        {
            // Checked before every call, so once the processor finishes, even the second half of a
            // pair (a statement's operand, a box's instance) is not processed.
            if (item != null && !_processor.Finished)
                _processor.Process(item);
        }

        protected override void DoAction(INetwork inw)
        {
            Process(inw);
        }

        protected override void DoAction(IILStatement iILStatement)
        {
            Process(iILStatement);
            Process(iILStatement.Operand);
        }

        protected override void DoAction(IOperand iop)
        {
            Process(iop);
        }

        protected override void DoAction(IBoxTreeOperand ibto)
        {
            Process(ibto);
        }

        protected override void DoAction(IBoxTreeBox ibtb)
        {
            Process(ibtb);
            Process(ibtb.Instance);
        }

        protected override void DoAction(IBoxTreeAssign ibta)
        {
            Process(ibta);
        }

        protected override void DoAction(IBoxTreeDemux ibtdm)
        {
            Process(ibtdm);
        }

        protected override void DoAction(IBoxTreeMux ibtm)
        {
            Process(ibtm);
        }

        protected override void DoAction(IBoxTreeParallel ibtp)
        {
            Process(ibtp);
        }

        protected override void DoAction(IBoxTreeTerminator ibtt)
        {
            Process(ibtt);
        }

        protected override void DoAction(ISTSnippet snippet)
        {
            // A processor implementing IItemProcessor2 receives snippets through ProcessSnippet,
            // still only until it is finished; any other processor gets them as ordinary items
            // through the null-checking helper.
            IItemProcessor2 processor2 = _processor as IItemProcessor2;
            if (processor2 != null)
            {
                if (!_processor.Finished)
                    processor2.ProcessSnippet(snippet);
            }
            else
            {
                Process(snippet);
            }
        }
    }
}

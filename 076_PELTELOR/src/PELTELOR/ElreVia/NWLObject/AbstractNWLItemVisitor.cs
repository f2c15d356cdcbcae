/*
 * The walk is driven by double dispatch. The public Visit and VisitX methods are the entry points,
 * and box trees call back into them through IBoxTreeVisitor4 when given this visitor. Each of
 * these methods runs the matching DoAction hook before recursing. Finished is checked before each
 * element and between loop steps, so a derived visitor can stop the walk from any hook. The only
 * state is the index of the current network.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Walks a network list: the implementation object, its networks (their IL lines where IL is
    /// active, else their box trees and split points) and every element of the trees. Each element
    /// gets DoAction before the walk goes into it; a box's instance and an IL line's operand are
    /// not walked into (a derived visitor does that in DoAction where it needs them).
    /// </summary>
    public abstract class AbstractNWLItemVisitor : INWLItemVisitor2, IBoxTreeVisitor4
    {
        /// <summary>
        /// Set just before each network is visited, so after a stop it names the network in which
        /// Finished became true.
        /// </summary>
        int _nCurrentNetwork;

        /// <summary>Index of the network being visited (or where the walk stopped).</summary>
        public int CurrentNetwork
        {
            get { return _nCurrentNetwork; }
        }

        /// <summary>True stops the walk.</summary>
        protected virtual bool Finished
        {
            get { return false; }
        }

        /// <summary>
        /// DoAction for the implementation object runs even when Finished is already true; the
        /// check comes only before each network.
        /// </summary>
        public void Visit(INWLImplementationObject impl)
        {
            DoAction(impl);
            // A null network is skipped, but it still uses up an index.
            for (int i = 0; i < impl.NetworkList.Length && !Finished; i++)
            {
                _nCurrentNetwork = i;
                INetwork inw = impl.GetNetwork(i);
                if (inw != null)
                    Visit(inw);
            }
        }

        public void Visit(INetwork inw)
        {
            if (Finished)
                return;
            DoAction(inw);
            INetworkWithIL il = inw as INetworkWithIL;
            // With IL active, only the IL lines are walked and the network's trees are not.
            if (il != null && il.ILActive)
            {
                for (int i = 0; i < il.ILLineCount && !Finished; i++)
                    Visit(il.GetILLine(i));
                return;
            }
            for (int i = 0; i < inw.NetworkItemCount && !Finished; i++)
            {
                // Item i is either a tree or a split point; a tree wins when both exist.
                IBoxTree tree = inw.GetTree(i);
                if (tree != null)
                    tree.Visit(this);
                else if (inw.GetSplitPoint(i) != null)
                    Visit(inw.GetSplitPoint(i));
            }
        }

        public void Visit(IILStatement il)
        {
            if (!Finished && il != null)
                DoAction(il);
        }

        public void Visit(IOperand op)
        {
            if (!Finished && op != null)
                DoAction(op);
        }

        /// <summary>
        /// The operand itself goes through Visit(IOperand), which skips null.
        /// </summary>
        public void VisitOperand(IBoxTreeOperand ibto)
        {
            if (Finished)
                return;
            DoAction(ibto);
            Visit(ibto.Operand);
        }

        public void VisitBox(IBoxTreeBox ibtb)
        {
            if (Finished)
                return;
            DoAction(ibtb);
            IBoxTreeBox7 box7 = ibtb as IBoxTreeBox7;
            // Only IBoxTreeBox7 boxes have an ST snippet; Finished is checked again because
            // DoAction on the box may have set it.
            if (box7 != null && box7.STSnippet != null && !Finished)
                DoAction(box7.STSnippet);
            // Inputs come before outputs; outputs go through Visit(IOperand), which does nothing
            // once Finished is true.
            VisitTrees(ibtb.InputItemList);
            VisitOutputs(ibtb.Outputs);
        }

        public void VisitAssign(IBoxTreeAssign ibta)
        {
            if (Finished)
                return;
            DoAction(ibta);
            // The right-hand tree is walked before the assignment's outputs.
            if (ibta.RValue != null)
                ibta.RValue.Visit(this);
            VisitOutputs(ibta.Outputs);
        }

        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            if (Finished)
                return;
            DoAction(ibtdm);
            if (ibtdm.Input != null)
                ibtdm.Input.Visit(this);
        }

        public void VisitMux(IBoxTreeMux ibtm)
        {
            if (Finished)
                return;
            DoAction(ibtm);
            // A mux's inputs are those of its merger.
            if (ibtm.Merger != null)
                VisitTrees(ibtm.Merger.InputItemList);
        }

        public void Visit(IBoxTreeParallel ibtp)
        {
            if (Finished)
                return;
            DoAction(ibtp);
            if (ibtp.Input != null)
                ibtp.Input.Visit(this);
            // The input tree comes before the parallel branches.
            VisitTrees(ibtp.Trees);
        }

        public void Visit(IBoxTreeTerminator ibtt)
        {
            if (Finished)
                return;
            DoAction(ibtt);
            if (ibtt.Input != null)
                ibtt.Input.Visit(this);
        }

        void VisitTrees(IBoxTree[] trees)
        {
            // A null list is treated as empty, and null trees in a list are skipped.
            if (trees == null)
                return;
            foreach (IBoxTree tree in trees)
            {
                if (tree != null && !Finished)
                    tree.Visit(this);
            }
        }

        void VisitOutputs(IOutputs outputs)
        {
            if (outputs == null)
                return;
            foreach (IOperand op in outputs.List)
                Visit(op);
        }

        /// <summary>
        /// Every hook is empty, so a derived visitor overrides only the ones it needs.
        /// </summary>
        protected virtual void DoAction(INWLImplementationObject impl) { }

        protected virtual void DoAction(INetwork inw) { }

        protected virtual void DoAction(IILStatement iILStatement) { }

        protected virtual void DoAction(IOperand iop) { }

        protected virtual void DoAction(IBoxTreeOperand ibto) { }

        protected virtual void DoAction(IBoxTreeBox ibtb) { }

        protected virtual void DoAction(IBoxTreeAssign ibta) { }

        protected virtual void DoAction(IBoxTreeDemux ibtdm) { }

        protected virtual void DoAction(IBoxTreeMux ibtm) { }

        protected virtual void DoAction(IBoxTreeParallel ibtp) { }

        protected virtual void DoAction(IBoxTreeTerminator ibtt) { }

        protected virtual void DoAction(ISTSnippet snippet) { }
    }
}

/*
 * A network of a graphical network list holds a title, label and comment, a flag that comments it
 * out, and an ordered list of items. Each item is either a box tree or a split point, and a
 * separate list holds the IL lines used once IL is activated. Both item kinds are stored as
 * INWLItem, and the typed getters tell them apart by casting, answering null for the other kind.
 * GetItemById walks both lists with one ItemFinder that descends through the trees until it finds
 * a match.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Compile;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
    [TypeGuid("{4D7A1E96-C2F5-4B08-A3E7-91B5D6C0F28A}")]
    public class Network : AbstractNWLItem, INetwork4, INetworkWithIL
    {
        [DefaultSerialization("Title")]
        string _stTitle = "";

        [DefaultSerialization("Label")]
        string _stLabel = "";

        [DefaultSerialization("Comment")]
        string _stComment = "";

        [DefaultSerialization("OutCommented")]
        bool _bOutCommented;

        /// <summary>
        /// Trees and split points share this one list, so indices count both kinds together.
        /// </summary>
        [DefaultSerialization("Items")]
        List<INWLItem> _items = new List<INWLItem>();

        [DefaultSerialization("ILActive")]
        bool _bILActive;

        [DefaultSerialization("ILLines")]
        List<IILStatement> _ilLines = new List<IILStatement>();

        /// <summary>
        /// Unlike the other fields, it carries no serialization attribute, and its duplication is
        /// set to DuplicationMethod.None.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.None)]
        INWLImplementationObject _implObj;

        public string Title
        {
            get { return _stTitle; }
            set { _stTitle = value; }
        }

        public string Label
        {
            get { return _stLabel; }
            set { _stLabel = value; }
        }

        public string Comment
        {
            get { return _stComment; }
            set { _stComment = value; }
        }

        public bool OutCommented
        {
            get { return _bOutCommented; }
            set { _bOutCommented = value; }
        }

        public INWLImplementationObject ImplObj
        {
            get { return _implObj; }
            set { _implObj = value; }
        }

        public int NetworkItemCount
        {
            get { return _items.Count; }
        }

        public void AppendTree(IBoxTree tree)
        {
            _items.Add(tree);
        }

        public void SetTree(int networkItemIndex, IBoxTree tree)
        {
            // Replaces whatever item sits at that index, tree or split point; an index outside the
            // list throws.
            _items[networkItemIndex] = tree;
        }

        public void InsertTree(int networkItemIndex, IBoxTree tree)
        {
            _items.Insert(networkItemIndex, tree);
        }

        /// <summary>Takes the item (a tree or a split point) out of the network.</summary>
        public void RemoveNetworkItem(int networkItemIndex)
        {
            _items.RemoveAt(networkItemIndex);
        }

        /// <summary>The item's tree, or null where the item is a split point.</summary>
        public IBoxTree GetTree(int j)
        {
            // An index outside the list throws rather than returning null.
            return _items[j] as IBoxTree;
        }

        /// <summary>The item's split point (a named branch), or null where the item is a tree.</summary>
        public IOperand GetSplitPoint(int j)
        {
            return _items[j] as IOperand;
        }

        public void AppendSplitPoint(IOperand splitPoint)
        {
            _items.Add(splitPoint);
        }

        public bool ILActive
        {
            get { return _bILActive; }
        }

        public int ILLineCount
        {
            get { return _ilLines.Count; }
        }

        /// <summary>Shows the network as IL lines from now on.</summary>
        public void ActivateIL(Guid guid)
        {
            // Nothing here sets it back to false, and the IL lines are left as they are.
            _bILActive = true;
        }

        public void AppendILLine(IILStatement il)
        {
            _ilLines.Add(il);
        }

        public IILStatement GetILLine(int no)
        {
            return _ilLines[no];
        }

        public void InsertILLine(int index, IILStatement il)
        {
            _ilLines.Insert(index, il);
        }

        public void RemoveILLine(int i)
        {
            _ilLines.RemoveAt(i);
        }

        public void Accept(INWLItemVisitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>The network itself or the element with that id in its trees, split points or IL lines.</summary>
        public INWLItem GetItemById(long id)
        {
            // The network's own id is checked first, then the items in list order, then the IL
            // lines, each statement before its operand. The first match wins, and null means no
            // element has that id.
            if (Id == id)
                return this;
            // One finder serves every search; once it holds a match its Look does nothing, so
            // checking Item after each item is enough.
            var finder = new ItemFinder(id);
            foreach (INWLItem item in _items)
            {
                finder.Look(item);
                if (finder.Item != null)
                    return finder.Item;
            }
            foreach (IILStatement il in _ilLines)
            {
                finder.Look(il);
                finder.Look(il.Operand);
                if (finder.Item != null)
                    return finder.Item;
            }
            return null;
        }

        /// <summary>The ST code of the IL lines.</summary>
        public void GetImplementationSnippetFromIL(LStringBuilder sb, bool bPositionPragmas, bool bImplicitVars)
        {
            // The conversion itself is done by AdapterILCode; this method only appends its text.
            sb.Append(new AdapterILCode().GetImplementationSnippetFromIL(this, bPositionPragmas, bImplicitVars));
        }

        /// <summary>Goes through a box tree down to its operands.</summary>
        class ItemFinder : IBoxTreeVisitor4
        {
            readonly long _id;

            public INWLItem Item;

            public ItemFinder(long id)
            {
                _id = id;
            }

            public void Look(INWLItem item)
            {
                // Null items are skipped, and a finder that has already matched stops looking.
                if (item == null || Item != null)
                    return;
                if (item.Id == _id)
                {
                    Item = item;
                    return;
                }
                // Only box trees have children; an operand or split point that does not match ends
                // the branch.
                var tree = item as IBoxTree;
                if (tree != null)
                    tree.Visit(this);
            }

            void LookAll(IEnumerable<INWLItem> items)
            {
                // A null collection is treated as empty.
                if (items != null)
                {
                    foreach (INWLItem item in items)
                        Look(item);
                }
            }

            public void VisitOperand(IBoxTreeOperand ibto)
            {
                Look(ibto.Operand);
            }

            public void VisitBox(IBoxTreeBox ibtb)
            {
                Look(ibtb.Instance);
                // A box is searched instance first, then its input subtrees, then its outputs.
                LookAll(ibtb.InputItemList);
                LookAll(ibtb.Outputs.List);
            }

            public void VisitAssign(IBoxTreeAssign ibta)
            {
                Look(ibta.RValue);
                LookAll(ibta.Outputs.List);
            }

            public void VisitDemux(IBoxTreeDemux ibtdm)
            {
                Look(ibtdm.Input);
            }

            public void VisitMux(IBoxTreeMux ibtm)
            {
                // A mux without a merger has nothing to search.
                if (ibtm.Merger != null)
                    LookAll(ibtm.Merger.InputItemList);
            }

            public void Visit(IBoxTreeParallel ibtp)
            {
                // The parallel node's input is searched before its branch trees.
                Look(ibtp.Input);
                LookAll(ibtp.Trees);
            }

            public void Visit(IBoxTreeTerminator ibtt)
            {
                Look(ibtt.Input);
            }
        }
    }
}

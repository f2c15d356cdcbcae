using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>Finds the element with an id.</summary>
    internal class NWLItemFinder : IItemProcessor
    {
        readonly long _nId;

        public NWLItemFinder(long nId)
        {
            _nId = nId;
        }

        public INWLItem Item { get; private set; }

        public void Process(INWLItem inwlItem)
        {
            if (inwlItem.Id == _nId)
                Item = inwlItem;
        }

        public bool Finished
        {
            get { return Item != null; }
        }
    }

    /// <summary>
    /// Collects the ST snippets of a network list and finds the element with an id (an id of -1
    /// collects all snippets; another id stops at its element).
    /// </summary>
    internal class NWLSTSnippetCollector : IItemProcessor2
    {
        readonly long _nId;
        readonly LList<ISTSnippet> _snippets = new LList<ISTSnippet>();

        public NWLSTSnippetCollector(long nId)
        {
            _nId = nId;
        }

        public INWLItem Item { get; private set; }

        public IList<ISTSnippet> STSnippets
        {
            get { return _snippets; }
        }

        public void Process(INWLItem inwlItem)
        {
            if (inwlItem.Id == _nId)
                Item = inwlItem;
        }

        public void ProcessSnippet(ISTSnippet snippet)
        {
            _snippets.Add(snippet);
            Process(snippet);
        }

        public bool Finished
        {
            get { return _nId != -1 && Item != null; }
        }
    }

    /// <summary>Ids are corrupted when one is unset (negative) or two elements share one.</summary>
    internal class NWLItemIdVerifier : IItemProcessor
    {
        readonly HashSet<long> _ids = new HashSet<long>();

        public bool Corrupted { get; private set; }

        public void Process(INWLItem inwlItem)
        {
            if (inwlItem.Id < 0 || !_ids.Add(inwlItem.Id))
                Corrupted = true;
        }

        public bool Finished
        {
            get { return Corrupted; }
        }
    }

    /// <summary>Gives every element a new id from the generator.</summary>
    internal class NWLItemIdSetter : IItemProcessor
    {
        readonly IUniqueIdGenerator _idGenerator;

        public NWLItemIdSetter(IUniqueIdGenerator idGenerator)
        {
            _idGenerator = idGenerator;
        }

        public void Process(INWLItem inwlItem)
        {
            inwlItem.Id = _idGenerator.GetNext(true);
        }

        public bool Finished
        {
            get { return false; }
        }
    }

    /// <summary>Gives the elements of a network that joins a list new ids, so they do not collide with the list's.</summary>
    internal class NWLItemIdAdder : NWLItemIdSetter
    {
        public NWLItemIdAdder(IUniqueIdGenerator idGenerator)
            : base(idGenerator)
        {
        }
    }

    /// <summary>Marks the ids in use in the generator, so that it hands out none of them again.</summary>
    internal class NWLItemIdGeneratorInitalizer : IItemProcessor
    {
        readonly IUniqueIdGenerator _idGenerator;

        public NWLItemIdGeneratorInitalizer(IUniqueIdGenerator idGenerator)
        {
            _idGenerator = idGenerator;
        }

        public void Process(INWLItem inwlItem)
        {
            _idGenerator.Use(inwlItem.Id);
        }

        public bool Finished
        {
            get { return false; }
        }
    }

    /// <summary>
    /// Fits the parameter lists of each box to its pins: a box with more inputs or outputs than
    /// parameter names gets empty names for the rest.
    /// </summary>
    internal class NWLItemBoxRepair : IItemProcessor
    {
        public void Process(INWLItem inwlItem)
        {
            IBoxTreeBox box = inwlItem as IBoxTreeBox;
            if (box == null)
                return;
            while (box.InputParams.Names.Length < box.InputItemList.Length)
                box.InputParams.AppendParam(string.Empty, string.Empty);
            while (box.OutputParams.Names.Length < box.Outputs.List.Length)
                box.OutputParams.AppendParam(string.Empty, string.Empty);
        }

        public bool Finished
        {
            get { return false; }
        }
    }

    /// <summary>The next free branch number: one above the highest that a branch (demux) uses.</summary>
    internal class NWLItemNextBranchFinder : IItemProcessor
    {
        int _nNext = 1;

        public int NextBranchCounter
        {
            get { return _nNext; }
        }

        public void Process(INWLItem inwlItem)
        {
            IBoxTreeDemux demux = inwlItem as IBoxTreeDemux;
            if (demux != null && demux.VarId >= _nNext)
                _nNext = demux.VarId + 1;
        }

        public bool Finished
        {
            get { return false; }
        }
    }

    /// <summary>Tells whether a tree holds a box that is called (not an operator).</summary>
    internal class NWLItemBoxedAnalyzer : IItemProcessor
    {
        public bool HasCallableBox { get; private set; }

        public void Process(INWLItem inwlItem)
        {
            IBoxTreeBox box = inwlItem as IBoxTreeBox;
            if (box != null && !Common.OperatorLikeCall(box))
                HasCallableBox = true;
        }

        public bool Finished
        {
            get { return HasCallableBox; }
        }
    }

    /// <summary>
    /// The texts of a network list for find and replace: network titles, labels and comments, box
    /// types, operand texts and comments, IL operators; each block is addressed by its element's
    /// position.
    /// </summary>
    internal class NWLTextItemCollector : IItemProcessor
    {
        readonly LList<SearchableTextBlock> _result = new LList<SearchableTextBlock>();

        public SearchableTextBlock[] Result
        {
            get { return _result.ToArray(); }
        }

        void Add(string stText, long nId, long nElement)
        {
            if (string.IsNullOrEmpty(stText))
                return;
            SearchableTextBlock block = new SearchableTextBlock();
            block.Text = stText;
            block.PositionIds = new long[] { NWLElementPosition.Combine(nId, nElement) };
            block.PositionOffsets = new int[] { 0 };
            _result.Add(block);
        }

        public void Process(INWLItem inwlItem)
        {
            INetwork network = inwlItem as INetwork;
            if (network != null)
            {
                Add(network.Title, network.Id, NWLElementPosition.Network);
                Add(network.Label, network.Id, 0x200000000000L);
                Add(network.Comment, network.Id, 0x700000000000L);
                return;
            }
            IOperand operand = inwlItem as IOperand;
            if (operand != null)
            {
                if (operand.OperandExpr != "???")
                    Add(operand.OperandExpr, operand.Id, 0);
                Add(operand.Comment, operand.Id, 0x700000000000L);
                return;
            }
            IBoxTreeBox box = inwlItem as IBoxTreeBox;
            if (box != null)
            {
                Add(box.BoxType, box.Id, 0);
                return;
            }
            IILStatement il = inwlItem as IILStatement;
            if (il != null)
                Add(il.Operator, il.Id, 0);
        }

        public bool Finished
        {
            get { return false; }
        }
    }
}

namespace PELTELOR.ElreVia.IECTextEditor
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// One shared instance per token kind; the constructor is private, so instances come only from
    /// the static constructor.
    /// </summary>
    internal class BracketNode
    {
        internal static readonly BracketNode LPAREN;
        internal static readonly BracketNode RPAREN;
        internal static readonly BracketNode LBRACKET;
        internal static readonly BracketNode RBRACKET;
        internal static readonly BracketNode CASE;
        internal static readonly BracketNode CONTINUE;
        internal static readonly BracketNode ELSE;
        internal static readonly BracketNode ELSIF;
        internal static readonly BracketNode END_CASE;
        internal static readonly BracketNode END_FOR;
        internal static readonly BracketNode END_IF;
        internal static readonly BracketNode END_REPEAT;
        internal static readonly BracketNode END_STRUCT;
        internal static readonly BracketNode END_TYPE;
        internal static readonly BracketNode END_UNION;
        internal static readonly BracketNode END_VAR;
        internal static readonly BracketNode END_WHILE;
        internal static readonly BracketNode EXIT;
        internal static readonly BracketNode FOR;
        internal static readonly BracketNode IF;
        internal static readonly BracketNode REPEAT;
        internal static readonly BracketNode STRUCT;
        internal static readonly BracketNode TYPE;
        internal static readonly BracketNode UNION;
        internal static readonly BracketNode VAR;
        internal static readonly BracketNode VAR_ACCESS;
        internal static readonly BracketNode VAR_CONFIG;
        internal static readonly BracketNode VAR_EXTERNAL;
        internal static readonly BracketNode VAR_GLOBAL;
        internal static readonly BracketNode VAR_INPUT;
        internal static readonly BracketNode VAR_IN_OUT;
        internal static readonly BracketNode VAR_OUTPUT;
        internal static readonly BracketNode VAR_TEMP;
        internal static readonly BracketNode VAR_STAT;
        internal static readonly BracketNode VAR_INST;
        internal static readonly BracketNode WHILE;
        internal static readonly BracketNode TRY;
        internal static readonly BracketNode CATCH;
        internal static readonly BracketNode FINALLY;
        internal static readonly BracketNode ENDTRY;
        internal static readonly BracketNode REGION;
        internal static readonly BracketNode END_REGION;
        /// <summary>
        /// Lookup used by Get, keyed by token id plus text. It holds every node passed to AddLink,
        /// which here covers every node declared above.
        /// </summary>
        private static readonly Dictionary<Id, BracketNode> ALL_BRACKET_NODES;

        internal byte TokenId { get; private set; }

        /// <summary>
        /// Upper-case spelling of the token; Get uppercases the caller's text before matching, so a
        /// new node must be given upper-case text.
        /// </summary>
        internal string Text { get; private set; }

        internal bool IsBlock { get; private set; }

        /// <summary>
        /// True only for the four parenthesis and bracket operators.
        /// </summary>
        internal bool IsParenthesis { get; private set; }

        /// <summary>
        /// Nodes that may follow this one, in the order AddLink added them; for IF that is ELSE,
        /// ELSIF, END_IF. Null, not empty, for a node never used as a link start, such as RPAREN or
        /// END_IF.
        /// </summary>
        internal BracketNode[] ForwardNodes { get; private set; }

        /// <summary>
        /// Nodes that may precede this one, in AddLink order; for END_IF that is ELSE, IF, ELSIF.
        /// Null for a node never used as a link end, such as LPAREN, IF or CASE.
        /// </summary>
        internal BracketNode[] BackwardNodes { get; private set; }

        /// <summary>
        /// Runs once before first use. Nodes must exist before they are linked, and all links must
        /// be added before the lists are copied, or later links would be missing from the arrays.
        /// </summary>
        static BracketNode()
        {
            LPAREN = new BracketNode(AbstractTokenMarker.OPERATOR, "(", true, true);
            RPAREN = new BracketNode(AbstractTokenMarker.OPERATOR, ")", true, true);
            LBRACKET = new BracketNode(AbstractTokenMarker.OPERATOR, "[", true, true);
            RBRACKET = new BracketNode(AbstractTokenMarker.OPERATOR, "]", true, true);
            CASE = new BracketNode(AbstractTokenMarker.KEYWORD, "CASE", true, false);
            CONTINUE = new BracketNode(AbstractTokenMarker.KEYWORD, "CONTINUE", false, false);
            ELSE = new BracketNode(AbstractTokenMarker.KEYWORD, "ELSE", true, false);
            ELSIF = new BracketNode(AbstractTokenMarker.KEYWORD, "ELSIF", true, false);
            END_CASE = new BracketNode(AbstractTokenMarker.KEYWORD, "END_CASE", true, false);
            END_FOR = new BracketNode(AbstractTokenMarker.KEYWORD, "END_FOR", true, false);
            END_IF = new BracketNode(AbstractTokenMarker.KEYWORD, "END_IF", true, false);
            END_REPEAT = new BracketNode(AbstractTokenMarker.KEYWORD, "END_REPEAT", true, false);
            END_STRUCT = new BracketNode(AbstractTokenMarker.KEYWORD, "END_STRUCT", true, false);
            END_TYPE = new BracketNode(AbstractTokenMarker.KEYWORD, "END_TYPE", true, false);
            END_UNION = new BracketNode(AbstractTokenMarker.KEYWORD, "END_UNION", true, false);
            END_VAR = new BracketNode(AbstractTokenMarker.KEYWORD, "END_VAR", true, false);
            END_WHILE = new BracketNode(AbstractTokenMarker.KEYWORD, "END_WHILE", true, false);
            EXIT = new BracketNode(AbstractTokenMarker.KEYWORD, "EXIT", false, false);
            FOR = new BracketNode(AbstractTokenMarker.KEYWORD, "FOR", true, false);
            IF = new BracketNode(AbstractTokenMarker.KEYWORD, "IF", true, false);
            REPEAT = new BracketNode(AbstractTokenMarker.KEYWORD, "REPEAT", true, false);
            STRUCT = new BracketNode(AbstractTokenMarker.KEYWORD, "STRUCT", true, false);
            TYPE = new BracketNode(AbstractTokenMarker.KEYWORD, "TYPE", true, false);
            UNION = new BracketNode(AbstractTokenMarker.KEYWORD, "UNION", true, false);
            VAR = new BracketNode(AbstractTokenMarker.KEYWORD, "VAR", true, false);
            VAR_ACCESS = new BracketNode(AbstractTokenMarker.KEYWORD, "VAR_ACCESS", true, false);
            VAR_CONFIG = new BracketNode(AbstractTokenMarker.KEYWORD, "VAR_CONFIG", true, false);
            VAR_EXTERNAL = new BracketNode(AbstractTokenMarker.KEYWORD, "VAR_EXTERNAL", true, false);
            VAR_GLOBAL = new BracketNode(AbstractTokenMarker.KEYWORD, "VAR_GLOBAL", true, false);
            VAR_INPUT = new BracketNode(AbstractTokenMarker.KEYWORD, "VAR_INPUT", true, false);
            VAR_IN_OUT = new BracketNode(AbstractTokenMarker.KEYWORD, "VAR_IN_OUT", true, false);
            VAR_OUTPUT = new BracketNode(AbstractTokenMarker.KEYWORD, "VAR_OUTPUT", true, false);
            VAR_TEMP = new BracketNode(AbstractTokenMarker.KEYWORD, "VAR_TEMP", true, false);
            VAR_STAT = new BracketNode(AbstractTokenMarker.KEYWORD, "VAR_STAT", true, false);
            VAR_INST = new BracketNode(AbstractTokenMarker.KEYWORD, "VAR_INST", true, false);
            WHILE = new BracketNode(AbstractTokenMarker.KEYWORD, "WHILE", true, false);
            // The try-block keywords are spelled with a double underscore prefix, and Get must be
            // given that spelling to find them.
            TRY = new BracketNode(AbstractTokenMarker.KEYWORD, "__TRY", true, false);
            CATCH = new BracketNode(AbstractTokenMarker.KEYWORD, "__CATCH", true, false);
            FINALLY = new BracketNode(AbstractTokenMarker.KEYWORD, "__FINALLY", true, false);
            ENDTRY = new BracketNode(AbstractTokenMarker.KEYWORD, "__ENDTRY", true, false);
            // Region markers use their own token id and include the braces in their text.
            REGION = new BracketNode(AbstractTokenMarker.REGION_PRAGMA, "{REGION}", false, false);
            END_REGION = new BracketNode(AbstractTokenMarker.REGION_PRAGMA, "{ENDREGION}", false, false);

            // Temporary per-node lists; BracketNode keys hash by Text and compare by reference.
            Dictionary<BracketNode, List<BracketNode>> forwardNodes = new Dictionary<BracketNode, List<BracketNode>>();
            Dictionary<BracketNode, List<BracketNode>> backwardNodes = new Dictionary<BracketNode, List<BracketNode>>();
            ALL_BRACKET_NODES = new Dictionary<Id, BracketNode>();

            // Each AddLink appends, so the order of these calls is the order of the resulting
            // ForwardNodes and BackwardNodes arrays.
            AddLink(LPAREN, RPAREN, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(LBRACKET, RBRACKET, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(CASE, END_CASE, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            // ELSE is linked forward to both END_IF and END_CASE, and is reached backward from IF
            // and ELSIF.
            AddLink(ELSE, END_IF, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(ELSE, END_CASE, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(IF, ELSE, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(IF, ELSIF, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(IF, END_IF, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            // ELSIF is linked to itself, so ELSIF appears in both of its own arrays; its
            // ForwardNodes end up as ELSIF, ELSE, END_IF and its BackwardNodes as IF, ELSIF.
            AddLink(ELSIF, ELSIF, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(ELSIF, ELSE, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(ELSIF, END_IF, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(FOR, END_FOR, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            // EXIT and CONTINUE are only ever link ends, so their BackwardNodes list FOR, REPEAT
            // and WHILE and their ForwardNodes stay null.
            AddLink(FOR, EXIT, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(FOR, CONTINUE, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(REPEAT, END_REPEAT, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(REPEAT, EXIT, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(REPEAT, CONTINUE, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(WHILE, END_WHILE, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(WHILE, EXIT, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(WHILE, CONTINUE, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(STRUCT, END_STRUCT, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(UNION, END_UNION, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(TYPE, END_TYPE, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            // Every VAR section keyword shares the single END_VAR closer, whose BackwardNodes
            // lists all eleven in the order of these calls.
            AddLink(VAR, END_VAR, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(VAR_ACCESS, END_VAR, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(VAR_CONFIG, END_VAR, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(VAR_EXTERNAL, END_VAR, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(VAR_GLOBAL, END_VAR, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(VAR_INPUT, END_VAR, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(VAR_IN_OUT, END_VAR, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(VAR_OUTPUT, END_VAR, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(VAR_TEMP, END_VAR, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(VAR_STAT, END_VAR, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(VAR_INST, END_VAR, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            // TRY may be followed by CATCH, ENDTRY or FINALLY, CATCH by ENDTRY or FINALLY, and
            // FINALLY only by ENDTRY.
            AddLink(TRY, CATCH, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(TRY, ENDTRY, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(TRY, FINALLY, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(CATCH, ENDTRY, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(CATCH, FINALLY, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(FINALLY, ENDTRY, forwardNodes, backwardNodes, ALL_BRACKET_NODES);
            AddLink(REGION, END_REGION, forwardNodes, backwardNodes, ALL_BRACKET_NODES);

            // Copies the finished lists into arrays; a node missing from a dictionary keeps a null
            // array.
            foreach (KeyValuePair<BracketNode, List<BracketNode>> pair in forwardNodes)
            {
                pair.Key.ForwardNodes = pair.Value.ToArray();
            }
            foreach (KeyValuePair<BracketNode, List<BracketNode>> pair in backwardNodes)
            {
                pair.Key.BackwardNodes = pair.Value.ToArray();
            }
        }

        private BracketNode(byte tokenId, string text, bool isBlock, bool isParenthesis)
        {
            this.TokenId = tokenId;
            this.Text = text;
            this.IsBlock = isBlock;
            this.IsParenthesis = isParenthesis;
        }

        /// <summary>
        /// Appends endNode to startNode's forward list and startNode to endNode's backward list,
        /// creating each list on first use, then registers both nodes in the lookup. A pair added
        /// twice would appear twice in both lists; a node seen again only overwrites its own lookup
        /// entry.
        /// </summary>
        private static void AddLink(BracketNode startNode, BracketNode endNode, Dictionary<BracketNode, List<BracketNode>> allForwardNodes, Dictionary<BracketNode, List<BracketNode>> allBackwardNodes, Dictionary<Id, BracketNode> allNodes)
        {
            List<BracketNode> list;
            // TryGetValue sets list to null when the key is absent, which the null test below
            // relies on.
            allForwardNodes.TryGetValue(startNode, out list);
            if (list == null)
            {
                list = new List<BracketNode>();
                allForwardNodes[startNode] = list;
            }
            list.Add(endNode);

            allBackwardNodes.TryGetValue(endNode, out list);
            if (list == null)
            {
                list = new List<BracketNode>();
                allBackwardNodes[endNode] = list;
            }
            list.Add(startNode);

            allNodes[new Id(startNode)] = startNode;
            allNodes[new Id(endNode)] = endNode;
        }

        /// <summary>
        /// Reference equality: since each node exists once, two references are equal only when they
        /// are the same node.
        /// </summary>
        public override bool Equals(object obj) => 
            (this == obj);

        /// <summary>
        /// Text is set only in the constructor, so the same instance always gives the same hash,
        /// consistent with reference equality.
        /// </summary>
        public override int GetHashCode() => 
            this.Text.GetHashCode();

        public override string ToString() => 
            this.Text;

        /// <summary>
        /// Finds the shared node for a token, matching the token id exactly and the text without
        /// regard to case. For example, Get(KEYWORD, "end_if") returns END_IF, while the same text
        /// with the operator id, or any text not linked above, returns null. A null text throws in
        /// the Id constructor.
        /// </summary>
        internal static BracketNode Get(byte tokenId, string text)
        {
            BracketNode node;
            ALL_BRACKET_NODES.TryGetValue(new Id(tokenId, text), out node);
            return node;
        }

        /// <summary>
        /// Composite lookup key of token id and text; two ids are equal only when both parts match.
        /// </summary>
        private class Id
        {
            private byte _tokenId;
            private string _text;

            internal Id(byte tokenId, string text)
            {
                this._tokenId = tokenId;
                // Uppercased so lookups ignore case; the invariant culture keeps the result
                // independent of the current culture.
                this._text = text.ToUpperInvariant();
            }

            internal Id(BracketNode node)
            {
                this._tokenId = node.TokenId;
                // Taken as stored, without uppercasing, so a node's text must already be upper
                // case for Get to find it.
                this._text = node.Text;
            }

            public override bool Equals(object obj) => 
                ((obj is Id) && ((this._tokenId == ((Id) obj)._tokenId) && (this._text == ((Id) obj)._text)));

            /// <summary>
            /// Hashes only the text; ids that differ only in token id share a hash and are told
            /// apart by Equals.
            /// </summary>
            public override int GetHashCode() => 
                this._text.GetHashCode();
        }
    }
}

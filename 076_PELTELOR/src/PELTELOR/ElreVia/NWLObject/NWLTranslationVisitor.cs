/*
 * Walks network-list items and collects localizable text into Result. LocalizationContent flags
 * decide which kinds are gathered: comments and titles, identifiers and labels, or string-like
 * constants. Every DoAction override passes its item to CheckItem. The box and IL statement
 * overrides also visit the box instance and the statement operand, so operands nested there are
 * scanned too. Strings are appended in visiting order, and duplicates are kept.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectLocalization;

namespace PELTELOR.ElreVia.NWLObject
{
    class NWLTranslationVisitor : AbstractNWLItemVisitor
    {
        /// <summary>
        /// These content flags are captured once at construction and govern every later CheckItem
        /// call.
        /// </summary>
        LocalizationContent _content;
        LList<string> _result = new LList<string>();

        public NWLTranslationVisitor(LocalizationEventArgs args)
        {
            _content = args.Content;
        }

        protected override void DoAction(IBoxTreeAssign ibta)
        {
            CheckItem(ibta);
        }

        protected override void DoAction(IBoxTreeBox ibtb)
        {
            CheckItem(ibtb);
            // The box instance is visited as an operand, so its expression and comment are scanned
            // as well.
            DoAction(ibtb.Instance);
        }

        protected override void DoAction(IBoxTreeDemux ibtdm)
        {
            CheckItem(ibtdm);
        }

        protected override void DoAction(IBoxTreeMux ibtm)
        {
            CheckItem(ibtm);
        }

        protected override void DoAction(IBoxTreeOperand ibto)
        {
            CheckItem(ibto);
        }

        protected override void DoAction(IBoxTreeParallel ibtp)
        {
            CheckItem(ibtp);
        }

        protected override void DoAction(IBoxTreeTerminator ibtt)
        {
            CheckItem(ibtt);
        }

        protected override void DoAction(IILStatement iILStatement)
        {
            CheckItem(iILStatement);
            // Visiting the operand lets identifiers and constants in the statement's operand
            // expression be collected as well as the operator.
            DoAction(iILStatement.Operand);
        }

        protected override void DoAction(INetwork inw)
        {
            CheckItem(inw);
        }

        protected override void DoAction(IOperand iop)
        {
            CheckItem(iop);
        }

        /// <summary>
        /// The item is tested against four interfaces independently, so an item implementing
        /// several of them contributes text for each one.
        /// </summary>
        void CheckItem(INWLItem item)
        {
            INetwork network = item as INetwork;
            if (network != null)
            {
                if (_content.HasFlag(LocalizationContent.Comments))
                {
                    if (!string.IsNullOrEmpty(network.Comment))
                    {
                        _result.Add(network.Comment);
                    }
                    if (!string.IsNullOrEmpty(network.Title))
                    {
                        _result.Add(network.Title);
                    }
                }
                // The label is gathered under AllIdentifiers, not under Comments.
                if (_content.HasFlag(LocalizationContent.AllIdentifiers) && !string.IsNullOrEmpty(network.Label))
                {
                    _result.Add(network.Label);
                }
            }

            IOperand operand = item as IOperand;
            if (operand != null)
            {
                if (_content.HasFlag(LocalizationContent.Comments) && !string.IsNullOrEmpty(operand.Comment))
                {
                    _result.Add(operand.Comment);
                }
                // The expression is always scanned, and the flags then decide which tokens are
                // kept. For example, with only StringConstants set, an expression containing an
                // identifier and a string constant contributes just the constant's token text.
                if (!string.IsNullOrEmpty(operand.OperandExpr))
                {
                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(operand.OperandExpr, false, false, false, false);
                    TokenType type;
                    IToken token;
                    // Tokens of any other type, such as operators or numbers, are skipped until
                    // the scanner reaches EndOfSource.
                    while (scanner.GetNext(out token) != TokenType.EndOfSource)
                    {
                        type = token.Type;
                        if ((type == TokenType.Identifier))
                        {
                            if (_content.HasFlag(LocalizationContent.AllIdentifiers))
                            {
                                _result.Add(scanner.GetTokenText(token));
                            }
                        }
                        else if (type == TokenType.ConstString || type == TokenType.DateString || type == TokenType.TimeOfDayString)
                        {
                            if (_content.HasFlag(LocalizationContent.StringConstants))
                            {
                                _result.Add(scanner.GetTokenText(token));
                            }
                        }
                    }
                }
            }

            IBoxTreeBox box = item as IBoxTreeBox;
            if (box != null && _content.HasFlag(LocalizationContent.AllIdentifiers))
            {
                // The box type is added only when it is non-empty and Common.OperatorLikeCall2
                // returns false for the box.
                if (!string.IsNullOrEmpty(box.BoxType) && !Common.OperatorLikeCall2(box))
                {
                    _result.Add(box.BoxType);
                }
                // Input and output parameter names are added without any emptiness check.
                foreach (string s in box.InputParams.Names)
                {
                    _result.Add(s);
                }
                foreach (string s in box.OutputParams.Names)
                {
                    _result.Add(s);
                }
            }

            IILStatement statement = item as IILStatement;
            if (statement != null && _content.HasFlag(LocalizationContent.AllIdentifiers) && !string.IsNullOrEmpty(statement.Operator)) 
            {
                _result.Add(statement.Operator);
            }
        }
        #region Properties

        /// <summary>
        /// Returns the live list rather than a copy, so reading it while visiting continues also
        /// shows later additions.
        /// </summary>
        internal IEnumerable<string> Result
        {
            get { return _result; }
        }
        #endregion
    }
}

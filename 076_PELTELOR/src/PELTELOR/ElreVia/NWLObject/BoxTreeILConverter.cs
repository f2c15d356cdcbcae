/*
 * Turns a box tree into IL statement lines by walking it as a visitor and appending ILStatement
 * objects to a network. Visits pass context through fields rather than parameters. _stOperator and
 * _stPrefix tell the next VisitOperand which operator and prefix to write, and _inwilLocal says
 * which buffer receives lines. _bInputOfTheBoxIsNegated and _lIDFunction carry a box input's
 * negation or function id down to a single operand line. Call boxes write their parameter setup
 * straight into the target network, while operator boxes collect their lines in a temporary
 * network and copy them back in order.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using Operand = PELTELOR.ElreVia.NWLObject.Operand;
using Network = PELTELOR.ElreVia.NWLObject.Network;

namespace PELTELOR.ElreVia.NWLObject {
    /// <summary>
    /// Values a visit leaves in the fields change what the next visit emits, so the order of Visit
    /// calls decides the resulting IL.
    /// </summary>
    public class BoxTreeILConverter : IBoxTreeVisitor4, IBoxTreeVisitor3, IBoxTreeVisitor2, IBoxTreeVisitor {
        /// <summary>
        /// Target network given to the constructor; call boxes append their ST, CAL and parameter
        /// lines here directly, whatever buffer is current.
        /// </summary>
        private INetworkWithIL _inwil;
        /// <summary>
        /// Buffer that VisitOperand, Negation and VisitAssign write into; the default branch of
        /// VisitBox swaps in a temporary Network and restores this afterwards.
        /// </summary>
        private INetworkWithIL _inwilLocal;
        /// <summary>
        /// True only until the first box, operand or assign visit; VisitBox and VisitAssign save it
        /// first, so only the root node sees true.
        /// </summary>
        private bool _bTopLevel;
        private bool _bInputOfTheBoxIsNegated = false;//Gibt an, ob ein Input (Operand) eines Bausteines, der in IL konvertiert werden soll (z.B. UND), negiert ist
        /// <summary>
        /// Operator for the next operand line: "LD" to start an expression, a pin name for a call
        /// parameter, or a box type or "AND"/"OR" for later inputs.
        /// </summary>
        private String _stOperator = "LD";
        /// <summary>
        /// "" for a plain line, ":=" for a call parameter, "(" when an input opens a bracket;
        /// VisitOperand adds the N form only when this is empty.
        /// </summary>
        private String _stPrefix = "";
        /// <summary>
        /// -1 means no id; otherwise the id of a function box, written onto the operand line of its
        /// second input and reset after each input.
        /// </summary>
        private long _lIDFunction = -1;

        /// <summary>
        /// Both targets start as the same network, and the first node visited counts as top level.
        /// </summary>
        public BoxTreeILConverter(INetworkWithIL inwil) {
            _inwil = inwil;
            _inwilLocal = inwil;
            _bTopLevel = true;
        }

        /// <summary>
        /// Call-type boxes become ST lines plus a CAL with a parameter list; any other box becomes
        /// a chain of operator lines over its inputs.
        /// </summary>
        public void VisitBox(IBoxTreeBox ibtb) {
            IBoxTree[] ibtInputs = ibtb.InputItemList;
            IOperand[] operOutputs = ibtb.Outputs.List;
            string[] stQPins = ibtb.InputParams.Names;
            string[] stQPinsOut = ibtb.OutputParams.Names;
            // Saved before clearing so that nested visits see false while this box still knows
            // whether it is the root.
            bool bTopLevelTemp = _bTopLevel;
            _bTopLevel = false;

            // A box has an instance only when its instance expression is non-null and non-empty;
            // otherwise the box type names the call target.
            bool bInstance = (ibtb.Instance.OperandExpr != null && ibtb.Instance.OperandExpr != "");
            // Set when the box's own negation has been folded into an N operator on the result
            // line, so no trailing NOT is added at the end.
            bool bArt_NegNeu_1 = false;

            switch (ibtb.CallType) {
                case Operator.functionblockcall:
                case Operator.functioncall:
                case Operator.program:
                    IILStatement il;
                    // The enclosing context's operator and prefix are saved because visiting the
                    // inputs overwrites them; they are reused for the line that loads the call
                    // result.
                    string stOperatorMerk = _stOperator;
                    String stPrefixMerk = _stPrefix;
                    bool[] InputIsSet = new bool[ibtInputs.Length];
                    // First pass: inputs that are sub-expressions or are negated are evaluated
                    // before the CAL and stored into the pin. Example: pin IN negated on instance
                    // fb with operand x gives LD x then STN fb.IN.
                    for (int no = 0; no < ibtInputs.Length; no++) { //Inputs müssen explizit gesetzt werden, da sie im Falle einer Negation der Inputs des Bausteins noch nicht bekannt sind
                        bool InputOfInstanceIsNegated = (ibtb as IBoxTreeBox6).InputFlags[no].Negation2;
                        bool InputOfBoxIsNegated = (ibtInputs[no].IsOperand() && ((IFlags2)ibtInputs[no].Flags).Negation2);
                        bool InputIsNotAnOperand = !ibtInputs[no].IsOperand();
                        if (InputIsNotAnOperand || InputOfInstanceIsNegated || InputOfBoxIsNegated) {
                            InputIsSet[no] = true;
                            _stOperator = "LD";
                            _stPrefix = "";
                            INetworkWithIL inwilLocalTemp = _inwilLocal;
                            // The inner visit must write to the target network so its lines come
                            // before the CAL line.
                            _inwilLocal = _inwil; //Hier muessen wir im globalen Netzwerk einfuegen
                            ibtInputs[no].Visit(this);
                            _inwilLocal = inwilLocalTemp;
                            il = new ILStatement();
                            il.Id = -1;
                            // Only the pin's negation uses STN; an operand's own negation is
                            // already handled by VisitOperand, which turns LD into LDN because the
                            // prefix is empty.
                            if (InputOfInstanceIsNegated) {
                                il.Operator = "STN";
                            } else {
                                il.Operator = "ST";
                            }
                            il.PreFix = "";
                            il.Operand = new Operand();
                            il.PostFix = "";
                            if (bInstance) {
                                il.Operand.OperandExpr = ibtb.Instance.OperandExpr + "." + stQPins[no];
                            } else {
                                il.Operand.OperandExpr = ibtb.BoxType + "." + stQPins[no];
                            }
                            _inwil.AppendILLine(il);
                        } else {
                            InputIsSet[no] = false;
                        }
                    }
                    // The "(" postfix opens the parameter list; later steps append parameters and
                    // rewrite the last postfix to close it.
                    il = new ILStatement();
                    il.Id = -1;
                    il.Operator = "CAL";
                    il.PreFix = "";
                    if (bInstance) {
                        il.Operand = (IOperand)((GenericObject)ibtb.Instance).Clone();
                        if (ibtb.CallType == Operator.functionblockcall)
                            il.Operand.OperandExpr += ibtb.BoxType.Substring(ibtb.BoxType.LastIndexOf('.'));//global.fub.oy.FubA.oy->FubA.oy
                    } else {
                        il.Operand = new Operand();
                        il.Operand.OperandExpr = ibtb.BoxType;
                        il.Operand.Id = ibtb.Id;
                    }
                    il.PostFix = "(";
                    _inwil.AppendILLine(il);
                    // Second pass: inputs not stored above become "pin := value" lines, and the
                    // line each one just appended gets a "," postfix.
                    for (int no = 0; no < ibtInputs.Length; no++) {
                        if(!InputIsSet[no]) {
                            INetworkWithIL inwilLocalTemp = _inwilLocal;
                            _stOperator = stQPins[no];
                            _stPrefix = ":=";
                            _inwilLocal = _inwil; //Hier müssen wir im globalen Netzwerk einfügen
                            ibtInputs[no].Visit(this);
                            _inwilLocal = inwilLocalTemp;
                            il = _inwil.GetILLine(_inwil.ILLineCount - 1);
                            il.PostFix = ",";
                        }
                    }
                    // Ends as the index of the last output with no operand; that pin is read back
                    // as the call's result when the box is nested.
                    long lIDBaustein = -1;
                    for (int no = 0; no < operOutputs.Length; no++) {
                        if (operOutputs[no] == null) {
                            lIDBaustein = no;
                            continue; //Bausteine ohne zugewiesenem Ausgang werde gleich mit CAL x weitergeschrieben, daher keine Zuweisung notwendig
                        }
                        // Only outputs that are neither negated nor set and have a non-blank
                        // expression become "pin => variable," lines.
                        if (!((IFlags2)operOutputs[no].Flags).Negation2 && !((IFlags2)operOutputs[no].Flags).Set2  && operOutputs[no].OperandExpr.Trim().Length != 0) {
                            il = new ILStatement();
                            il.Id = -1;
                            il.Operator = stQPinsOut[no];
                            il.PreFix = "=>";
                            il.PostFix = ",";
                            il.Operand = (IOperand)((GenericObject)operOutputs[no]).Clone();
                            _inwil.AppendILLine(il);
                        }
                    }
                    // Closes the list. Example: CAL fb(, IN:=x,, Q=>y, ends with Q=>y); with no
                    // parameters CAL fb( becomes CAL fb().
                    if (_inwil.ILLineCount > 0) {
                        il = _inwil.GetILLine(_inwil.ILLineCount - 1);
                        if (il.PostFix == ",")
                            il.PostFix = ")";
                        else if (il.PostFix == "(")
                            il.PostFix = "()";
                    }
                    // A nested call is an input of some expression, so its result pin is loaded
                    // with the saved operator and prefix.
                    if (!bTopLevelTemp) {
                        //this is a input  
                        il = new ILStatement();
                        il.Id = -1;
                        il.Operator = stOperatorMerk;
                        il.PreFix = stPrefixMerk;
                        // With no prefix, the box's negation becomes LDN, ANDN, ORN or XORN; any
                        // other operator leaves it for the trailing NOT.
                        if (stPrefixMerk == "" && ((IFlags2)((IBoxTree)ibtb).Flags).Negation2) {
                            if (stOperatorMerk == "LD") {
                                il.Operator = "LDN";
                                bArt_NegNeu_1 = true;
                            } else if (stOperatorMerk == "AND") {
                                il.Operator = "ANDN";
                                bArt_NegNeu_1 = true;
                            } else if (stOperatorMerk == "OR") {
                                il.Operator = "ORN";
                                bArt_NegNeu_1 = true;
                            } else if (stOperatorMerk == "XOR") {
                                il.Operator = "XORN";
                                bArt_NegNeu_1 = true;
                            }
                        }
                        il.Operand = new Operand();
                        il.PostFix = "";
                        // With no unassigned output there is no result pin, so TRUE is loaded
                        // instead.
                        if (lIDBaustein == -1) {
                            il.Operand.OperandExpr = "TRUE";
                        } else if (bInstance) {
                            il.Operand.OperandExpr = ibtb.Instance.OperandExpr + "." + stQPinsOut[lIDBaustein];
                        } else {
                            il.Operand.OperandExpr = ibtb.BoxType + "." + stQPinsOut[lIDBaustein];
                        }
                        // Written to the current buffer, which may be the temporary network of an
                        // enclosing operator box.
                        _inwilLocal.AppendILLine(il);
                    } else {
                        // At top level nothing loads a result; the next expression starts again
                        // with LD.
                        _stOperator = "LD";
                        _stPrefix = "";
                    }
                    break;
                // Lines are gathered in a fresh Network so that the whole box can be appended to
                // the previous buffer as one block.
                default:
                String stOperator = "";
                //BoxTypes whose Intems mean either a use of OR or AND
                INetworkWithIL inwilLTemp = _inwilLocal; //Hier sammeln wir erstmal die Netzelemente
                _inwilLocal = new Network();
                // Only AND and OR boxes set an operator for the third and later inputs; other
                // types leave it empty.
                if (ibtb.BoxType.ToUpperInvariant().Trim() == "AND" || ibtb.BoxType.ToUpperInvariant().Trim() == "OR")
                    stOperator = ibtb.BoxType;
                for (int no = 0; no < ibtInputs.Length; no++) {
                    bool bItemIsNegated = (ibtb as IBoxTreeBox6).InputFlags[no].Negation2;
                    bool bN_1 = false;
                    // Input 0 keeps the operator and prefix set by the caller, so at the start of
                    // an expression it loads with LD.
                    if (no != 0) {//Der erste Operator muss immer LD sein
                        if (no == 1) {//Ab dem 2. Zeichen besteht die Operatoreneigenschaft der 1. Input-Defintion, danach gilt OR bzw. AND
                            if (bInstance) {
                                // With an instance, the operator is the instance expression
                                // followed by the box type from its first '.' onward.
                                _stOperator = ibtb.Instance.OperandExpr + ibtb.BoxType.Substring(ibtb.BoxType.IndexOf('.'));
                            } else {
                                _stOperator = ibtb.BoxType;
                                // A plain function whose second input is an operand gets its id
                                // attached to that operand's line.
                                if (ibtb.CallType == Operator.function && ibtInputs[no].IsOperand()) {
                                    _lIDFunction = ibtb.Id;
                                }
                            }
                        } else {
                            _stOperator = stOperator;
                        }
                        // A non-operand input that is not a call is bracketed: "(" on its first
                        // line and a closing ")" line after it. A call input needs no bracket
                        // because its result comes back as one load line.
                        if (!ibtInputs[no].IsOperand()) {
                            IBoxTreeBox ibtbox = ibtInputs[no] as IBoxTreeBox;
                            if(ibtbox == null || (ibtbox.CallType != Operator.functionblockcall
                                            && ibtbox.CallType != Operator.functioncall
                                            && ibtbox.CallType != Operator.program)) {
                                _stPrefix = "(";
                                bN_1 = true;
                            }
                            else
                                _stPrefix = "";
                        } else {
                            _stPrefix = "";
                        }
                    }
                    // Consumed and cleared by the next VisitOperand, which flips whether that
                    // operand gets an N operator.
                    if (bItemIsNegated && no > 0 && ibtInputs[no].IsOperand())
                        _bInputOfTheBoxIsNegated = true ; 
                    ibtInputs[no].Visit(this);
                    // Cleared so that only the line of the input just visited carries the function
                    // id.
                    _lIDFunction = -1;
                    if (bN_1) {
                        IILStatement pilsCloseBracket = new ILStatement();
                        pilsCloseBracket.Id = -1;
                        pilsCloseBracket.Operator = "";
                        pilsCloseBracket.PreFix = ")";
                        pilsCloseBracket.Operand = new Operand();
                        pilsCloseBracket.Operand.OperandExpr = "";
                        _inwilLocal.AppendILLine(pilsCloseBracket);
                    }
                    // A negated first input cannot use an N operator after the fact, so a NOT line
                    // follows its load.
                    if (bItemIsNegated && no == 0)
                        Negation();
                    // For boxes other than AND/OR, on inputs between the first and the last, puts
                    // a "," postfix on the line at that index when the index is in range.
                    if (no > 0 && no < ibtInputs.Length - 1 && stOperator == "" && _inwil.ILLineCount > 0 && _inwilLocal.ILLineCount > _inwil.ILLineCount - 1) {
                        _inwilLocal.GetILLine(_inwil.ILLineCount - 1).PostFix = ",";
                    }
                }
                // A box with zero or one input ends with a line holding only its box type as
                // operator, e.g. LD a followed by a line with the box type.
                if (ibtInputs.Length == 0) {
                    IILStatement pilsZeile = new ILStatement();
                    pilsZeile.Id = -1;
                    pilsZeile.Operator = ibtb.BoxType;
                    pilsZeile.Operand = new Operand();
                    pilsZeile.Operand.OperandExpr = "";
                    _inwilLocal.AppendILLine(pilsZeile);
                } else if (ibtInputs.Length == 1) {
                    IILStatement pilsZeile = new ILStatement();
                    pilsZeile.Id = -1;
                    pilsZeile.Operator = ibtb.BoxType;
                    pilsZeile.Operand = new Operand();
                    pilsZeile.Operand.OperandExpr = "";
                    _inwilLocal.AppendILLine(pilsZeile);
                }
                // Copies the buffered lines in order to the previous buffer, then makes that
                // buffer current again.
                for (int no = 0; no < _inwilLocal.ILLineCount; no++) {
                    inwilLTemp.AppendILLine(_inwilLocal.GetILLine(no));
                }
                _inwilLocal = inwilLTemp;
                break;
            }

            // A box negation that was not folded into an N operator becomes a trailing NOT line.
            if (((IFlags2)((IBoxTree)ibtb).Flags).Negation2 && !bArt_NegNeu_1) {
                Negation();
            }
        }

        /// <summary>
        /// Emits one line for the operand using the current operator and prefix, tagged with the
        /// pending function id if there is one.
        /// </summary>
        public void VisitOperand(IBoxTreeOperand ibto) {
            IILStatement il = new ILStatement();
            // An operand visited first also ends top-level status.
            _bTopLevel = false;
            il.Id = -1;
            if (_lIDFunction != -1)
                il.Id = _lIDFunction;
            il.Operator = _stOperator;
            il.PreFix = _stPrefix;
            il.PostFix = "";
            // The N form is an exclusive or of the operand's flag and the box-input flag: one
            // negation gives N, none or both give the plain operator. The box-input flag is
            // cleared after the line is built.
            if (_stPrefix == "") {
                bool bArt_Neg = false;
                if (((IFlags2)ibto.Operand.Flags).Negation2 && _bInputOfTheBoxIsNegated) {
                    bArt_Neg = false; //in Wirklichkeit nicht, aber damit kein N im ElreVia erscheint und keine Klammerung automatisch durchgeführt wird,
                    //weil z.B. NOT (True AND NOT (True)) weger der Syntax äußerst nervig ist
                }else if (!((IFlags2)ibto.Operand.Flags).Negation2 && _bInputOfTheBoxIsNegated) {
                    bArt_Neg = true;
                } else if (((IFlags2)ibto.Operand.Flags).Negation2 && !_bInputOfTheBoxIsNegated) {
                    bArt_Neg = true;
                }
                // Only LD, AND, OR and XOR have N forms here; with pin-name or box-type operators
                // the computed negation is not written.
                if (_stOperator == "LD" & bArt_Neg) {
                    il.Operator = "LDN";
                } else if (_stOperator == "AND" & bArt_Neg) {
                    il.Operator = "ANDN";
                } else if (_stOperator == "OR" & bArt_Neg) {
                    il.Operator = "ORN";
                } else if (_stOperator == "XOR" & bArt_Neg) {
                    il.Operator = "XORN";
                }
                _bInputOfTheBoxIsNegated = false;
            }
            il.Operand = (IOperand)((GenericObject)ibto.Operand).Clone();
            _inwilLocal.AppendILLine(il);
            // Inside a bracket the N form is not applied, so a negated operand gets a NOT line
            // right after its load.
            if (_stPrefix == "(" && ((IFlags2)ibto.Operand.Flags).Negation2) {
                Negation();
            }
        }

        /// <summary>
        /// Evaluates the right-hand side, applies the assign's negation, then stores the result
        /// into every output.
        /// </summary>
        public void VisitAssign(IBoxTreeAssign ibta) {
            bool bTopLevel = _bTopLevel;
            _bTopLevel = false;
            ibta.RValue.Visit(this);
            // Under NewSemantics the negation always comes before the stores; otherwise it comes
            // first only at top level and after the stores when nested.
            if (Common.NewSemantics) {
                if (((IFlags2)((IBoxTree)ibta).Flags).Negation2) {
                    Negation();
                }
            } else {
                if ((bTopLevel && ((IFlags2)((IBoxTree)ibta).Flags).Negation2)) {
                    Negation();
                }
            }
            // ST by default; a jump gives JMPC or JMPCN, a return gives RETC or RETCN with an
            // empty operand, then set gives S, reset R and negation STN. The first matching case
            // in that order wins.
            foreach (IOperand pilsOperand in ibta.Outputs.List) {
                IFlags2 pilsFlags = (IFlags2)pilsOperand.Flags;
                IILStatement pilsIL = new ILStatement();
                pilsIL.Id = -1;
                pilsIL.Operator = "ST";
                pilsIL.PreFix = "";
                pilsIL.PostFix = "";
                pilsIL.Operand = (IOperand)((GenericObject)pilsOperand).Clone();
                if (pilsOperand.Flags.Jump) {
                    if(!pilsFlags.Negation2) {
                        pilsIL.Operator = "JMPC";
                    } else {
                        pilsIL.Operator = "JMPCN";
                    }
                } else if (pilsFlags.Return) {
                    if(!pilsFlags.Negation2) {
                        pilsIL.Operator = "RETC";
                    } else {
                        pilsIL.Operator = "RETCN";
                    }
                    pilsIL.Operand.OperandExpr = "";
                } else if (pilsFlags.Set2) {
                    pilsIL.Operator = "S";
                } else if (pilsFlags.Reset) {
                    pilsIL.Operator = "R";
                } else if (pilsFlags.Negation2) {
                    pilsIL.Operator = "STN";
                }
                _inwilLocal.AppendILLine(pilsIL);
            }
            // Resets so that the next sibling expression starts with a plain LD.
            _stOperator = "LD";
            _stPrefix = "";
            if(!Common.NewSemantics) {
                if (!bTopLevel && ((IFlags2)((IBoxTree)ibta).Flags).Negation2) {
                    Negation();
                }
            }
        }

        /// <summary>
        /// Appends a NOT line without an operand to the current buffer, marked with the "__neg"
        /// comment.
        /// </summary>
        public void Negation() {
            IILStatement il = new ILStatement();
            il.Id = -1;
            il.Operator = "NOT";
            il.PreFix = "";
            il.PostFix = "";
            il.Operand = new Operand();
            il.Operand.OperandExpr = "";
            il.Operand.Comment = "__neg";
            _inwilLocal.AppendILLine(il);
        }

        /// <summary>
        /// Any demux in the tree aborts the whole conversion.
        /// </summary>
        public void VisitDemux(IBoxTreeDemux ibtdm) {
            throw new Exception("Conversion is not implemented");
        }

        /// <summary>
        /// A mux emits no lines.
        /// </summary>
        public void VisitMux(IBoxTreeMux ibtm) {
            return;
        }

        /// <summary>
        /// A terminator with no input loads TRUE; one with an input emits nothing here.
        /// </summary>
        public void Visit(IBoxTreeTerminator ibtt) {
            if (ibtt.Input == null) {
                IILStatement il = new ILStatement();
                il.Id = -1;
                il.Operator = "LD";
                il.PreFix = "";
                il.PostFix = "";
                il.Operand = new Operand();
                il.Operand.OperandExpr = "TRUE";
                il.Operand.Comment = "";
                _inwilLocal.AppendILLine(il);
            }
        }

        /// <summary>
        /// A parallel node emits no lines and does not visit its children.
        /// </summary>
        public void Visit(IBoxTreeParallel ibtp) {
        }
    }
}

/*
 * Reorders the arguments at call sites of a POU to match a refactoring's new variable order. For
 * graphical boxes it rebuilds the input and output parameter lists and moves the connected input
 * items and output operands to their new positions; for IL it reorders the parameter lines after
 * the call's head statement. ST snippets are passed to ProcessSnippet with the owning object's
 * guid. Inputs and in-outs are sorted as inputs, outputs as outputs, and variables absent from a
 * call are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;


namespace PELTELOR.ElreVia.NWLObject
{
   class NWLRefactorReorderVariables : AbstractNWLRefactorer
    {
        /// <summary>
        /// Passed on to ProcessSnippet for ST snippets.
        /// </summary>
        private Guid _owningObjectGuid = Guid.Empty;

        private readonly VarFlag VARFLAG_INPUTS = VarFlag.Input | VarFlag.Inout;
        private readonly VarFlag VARFLAG_OUTPUTS = VarFlag.Output;

        /// <summary>
        /// Ids of IL head operands whose call has already been reordered, so that later parameter
        /// lines of the same call do nothing.
        /// </summary>
        private LList<long> _alreadyConsumedCrossRefs = new LList<long>();

        internal NWLRefactorReorderVariables(IDictionary<long, ICrossRefCollection> dict, Guid owningObjectGuid)
            :base(dict, null)
        {
            _owningObjectGuid = owningObjectGuid;
        }

        protected override void Process(IBoxTreeBox ibtb)
        {
            // The base class supplies the cross references that belong to this box, if any.
            ICrossRefCollection crossRefs = GetCrossReferencesByBox(ibtb);

            if(crossRefs != null)
            {   
                foreach (ICrossReferenceNode node in crossRefs)
                {
                    IRefactoringReorderVariablesOperation renameOp = crossRefs[node] as IRefactoringReorderVariablesOperation;

                    IParamList paramListOriginal = ibtb.InputParams;
                    IParamList paramListOriginalOutputs = ibtb.OutputParams;

                    LList<Tuple<int, int>> indexList = new LList<Tuple<int, int>>();
                    LList<Tuple<int, int>> indexListOutputs = new LList<Tuple<int, int>>();
                    int nIndex = 0, nIndexOutput = 0;

                    IParamList newParamsList = new ParamList();
                    IParamList newParamsListOutputs = new ParamList();
                    
                    // Example: original inputs [A, B] and new order [B, A] give new list [B, A]
                    // and index pairs (1,0) and (0,1). nIndex advances even for a variable that
                    // the box lacks.
                    for (int i=0; i < renameOp.NewOrder.Count; i++)
                    {
                        IVariable currentVariable = renameOp.NewOrder[i];
                        if (currentVariable.HasFlag(VARFLAG_INPUTS))
                        {
                            CalculateIndices(currentVariable.OrgName, paramListOriginal, newParamsList, indexList, nIndex++);
                        }
                        else if (currentVariable.HasFlag(VARFLAG_OUTPUTS))
                        {
                            CalculateIndices(currentVariable.OrgName, paramListOriginalOutputs, newParamsListOutputs, indexListOutputs, nIndexOutput++);

                        }
                    }

                    // Only the first N positions are overwritten; original parameters not named in
                    // the new order keep their place after them.
                    for (int i = 0; i < newParamsList.Names.Count(); i++)
                    {
                        paramListOriginal.RemoveParam(i);
                        paramListOriginal.InsertParam(i, newParamsList.Names[i], newParamsList.Types[i]);
                    }

                    for (int i = 0; i < newParamsListOutputs.Names.Count(); i++)
                    {
                        paramListOriginalOutputs.RemoveParam(i);
                        paramListOriginalOutputs.InsertParam(i, newParamsListOutputs.Names[i], newParamsListOutputs.Types[i]);
                    }


                    // now update rvalues
                    LList<IBoxTree> newInputs = new LList<IBoxTree>(indexList.Count);
                    // All items are read by original index before any removal, so each lookup
                    // still sees the old positions.
                    indexList.ForEach(p => newInputs.Add(ibtb.InputItemList[p.Item1]));

                    for (int i=0; i < newInputs.Count; i++)
                    {
                        ibtb.RemoveInputItem(i);
                        ibtb.InsertInputItem(i, newInputs[i]);
                    }

                    LList<IOperand> newOutputs = new LList<IOperand>(indexListOutputs.Count);
                    // Outputs are collected the same way before being moved.
                    indexListOutputs.ForEach(p => newOutputs.Add(ibtb.Outputs.List[p.Item1]));

                    for (int i=0; i < newOutputs.Count; i++)
                    {
                        ibtb.Outputs.RemoveOutputItem(i);
                        ibtb.Outputs.InsertOutputItem(i, newOutputs[i]);
                    }

                    _bModified = true;
                }
            }
            
        }

        /// <summary>
        /// Appends the named parameter with its original type to the new list and records old index
        /// to new index; an absent name is ignored, and matching here is case-insensitive.
        /// </summary>
        private void CalculateIndices(string stCurrentVariable, IParamList paramListOriginal, IParamList newParamsList, LList<Tuple<int, int>> indexList, int nIndex)
        {
            int nIndexOriginalName = Array.FindIndex(paramListOriginal.Names, p => string.Equals(p, stCurrentVariable, StringComparison.InvariantCultureIgnoreCase));

            if (nIndexOriginalName >= 0)
            {
                string stOriginalType = paramListOriginal.Types[nIndexOriginalName];

                // Item1 is the position in the original list, Item2 the position in the new order.
                indexList.Add(new Tuple<int, int>(nIndexOriginalName, nIndex));

                newParamsList.AppendParam(stCurrentVariable, stOriginalType);
            }
        }

        protected override void Process(ISTSnippet snippet)
        {
            ProcessSnippet(snippet, _owningObjectGuid);
        }

        protected override void Process(IILStatement iILStatement)
        {
            // Every parameter line of a call reaches this method; the first one reorders the whole
            // call and the rest return here.
            if (this._ilHeadStatement != null && _alreadyConsumedCrossRefs.Contains(_ilHeadStatement.Operand.Id))
            {
                return;
            }

            ICrossRefCollection crossRefs = null;

            if (this._ilHeadStatement != null && Common.IsValidIECIdentifier(iILStatement.Operator)
                && _dict.TryGetValue(_ilHeadStatement.Operand.Id, out crossRefs)) // is call
            {
                HandleIlStatement(crossRefs);

                _alreadyConsumedCrossRefs.Add(_ilHeadStatement.Operand.Id);
            }
        }

        private void HandleIlStatement(ICrossRefCollection crossRefs)
        {
            INetworkWithIL networkWithIL = _currentNetwork as INetworkWithIL;

            // IL parameter lines carry ":=" in PreFix for inputs and "=>" for outputs.
            const string stInputPrefix = ":=";
            const string stOutputPrefix = "=>";

            if (networkWithIL != null 
                && networkWithIL.ILActive
                && _ilHeadStatement != null && crossRefs != null)
            {
                foreach (ICrossReferenceNode node in crossRefs)
                {
                    IRefactoringReorderVariablesOperation renameOp = crossRefs[node] as IRefactoringReorderVariablesOperation;

                    IList<IILStatement> ilCallStatements = GetILCallStatements(networkWithIL);

                    LList<Tuple<int, int>> indexList = new LList<Tuple<int, int>>(); // index in original array->new index

                    int nNewIndex = 0;

                    // Example: call lines [A:=, B:=, Q=>] and new order [Q, C, B, A] with C absent
                    // give (2,0), (1,1), (0,2); the decrement for C keeps the new indexes
                    // contiguous.
                    for (int i = 0; i < renameOp.NewOrder.Count; i++)
                    {
                        IVariable currentVariable = renameOp.NewOrder[i];
                        if (currentVariable.HasFlag(VARFLAG_INPUTS))
                        {
                            IILStatement foundStatement = ilCallStatements.FirstOrDefault(p => p.PreFix == stInputPrefix && p.Operator.Equals(currentVariable.OrgName, StringComparison.InvariantCultureIgnoreCase));

                            int nOriginalIndex = foundStatement != null ? ilCallStatements.IndexOf(foundStatement) : -1;
                            if (nOriginalIndex >= 0)
                            {
                                indexList.Add(new Tuple<int, int>(nOriginalIndex, nNewIndex));
                            }
                            else
                            {
                                nNewIndex--; // to keep correct index
                            }
                        }
                        else if (currentVariable.HasFlag(VARFLAG_OUTPUTS))
                        {
                            IILStatement foundStatement = ilCallStatements.FirstOrDefault(p => p.PreFix == stOutputPrefix && p.Operator.Equals(currentVariable.OrgName, StringComparison.InvariantCultureIgnoreCase));

                            int nOriginalIndex = foundStatement != null ? ilCallStatements.IndexOf(foundStatement) : -1;
                            if (nOriginalIndex >= 0)
                            {
                                indexList.Add(new Tuple<int, int>(nOriginalIndex, nNewIndex));
                            }
                            else
                            {
                                nNewIndex--; // to keep correct index
                            }
                        }


                        nNewIndex++;
                    }

                    // Removes indexList.Count lines after the head, from the highest index down so
                    // each removal leaves the lower indexes unchanged: a head at 3 with three
                    // entries removes 6, 5 and 4.
                    for (int i = indexList.Count + _nIlHeadStatementIndex; i > _nIlHeadStatementIndex; i--)
                    {
                        networkWithIL.RemoveILLine(i);
                    }

                    for (int i=0; i < indexList.Count; i++)
                    {
                        Tuple<int, int> val = indexList[i];
                        // The statement objects were collected before the removal, so they can be
                        // reinserted.
                        IILStatement iILStatement = ilCallStatements[val.Item1];

                        // Every line but the last ends with a comma and the last closes the call
                        // with a parenthesis.
                        if (i < indexList.Count-1)
                        {
                            iILStatement.PostFix = ",";
                        }
                        else if (i == indexList.Count-1)
                        {
                            iILStatement.PostFix = ")";
                        }
                        // indexList holds new indexes in ascending order, so each insert lands
                        // directly after the previous one.
                        networkWithIL.InsertILLine(_nIlHeadStatementIndex+1+val.Item2, iILStatement);
                    }

                    _bModified = true;

                }
            }
        }

        /// <summary>
        /// Collects the lines after the head statement until the first line whose operator is not a
        /// valid identifier, or the end of the network.
        /// </summary>
        private IList<IILStatement> GetILCallStatements(INetworkWithIL network)
        {
            LList<IILStatement> list = new LList<IILStatement>();

            for (int i= _nIlHeadStatementIndex+1; i < network.ILLineCount; i++)
            {
                IILStatement st = network.GetILLine(i);
                if (!Common.IsValidIECIdentifier(st.Operator))
                {
                    break;
                }

                list.Add(st);
            }
        
            return list;

        }

    }
}

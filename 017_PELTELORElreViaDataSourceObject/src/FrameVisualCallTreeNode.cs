/*
 * Turns the replacement lists of referenced visualizations into frame string tables, then into
 * generated variables and statements that fill the frame data and replacement info arrays. Update
 * builds one table per replacement entry and then recurses into children. CountFrameData then
 * hands out indices through counters shared by the whole tree. FillDeclarations and
 * FillImplementation, or their obsolete textual counterparts, emit code that uses those indices,
 * so they must run after CountFrameData, because every index is 0 until it has run. Each override
 * ends by calling the base method, which forwards the call to children, or to the parent for
 * UpdateReplacementPath.
 */
namespace PELTELOR.ElreVia.DataSourceObject
{
    #region using

    using System;
    using System.Collections;
	using System.Collections.Generic;
    using System.Text;
    using PELTELOR.ElreVia.Core.LanguageModel;

    #endregion using

    #region class FrameVisualCallTreeNode

    public class FrameVisualCallTreeNode : BasicVisualCallTreeNode
	{
		/// <summary>
		/// Replacement list handed in at construction; it may be null, in which case Update builds
		/// no tables.
		/// </summary>
		private List<PELTELOR.ElreVia.VisualElem.IVisualizationNode> _replacements;
        /// <summary>
        /// Shared by all instances; IsLiteralValue reinitializes it with each value before reading
        /// its first token.
        /// </summary>
        private static IScanner s_Scanner;
        /// <summary>
        /// Used as a set of token types that count as literal values; every stored value is null
        /// and only the keys are checked.
        /// </summary>
        private static Hashtable s_htLiteralTokens;
		static FrameVisualCallTreeNode()
        {
            s_Scanner =
                ((PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager) APEnvironment.LanguageModelMgr).CreateScanner(
                    string.Empty, false, false, false, false);

            s_htLiteralTokens = new Hashtable();
            s_htLiteralTokens.Add(TokenType.Bool, null);
            s_htLiteralTokens.Add(TokenType.UnsignedInteger, null);
            s_htLiteralTokens.Add(TokenType.UnsignedReal, null);
            s_htLiteralTokens.Add(TokenType.Time, null);
            s_htLiteralTokens.Add(TokenType.TimeOfDay, null);
            s_htLiteralTokens.Add(TokenType.DateAndTime, null);
            s_htLiteralTokens.Add(TokenType.Date, null);
            s_htLiteralTokens.Add(TokenType.LtInstanceTime, null);
            s_htLiteralTokens.Add(TokenType.LtInstanceTimeOfDay, null);
            s_htLiteralTokens.Add(TokenType.LtInstanceDateAndTime, null);
        }
        /// <summary>
        /// One FrameStringTable per replacement entry, appended by Update in list order, including
        /// tables with no items, which later steps skip.
        /// </summary>
        private ArrayList _frameTable = new ArrayList();
		public FrameVisualCallTreeNode(string stName,List<PELTELOR.ElreVia.VisualElem.IVisualizationNode> replacements) : base (stName)
		{
			_replacements = replacements;
		}

		public List<PELTELOR.ElreVia.VisualElem.IVisualizationNode> Replacements
		{
			get { return _replacements; }
		}

		/// <summary>
		/// Asks each selection in array order and returns the first non-null match; returns null
		/// when none match or the array is empty.
		/// </summary>
		private IDataSourceItem FindSelectionItem(string stPath, IDataSourceSelection[] dataSourceSelections)
		{
			IDataSourceItem ret = null;
			for (int nKopf = 0; nKopf<dataSourceSelections.Length;nKopf++)
			{
				ret = dataSourceSelections[nKopf].FindItemByPath(stPath);
				if (ret != null)
					break;
			}
			return ret;
		}

		public override void Update(IDataSourceSelection[] dataSourceSelections)
		{
			if (_replacements != null)
			{
				CaseInsensitiveHashtable nameMap = new CaseInsensitiveHashtable();
				// Dotted path from the tree root to this node, e.g. "App.Main.Frame"; each table
				// is named with this path plus the visu name.
				string stPathOfFrameVisualNode = CreatePath();

				for (int i = 0; i < _replacements.Count; i++)
				{
					PELTELOR.ElreVia.VisualElem.IVisualizationNode refNode = _replacements[i];                    
					string name = refNode.ReferencedVisualization;
				    
					// cut off namespace of visu 
					if(name.Contains(".")) 
					{
						// For example "Lib.Sub.MyVisu" becomes "MyVisu"; only the part after the
						// last dot is kept.
						name = name.Substring(name.LastIndexOf('.') + 1);
					}

					// ensure unique name for the visu within this scope
				    var baseName = name;
					int count = 1;
					// nameMap ignores case, so a second "MyVisu" or "myvisu" becomes "MyVisu_1"
					// and a third becomes "MyVisu_2"; baseName keeps the unsuffixed name.
					while (nameMap.Contains(name))
					{
						name = String.Format("{0}_{1}", baseName, count++);							
					}
				    nameMap.Add(name, null);

				    FrameStringTable ft = new FrameStringTable(stPathOfFrameVisualNode + "." + name);
					// Asked once per replacement entry; when true, entries whose value starts with
					// a literal token are dropped below.
					bool V3_2_0_4_Active = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 4);

				    foreach (Object o in refNode)
					{
						// Instead of IScalarNode, IBasicTypeNode is used, which also
						// allows evaluating the Visible attribute.
						PELTELOR.ElreVia.VisualElem.IBasicTypeNode baseNode = o as PELTELOR.ElreVia.VisualElem.IBasicTypeNode;
						if (baseNode != null)
						{
							bool bIsVisible = true;
							if (baseNode.Attributes.HasAttribute("Visible"))
							{
								// Only a Visible value equal to "False", ignoring case, hides the
								// entry; any other value, or no attribute at all, keeps it.
								bIsVisible = !(baseNode.Attributes.GetAttributeValue("Visible").Equals("False", StringComparison.OrdinalIgnoreCase));
							}							
							if(bIsVisible==true && (baseNode.Value != null))
							{
                                var value = baseNode.Value.ToString();
								//Condition added to address CR493923, skip replacement entries with literal values
								//and so not to have stlReplacementInfo as operand of an assignment operator
                                if (!V3_2_0_4_Active || !IsLiteralValue(value))
								{
									string refNodeName = baseNode.Name;
									string replacementPath = value;
									// ft joins _frameTable only after this loop, so this node's
									// own lookup sees only tables from earlier entries. The base
									// call then passes the path up through the parents, so
									// enclosing frames can rewrite it. baseName is the visu name
									// without namespace or suffix.
									UpdateReplacementPath(ref baseName, ref refNodeName, ref replacementPath);
									ft.AddTableItem(new FrameStringTableItem(refNodeName, replacementPath));
								}
							}

						}
					}	
					// Added even if no item survived; CountFrameData and code generation skip
					// empty tables.
					_frameTable.Add(ft);
				}
			}
			base.Update (dataSourceSelections);
		}

        /// <summary>
        /// Only the first token is examined, so a value whose first token is, for example, an
        /// unsigned integer counts as a literal even if more tokens follow.
        /// </summary>
        private bool IsLiteralValue(string st)
        {            
            s_Scanner.Initialize(st);
            IToken token;            
            TokenType tokenType = s_Scanner.GetNext(out token);
            return s_htLiteralTokens.Contains(tokenType);
        }

        public override void UpdateReplacementPath(ref string stVisu, ref string stName, ref string stReplacement)
		{
			foreach(FrameStringTable ft in _frameTable)
			{
				// Table names must match stVisu exactly and case-sensitively.
				if (string.Compare(ft.Name, stVisu) == 0)
				{
					foreach(FrameStringTableItem fti in ft.TableItems)
					{
						// When an item name is a prefix of the path, Replace swaps every
						// occurrence of it, not only the leading one; e.g. item "a" to "b" turns
						// "abca" into "bbcb". Items run in list order, so later items see earlier
						// results.
						if (stReplacement.StartsWith(fti.Name))
						{
							stReplacement = stReplacement.Replace(fti.Name, fti.Replacement);
						}
					}
				}
			}
			// Forwards the possibly rewritten values to the parent, so the rewriting chains up to
			// the root.
			base.UpdateReplacementPath (ref stVisu, ref stName, ref stReplacement);
		}

		public override void CountFrameData (ref int nFrameData, ref int nReplacementInfo)
		{
			foreach(FrameStringTable ft in _frameTable)
			{
				if (ft.TableItems.Count > 0)
				{					
					// Both counters are shared across the whole tree and advance before children
					// are visited. Starting at 0 and 0 with tables of 2 and 3 items, the table
					// indices become 0 and 1, the item indices 0 to 1 and 2 to 4, and the counters
					// end at 2 and 5. Empty tables keep Index 0.
					ft.Index = nFrameData++;
					foreach(FrameStringTableItem fti in ft.TableItems)
					{
						fti.Index = nReplacementInfo++;
					}
				}
			}			
			base.CountFrameData (ref nFrameData, ref nReplacementInfo);
		}

		[Obsolete("Textual language model is no longer up to date. Use FillDeclarations instead")]
		public override void CreateDeclCode (StringBuilder sbTemp)
		{			
			foreach(FrameStringTable ft in _frameTable)
			{
				if (ft.TableItems.Count > 0)
				{
					// The array bound is Count - 1, so a table with 3 items gets ARRAY[0..2]; the
					// STRING length of each literal is its exact character count.
					sbTemp.AppendFormat("__stlReplacementInfoName{0} : ARRAY[0..{1}] OF POINTER TO STRING(255);\r\n", ft.Index, ft.TableItems.Count-1);
					sbTemp.AppendFormat("__stlReplacementInfoReplacement{0} : ARRAY[0..{1}] OF POINTER TO STRING(255);\r\n", ft.Index, ft.TableItems.Count-1);
					sbTemp.AppendFormat("__stFrameDataName{0} : STRING({1}) := '{2}';\r\n", ft.Index, ft.Name.Length, ft.Name);
			        foreach(FrameStringTableItem fti in ft.TableItems)
					{
						sbTemp.AppendFormat("__stReplacementInfoName{0} : STRING({1}) := '{2}';\r\n", fti.Index, fti.Name.Length, fti.Name);
						sbTemp.AppendFormat("__stReplacementInfoReplacement{0} : STRING({1}) := '{2}';\r\n", fti.Index, fti.Replacement.Length, fti.Replacement);
					}
				}
			}	
			base.CreateDeclCode (sbTemp);
		}

		[Obsolete("Textual language model is no longer up to date. Use FillImplementation instead")]
		public override void CreateBodyCode (StringBuilder sbTemp)
		{			
			foreach(FrameStringTable ft in _frameTable)
			{
				if (ft.TableItems.Count > 0)
				{										
					int i = 0;
					foreach(FrameStringTableItem fti in ft.TableItems)
					{
						// i is the slot within this table, while fti.Index is the item's tree-wide
						// number, so slot 0 of table 1 can point at item variable 2.
						sbTemp.AppendFormat("__stlReplacementInfoName{0}[{1}] := ADR(__stReplacementInfoName{2});\r\n", ft.Index, i, fti.Index);
						sbTemp.AppendFormat("__stlReplacementInfoReplacement{0}[{1}] := ADR(__stReplacementInfoReplacement{2});\r\n", ft.Index, i, fti.Index);
						i++;
					}
										
					// The __arrReplacementInfo and __arrFrameData slots are addressed by ft.Index,
					// so those arrays need bounds that cover every index handed out by
					// CountFrameData.
					sbTemp.AppendFormat("__arrReplacementInfo[{0}].arrName := ADR(__stlReplacementInfoName{0});\r\n", ft.Index);
					sbTemp.AppendFormat("__arrReplacementInfo[{0}].arrReplacement := ADR(__stlReplacementInfoReplacement{0});\r\n", ft.Index);
					sbTemp.AppendFormat("__arrReplacementInfo[{0}].nCount := {1};\r\n", ft.Index, ft.TableItems.Count);
					sbTemp.AppendFormat("__arrFrameData[{0}].pstPath := ADR(__stFrameDataName{0});\r\n", ft.Index);
					sbTemp.AppendFormat("__arrFrameData[{0}].pReplacementInfo := ADR(__arrReplacementInfo[{0}]);\r\n", ft.Index);
				}
			}
			base.CreateBodyCode (sbTemp);
		}

        public override void FillDeclarations(List<PELTELOR.ElreVia.DataSourceObject.CodeGeneration.Variable> variables, PELTELOR.ElreVia.DataSourceObject.CodeGeneration.LanguageModelHelper lmHelp)
        {
            System.Diagnostics.Debug.Assert(variables != null, "variables != null");
            System.Diagnostics.Debug.Assert(lmHelp != null, "lmHelp != null");

            foreach (FrameStringTable ft in _frameTable)
            {
                if (ft.TableItems.Count > 0)
                {
                    // __stlReplacementInfoName{0}
                    var nameArray1 = string.Format("__stlReplacementInfoName{0}", ft.Index);
                    // ARRAY[0..{0}] OF POINTER TO STRING(255)
                    var dataType1 = string.Format("ARRAY[0..{0}] OF POINTER TO STRING(255)", ft.TableItems.Count - 1);
                    // Declared Local like every variable added here; the pointer arrays get no
                    // initial value and are filled by the statements from FillImplementation.
                    variables.Add(new CodeGeneration.Variable(nameArray1, dataType1, PELTELOR.ElreVia.Core.LanguageModel.VarFlag.Local));

                    // __stlReplacementInfoReplacement{0}
                    var nameArray2 = string.Format("__stlReplacementInfoReplacement{0}", ft.Index);
                    // ARRAY[0..{0}] OF POINTER TO STRING(255)
                    var dataType2 = string.Format("ARRAY[0..{0}] OF POINTER TO STRING(255)", ft.TableItems.Count - 1);
                    variables.Add(new CodeGeneration.Variable(nameArray2, dataType2, PELTELOR.ElreVia.Core.LanguageModel.VarFlag.Local));

                    // __stFrameDataName{0}
                    var nameName = string.Format("__stFrameDataName{0}", ft.Index);
                    // STRING({0})
                    var dataTypeName = string.Format("STRING({0})", ft.Name.Length);
                    // Initialized with the table name as a string literal and declared with
                    // exactly its length.
                    variables.Add(new CodeGeneration.Variable(nameName, dataTypeName, PELTELOR.ElreVia.Core.LanguageModel.VarFlag.Local, lmHelp.LIT(ft.Name)));

                    foreach (FrameStringTableItem fti in ft.TableItems)
                    {
                        // __stReplacementInfoName{0}
                        var nameRepInfoName = string.Format("__stReplacementInfoName{0}", fti.Index);
                        // STRING({0})
                        var dataTypeRepInfoName = string.Format("STRING({0})", fti.Name.Length);
                        variables.Add(new CodeGeneration.Variable(nameRepInfoName, dataTypeRepInfoName, PELTELOR.ElreVia.Core.LanguageModel.VarFlag.Local, lmHelp.LIT(fti.Name)));

                        // __stReplacementInfoReplacement{0}
                        var nameRepInfoRepl = string.Format("__stReplacementInfoReplacement{0}", fti.Index);
                        // STRING({0})
                        var dataTypeRepInfoRepl = string.Format("STRING({0})", fti.Replacement.Length);
                        variables.Add(new CodeGeneration.Variable(nameRepInfoRepl, dataTypeRepInfoRepl, PELTELOR.ElreVia.Core.LanguageModel.VarFlag.Local, lmHelp.LIT(fti.Replacement)));
                    }
                }
            }
            base.FillDeclarations(variables, lmHelp);
        }

        public override void FillImplementation(PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement2 result, PELTELOR.ElreVia.DataSourceObject.CodeGeneration.LanguageModelHelper lmHelp)
        {
            System.Diagnostics.Debug.Assert(result != null, "result != null");
            System.Diagnostics.Debug.Assert(lmHelp != null, "lmHelp != null");

            foreach (FrameStringTable ft in _frameTable)
            {
                if (ft.TableItems.Count > 0)
                {
                    // __stlReplacementInfoName{0}
                    var nameRepInfoName = string.Format("__stlReplacementInfoName{0}", ft.Index);
                    // __stlReplacementInfoReplacement{0}
                    var nameRepInfoRepl = string.Format("__stlReplacementInfoReplacement{0}", ft.Index);

                    // Slot position within this table, reset for each table; it is not the
                    // tree-wide item index used in the variable names.
                    int i = 0;
                    foreach (FrameStringTableItem fti in ft.TableItems)
                    {
                        // __stReplacementInfoName{0}
                        var varNameRepInfoName = string.Format("__stReplacementInfoName{0}", fti.Index);
                        // __stReplacementInfoReplacement{0}
                        var varNameRepInfoRepl = string.Format("__stReplacementInfoReplacement{0}", fti.Index);

                        /* __stlReplacementInfoName{frame}[i] := ADR(__stReplacementInfoName{item});
                           __stlReplacementInfoReplacement{frame}[i] := ADR(__stReplacementInfoReplacement{item}); */
                        PELTELOR.ElreVia.Core.LanguageModel.IExpression le1 = lmHelp.CreateLiteralArrayAccess(nameRepInfoName, i);
                        result.AddStatement(lmHelp.CreateAssignmentOfAdr(le1, lmHelp.CreateVarExpr(varNameRepInfoName)));
                        le1 = lmHelp.CreateLiteralArrayAccess(nameRepInfoRepl, i);
                        result.AddStatement(lmHelp.CreateAssignmentOfAdr(le1, lmHelp.CreateVarExpr(varNameRepInfoRepl)));
                        i++;
                    }

                    // __arrReplacementInfo[{frame}].arrName := ADR(__stlReplacementInfoName{frame});
                    PELTELOR.ElreVia.Core.LanguageModel.IExpression leReplacementInfo = lmHelp.CreateLiteralArrayAccess("__arrReplacementInfo", ft.Index);
                    result.AddStatement(lmHelp.CreateAssignToCompo(leReplacementInfo, "arrName", lmHelp.CreateAdrExpression(lmHelp.CreateVarExpr(nameRepInfoName))));
                    // __arrReplacementInfo[{frame}].arrReplacement := ADR(__stlReplacementInfoReplacement{frame});
                    result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(leReplacementInfo), "arrReplacement", lmHelp.CreateAdrExpression(lmHelp.CreateVarExpr(nameRepInfoRepl))));
                    // __arrReplacementInfo[{frame}].nCount := {count};
                    result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(leReplacementInfo), "nCount", lmHelp.LIT(ft.TableItems.Count)));

                    // __arrFrameData[{frame}].pstPath := ADR(__stFrameDataName{frame});
                    PELTELOR.ElreVia.Core.LanguageModel.IExpression leFrameData = lmHelp.CreateLiteralArrayAccess("__arrFrameData", ft.Index);
                    result.AddStatement(lmHelp.CreateAssignToCompo(leFrameData, "pstPath", lmHelp.CreateAdrExpression(lmHelp.CreateVarExpr(string.Format("__stFrameDataName{0}", ft.Index)))));
                    // __arrFrameData[{frame}].pReplacementInfo := ADR(__arrReplacementInfo[{frame}]);
                    result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(leFrameData), "pReplacementInfo", lmHelp.CreateAdrExpression(lmHelp.CreateLiteralArrayAccess("__arrReplacementInfo", ft.Index))));
                }
            }
            base.FillImplementation(result, lmHelp);
        }
    }

    #endregion FrameVisualCallTreeNode
}

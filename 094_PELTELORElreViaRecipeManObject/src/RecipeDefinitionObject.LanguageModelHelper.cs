/*
 * Produces, as strings, the source of a recipe definition's function block and its helpers: the
 * declaration, the FillDescription, UpdateFromDescription, Read, Write and name methods, the
 * value-init function and a data-server program. Every generator clears the shared _sbTemp, walks
 * the variable list in order and names variables by list index, so var_i in one snippet matches
 * var_i in another. From 3.5.9 on, contiguous elements of plain arrays are folded into one array
 * handled by FOR loops. RecipeInterfaceGE359 creates and fills the array tables, so it has to run
 * on a helper before the other generators that fold arrays.
 */
using System;
using System.Collections;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.RecipeManObject
{
    partial class RecipeDefinitionObject
    {
        #region inner classes

        /// <summary>
        /// These names fix which language-model ids exist; the data-server entry gets a random
        /// suffix each time the provider is asked, and lookups for it go by prefix.
        /// </summary>
        private class RecipeMethodsEntryProvider : ILanguageModelGuidEntryProvider
        {
            public string[] EntryNames
            {
                get
                {
                    return new string[] {"FillDescription", "Name", "Read", "UpdateFromDescription", "Write", "ValuesInit", "prvFillDataServerStructures", Methods.DataServerAwarenessPrgNameWithNewGuid, "NameSET" };
                }
            }

        }

        /// <summary>
        /// Array shape found for one array parent: its dimensions, the longest child path length
        /// used to size generated name strings, and a flag that is always passed true where shown.
        /// </summary>
        internal class ArrayInfo
        {
            private List<ArrayDimension> _dimensions;
            private bool _bCorrect;
            private int _iMaxStringSize;

            /// <summary>
            /// The list is stored by reference; IsArrayVariable builds it completely before
            /// creating the info, and nothing shown changes it afterwards.
            /// </summary>
            public ArrayInfo(List<ArrayDimension> dimensions, int iMaxStringSize, bool bCorrect)
            {
                this._dimensions = dimensions;
                this._iMaxStringSize = iMaxStringSize;
                this._bCorrect = bCorrect;
            }

            public List<ArrayDimension> Dimensions
            {
                get
                {
                    return this._dimensions;
                }
            }

            public int MaxStringSize
            {
                get
                {
                    return this._iMaxStringSize;
                }
            }

            public bool Correct
            {
                get
                {
                    return this._bCorrect;
                }
            }
        }

        /// <summary>
        /// Inclusive bounds of one array dimension; the upper bound grows while consecutive child
        /// indices are read.
        /// </summary>
        internal class ArrayDimension
        {
            private int _iLowerBound;
            private int _iUpperBound;
            private int _iCurrentPos;

            /// <summary>
            /// GetArrayDimension creates each dimension with both bounds equal to the first child's
            /// index; AddChildToDimensions then raises only UpperBound, and CurrentPos starts at
            /// the lower bound.
            /// </summary>
            public ArrayDimension(int iLowerBound, int iUpperBound)
            {
                this._iLowerBound = iLowerBound;
                this._iUpperBound = iUpperBound;
                this._iCurrentPos = this._iLowerBound;
            }

            public int UpperBound
            {
                get
                {
                    return this._iUpperBound;
                }
                set
                {
                    this._iUpperBound = value;
                }
            }

            public int LowerBound
            {
                get
                {
                    return this._iLowerBound;
                }
                set
                {
                    this._iLowerBound = value;
                }
            }

            public int CurrentPos
            {
                get
                {
                    return this._iCurrentPos;
                }
                set
                {
                    this._iCurrentPos = value;
                }
            }

            public int Elements
            {
                get
                {
                    // Inclusive count, e.g. bounds 2..5 give 4 elements.
                    return (this._iUpperBound + 1 - this._iLowerBound);
                }
            }
        }

        /// <summary>
        /// A helper class which provides language model snippets for recipe definitions
        /// </summary>
        internal class LanguageModelHelper
        {
            #region members

            /// <summary>
            /// Shared buffer for every generated snippet; each generator clears it first, so a
            /// returned string must be taken before the next generator is called.
            /// </summary>
            private StringBuilder _sbTemp = new StringBuilder();

            /// <summary>
            /// _obj is the definition every generator reads. The four array tables below are null
            /// until RecipeInterfaceGE359 creates them. _htTypePointers is shared between
            /// generators: RecipeInterface, RecipeInterfaceGE359 and UpdateFromDescriptionInterface
            /// clear it and declare pointers, and the body generators add to it and read pointer
            /// names from it, so a body uses the same name its interface declared.
            /// </summary>
            private RecipeDefinitionObject _obj;
            // Identifier Helper
            private ILibraryIdentifiers _identifiers;
            // Saves allready used types with pointers
            private Hashtable _htTypePointers = new Hashtable();
            // Root nodes of the structured variable tree
            private IEnumerable<IRecipeVariableTreeTableNode> _RootNodes;

            // Hashtable of already declared arrays
            private Hashtable _htDeclaredArrays;
            // Hashtable of array dimensions per array node
            private Hashtable _htNodeToArrayDimensions;
            // Hashtable to invalid Arrays
            private Hashtable _htInvalidArrays;
            // Hashtable to used Arrays, but invalid
            private Hashtable _htUsedArrays;

            // unique offset for arrayvariable generation
            private int _iArrayOffset;

            // Name Variable
            public const string NAMEVAR = "_stName";

            // Name of global variable array for structures
            private const string RemoteVarsArrayName = "remote_vars";
            // Name of global variable struct
            private const string RemoteVarsStructName = "remote_vars_all";



            // Variable which stores the latest name generated. (to save memory allcoating)
            private string _stVarNameArray = string.Empty;
            // Variable which stores the latest array copy name generated. (to save memory allcoating)
            private string _stVarNameArrayCopy = string.Empty;

            #endregion

            #region constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="LanguageModelHelper"/> class.
            /// </summary>
            /// <param name="obj">The recipe definition object.</param>
            public LanguageModelHelper(RecipeDefinitionObject obj)
            {
                // Building the structured tree here means the tree reflects the variables as they
                // are when the helper is created.
                Debug.Assert(obj != null && obj.MetaObject != null);
                this._obj = obj;
                this._identifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers(obj.MetaObject);
                IStructuredTreeBuilder stb = APEnvironment.StructuredTreeBuilder;
                stb.Initialize(this._obj);
                // Only the root node sequence is kept; every node lookup by variable id walks it
                // from the top, and found nodes get IndexInParent cached on them.
                this._RootNodes = stb.RootNodes;
            }

            #endregion

            /// <summary>
            /// Sets the is array flag for all variables. This should be called before starting processing with
            /// optimized code generation.
            /// </summary>
            public void SetAllForOptimizedCodeGeneration()
            {
                // First pass over all variables: walking in list order lets IsArrayVariable see
                // each variable together with its predecessor and decide which array parents are
                // contiguous and usable.
                IRecipeVariableList rvLst = this._obj.Variables;
                // Holds the last node found; it starts null, so the first variable goes through
                // the full tree search and gets no gap check.
                IRecipeVariableTreeTableNode varNodePreviosPrev = null;

                for (int iCurVar = 0; iCurVar < rvLst.Count; iCurVar++)
                {
                    // Variables that are not IRecipeVariable3 have no node and are skipped without
                    // changing the previous node, so in this pass they do not break a run of
                    // elements.
                    IRecipeVariable3 var3 = rvLst[iCurVar] as IRecipeVariable3;
                    if (var3 != null)
                    {
                        // FindNodeMain first tries the sibling right after the previous node, so a
                        // run of consecutive elements is found without a tree search, and it
                        // caches IndexInParent on the found node; IsArrayVariable compares those
                        // indices to detect gaps.
                        IRecipeVariableTreeTableNode varNode = this.FindNodeMain(var3, varNodePreviosPrev);
                        if (varNode != null)
                        {
                            this.IsArrayVariable(varNode, varNodePreviosPrev, var3, true);
                            // Only a found node becomes the previous one; a variable without a
                            // node leaves the chain as it was.
                            varNodePreviosPrev = varNode;
                        }
                    }
                }
            }

            #region language model for recipe definition

            /// <summary>
            /// Gets the CDS-LanguageModel for a recipe definition variable block (valid for 3.5.9.0, SP, Hotfix or higher)
            /// </summary>
            public string RecipeInterfaceGE359
            {
                get
                {
                    // The array tables are reset here because SetAllForOptimizedCodeGeneration
                    // below refills them from the current variables, and later generators on this
                    // helper rely on them.
                    this.Clear();
                    this._htTypePointers.Clear();
                    this._htDeclaredArrays = new Hashtable();
                    this._htNodeToArrayDimensions = new Hashtable();
                    this._htInvalidArrays = new Hashtable();
                    this._htUsedArrays = new Hashtable();
                    this._sbTemp.Append("{implicit on}");
                    this._sbTemp.AppendFormat("{0}\r\nFUNCTION_BLOCK {1} IMPLEMENTS {2}\r\n", this._obj.MessageGuidPragma, this._obj.MetaObject.Name + Common.RECIPEDEF_FB_EXTENSION, this._identifiers.IRecipe);
                    // The name variable below is sized to the longest recipe name but never below
                    // 40, e.g. names of 12 and 55 characters give STRING(55), while a single name
                    // of 8 characters gives STRING(40).
                    this._sbTemp.Append("VAR\r\n");

                    // Name Variable
                    this._sbTemp.AppendFormat("{0} : STRING({1});\r\n", RecipeDefinitionObject.LanguageModelHelper.NAMEVAR, Math.Max(this.MaxRecipeNameLength, 40));

                    // The name-string array declarations are collected apart from _sbTemp, because
                    // they end up in a VAR_STAT section after the Name input rather than in the
                    // VAR block being written now.
                    StringBuilder sbInitialized = new StringBuilder();

                    // Runs after the tables are reset and before the loop, so IsArrayVariable
                    // below, called with bInit false, only reads the complete result of this first
                    // pass.
                    SetAllForOptimizedCodeGeneration();

                    IRecipeVariableList vars = this._obj.Variables;
                    // In this walk the previous node only guides FindNodeMain, because
                    // IsArrayVariable ignores it when bInit is false.
                    IRecipeVariableTreeTableNode varNodePreviosPrev = null;

                    for (int i = 0; i < vars.Count; i++)
                    {
                        IRecipeVariable var = vars[i];

                        SourcePositionTool varPosTool = SourcePositionTool.CreateForVariable(var, VariablePositionInfo.Type);

                        IRecipeVariable3 var3 = var as IRecipeVariable3;

                        if (var3 != null)
                        {
                            IRecipeVariableTreeTableNode varNode = this.FindNodeMain(var3, varNodePreviosPrev);

                            // Updated before the array check, so the next variable's sibling
                            // lookup starts from this node even when it is not an array element.
                            varNodePreviosPrev = varNode;

                            if (varNode != null && IsArrayVariable(varNode, varNodePreviosPrev, var3, false))
                            {
                                // A whole array is declared once, under the index of its first
                                // element; later elements of the same parent reuse that
                                // declaration.
                                if (!this._htDeclaredArrays.ContainsKey(varNode.RecipeVariableParent))
                                {
                                    // The cast is not checked: a parent that passed
                                    // IsArrayVariable with bInit false always has an ArrayInfo
                                    // here with at least one dimension, and it is not marked
                                    // invalid.
                                    ArrayInfo arrInfo = (ArrayInfo)this._htNodeToArrayDimensions[varNode.RecipeVariableParent];
                                    List<ArrayDimension> lstDims = arrInfo.Dimensions;
                                    int iChildCount;

                                    // iChildCount sizes the name-string array below: one slot per
                                    // child, indexed from 0.
                                    iChildCount = varNode.RecipeVariableParent.ChildCount;

                                    this._sbTemp.Append("{attribute 'suspend_strict'}\r\n");
                                    this._sbTemp.Append("{attribute 'noinit'}\r\n");
                                    // Only 1 to 3 dimensions are accepted by GetArrayDimension, so
                                    // these branches cover every stored shape.
                                    if (lstDims.Count == 1)
                                    {
                                        // The array is named after the list index of its first
                                        // element, with the bounds found in the first pass, e.g. a
                                        // first element at index 4 and ten elements 0..9 give
                                        // var_4 : ARRAY [0..9] OF INT, then var_4_copy of the same
                                        // shape.
                                        this._sbTemp.AppendFormat("{0} : ARRAY [{1}..{2}] OF {3};\r\n"
                                            , RecipeDefinitionObject.LanguageModelHelper.VarName(i)
                                            , lstDims[0].LowerBound
                                            , lstDims[0].UpperBound
                                            , var.TypeAsString);
                                    }
                                    else if (lstDims.Count == 2)
                                    {
                                        this._sbTemp.AppendFormat("{0} : ARRAY [{1}..{2}, {3}..{4}] OF {5};\r\n"
                                            , RecipeDefinitionObject.LanguageModelHelper.VarName(i)
                                            , lstDims[0].LowerBound
                                            , lstDims[0].UpperBound
                                            , lstDims[1].LowerBound
                                            , lstDims[1].UpperBound
                                            , var.TypeAsString);
                                    }
                                    else if (lstDims.Count == 3)
                                    {
                                        this._sbTemp.AppendFormat("{0} : ARRAY [{1}..{2}, {3}..{4}, {5}..{6}] OF {7};\r\n"
                                            , RecipeDefinitionObject.LanguageModelHelper.VarName(i)
                                            , lstDims[0].LowerBound
                                            , lstDims[0].UpperBound
                                            , lstDims[1].LowerBound
                                            , lstDims[1].UpperBound
                                            , lstDims[2].LowerBound
                                            , lstDims[2].UpperBound
                                            , var.TypeAsString);
                                    }

                                    this._sbTemp.Append("{attribute 'noinit'}\r\n");
                                    if (lstDims.Count == 1)
                                    {
                                        this._sbTemp.AppendFormat("{0} : ARRAY [{1}..{2}] OF {3};\r\n"
                                            , RecipeDefinitionObject.LanguageModelHelper.CopyVarName(i)
                                            , lstDims[0].LowerBound
                                            , lstDims[0].UpperBound
                                            , var.TypeAsString);
                                    }
                                    else if (lstDims.Count == 2)
                                    {
                                        this._sbTemp.AppendFormat("{0} : ARRAY [{1}..{2}, {3}..{4}] OF {5};\r\n"
                                            , RecipeDefinitionObject.LanguageModelHelper.CopyVarName(i)
                                            , lstDims[0].LowerBound
                                            , lstDims[0].UpperBound
                                            , lstDims[1].LowerBound
                                            , lstDims[1].UpperBound
                                            , var.TypeAsString);
                                    }
                                    else if (lstDims.Count == 3)
                                    {
                                        this._sbTemp.AppendFormat("{0} : ARRAY [{1}..{2}, {3}..{4}, {5}..{6}] OF {7};\r\n"
                                            , RecipeDefinitionObject.LanguageModelHelper.CopyVarName(i)
                                            , lstDims[0].LowerBound
                                            , lstDims[0].UpperBound
                                            , lstDims[1].LowerBound
                                            , lstDims[1].UpperBound
                                            , lstDims[2].LowerBound
                                            , lstDims[2].UpperBound
                                            , var.TypeAsString);
                                    }

                                    // Name strings are one character longer than the longest child
                                    // path, e.g. a 20-character path gives STRING(21).
                                    if (this._htNodeToArrayDimensions.ContainsKey(varNode.RecipeVariableParent))
                                    {
                                        // The name-string array takes the same index, e.g.
                                        // var_4_strings, which GenerateArrayLoopFillDescription
                                        // names again from its start index; the two walks must
                                        // reach the same first element for the names to agree.
                                        string stTempVarName = string.Format("var_{0}_strings", i);
                                        sbInitialized.Append("{attribute 'noinit'}\r\n");
                                        sbInitialized.AppendFormat("{0} : ARRAY [0..{1}] OF STRING({2});\r\n",
                                            stTempVarName,
                                            (iChildCount - 1),
                                            (arrInfo.MaxStringSize + 1));
                                    }

                                    // The stored list index lets later elements skip the
                                    // declaration and lets SetArrayGenerationState find the
                                    // declared names when the bodies are generated.
                                    this._htDeclaredArrays.Add(varNode.RecipeVariableParent, i);
                                }
                            }
                            else
                            {
                                // A plain variable gets a value and a copy; the copy is what the
                                // description points at.
                                this._sbTemp.Append("{attribute 'suspend_strict'}\r\n");
                                this._sbTemp.Append("{attribute 'noinit'}\r\n");
                                this._sbTemp.AppendFormat("{0} : {1}{2};\r\n", RecipeDefinitionObject.LanguageModelHelper.VarName(i), varPosTool.PositionPragma,
                                             var.TypeAsString);
                                this._sbTemp.Append("{attribute 'noinit'}\r\n");
                                this._sbTemp.AppendFormat("{0} : {1}{2};\r\n", RecipeDefinitionObject.LanguageModelHelper.CopyVarName(i), varPosTool.PositionPragma,
                                             var.TypeAsString);
                            }
                        }

                        // Array elements reach this point too, but IsArrayVariable only accepts
                        // elements without limits, so nothing is declared for them below.
                        IRecipeVariableBoundaries limits = var.Boundaries;
                        // Limit support is generated only when both bound strings are non-null,
                        // even if just one is non-empty.
                        if (limits != null && limits.LowerBound != null && limits.UpperBound != null)
                        {
                            // A pointer is needed only when at least one bound string is
                            // non-empty; both non-null but empty strings declare nothing.
                            if (limits.LowerBound.Length > 0 || limits.UpperBound.Length > 0)
                            {
                                // create shadow pointer variables for the indivudual recipe variables if needed
                                if (CompilerVersions.GE_33_1)
                                {
                                    // From 33_1 one pointer is shared per type, tracked in
                                    // _htTypePointers; older compilers get one pointer per
                                    // variable index.
                                    if (!_htTypePointers.ContainsKey(var.TypeAsString))
                                    {
                                        _htTypePointers.Add(var.TypeAsString, TempPointerTypeName(var.TypeAsString));
                                        this._sbTemp.AppendFormat("{0} : POINTER TO {1};\r\n",
                                            TempPointerTypeName(var.TypeAsString),
                                            var.TypeAsString);
                                    }
                                }
                                else
                                {
                                    // Before 33_1 every limited variable gets its own pointer
                                    // named by its index, e.g. pvar_3 for list index 3, which the
                                    // older FillDescriptionBody uses under the same name.
                                    this._sbTemp.AppendFormat("{0} : POINTER TO {1};\r\n",
                                        TempPointerName(i),
                                        var.TypeAsString);
                                }
                            }

                            if (limits.LowerBound.Length > 0)
                            {
                                // The min and max variables take the variable's type, e.g.
                                // var_3_min and var_3_max of INT; FillDescription points the
                                // description at them and stores literal limits into them through
                                // the type pointer.
                                this._sbTemp.AppendFormat("{0} : {1}{2};\r\n",
                                    MinVarName(i),
                                    varPosTool.PositionPragma,
                                    var.TypeAsString);
                            }

                            if (limits.UpperBound.Length > 0)
                            {
                                this._sbTemp.AppendFormat("{0} : {1}{2};\r\n",
                                    MaxVarName(i),
                                    varPosTool.PositionPragma,
                                    var.TypeAsString);
                            }
                        }
                        // Resets the source position after each variable so following text is not
                        // attributed to it.
                        this._sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
                    }
                    this._sbTemp.Append("END_VAR\r\n");

                    // The implicit marker is switched off before Name, so the Name input is
                    // user-visible while everything above stays implicit.
                    this._sbTemp.Append("VAR_INPUT\r\n{attribute 'property'}\r\n{implicit off}\r\nName : STRING;\r\nEND_VAR\r\n");

                    // Empty when no array was folded, so no VAR_STAT section is written.
                    string stInitalized = sbInitialized.ToString();
                    if (!string.IsNullOrEmpty(stInitalized))
                    {
                        // The name-string arrays are static so the addresses handed out by
                        // FillDescription stay valid after the call returns.
                        this._sbTemp.AppendFormat("VAR_STAT\r\n{0}END_VAR\r\n", stInitalized);
                    }

                    return this._sbTemp.ToString();
                }
            }

            /// <summary>
            /// Gets the CDS-LanguageModel for a recipe definition variable block (valid for every version)
            /// </summary>
            public string RecipeInterface
            {
                get
                {
                    // From 3.5.9 the array-aware generator is used; everything below serves older
                    // compilers only.
                    if (CompilerVersions.GE_V35_9)
                    {
                        return this.RecipeInterfaceGE359;
                    }

                    // The array tables are not created here; on older compilers
                    // FindNodeAndCheckForArrayVariable returns false before it would read them.
                    this.Clear();
                    this._htTypePointers.Clear();
                    this._sbTemp.Append("{implicit on}");
                    this._sbTemp.AppendFormat("{0}\r\nFUNCTION_BLOCK {1} IMPLEMENTS {2}\r\n", this._obj.MessageGuidPragma, this._obj.MetaObject.Name + Common.RECIPEDEF_FB_EXTENSION, this._identifiers.IRecipe);
                    this._sbTemp.Append("VAR\r\n");

                    // Name Variable
                    this._sbTemp.AppendFormat("{0} : STRING({1});\r\n", RecipeDefinitionObject.LanguageModelHelper.NAMEVAR, Math.Max(this.MaxRecipeNameLength, 40));

                    IRecipeVariableList vars = this._obj.Variables;
                    for (int i = 0; i < vars.Count; i++)
                    {
                        IRecipeVariable var = vars[i];

                        SourcePositionTool varPosTool = SourcePositionTool.CreateForVariable(var, VariablePositionInfo.Type);

                        // Never true here, because GE_V35_9 already returned above.
                        if (CompilerVersions.GE_V35_9)
                        {
                            this._sbTemp.Append("{attribute 'suspend_strict'}");
                            this._sbTemp.AppendLine();
                        }

                        this._sbTemp.AppendFormat("{0} : {1}{2};\r\n", VarName(i), varPosTool.PositionPragma,
                                                     var.TypeAsString);

                        this._sbTemp.AppendFormat("{0} : {1}{2};\r\n", CopyVarName(i), varPosTool.PositionPragma,
                                                     var.TypeAsString);

                        IRecipeVariableBoundaries limits = var.Boundaries;
                        if (limits != null && limits.LowerBound != null && limits.UpperBound != null)
                        {
                            if (limits.LowerBound.Length > 0 || limits.UpperBound.Length > 0)
                            {
                                // create shadow pointer variables for the indivudual recipe variables if needed
                                if (CompilerVersions.GE_33_1)
                                {
                                    if (!_htTypePointers.ContainsKey(var.TypeAsString))
                                    {
                                        _htTypePointers.Add(var.TypeAsString, TempPointerTypeName(var.TypeAsString));
                                        this._sbTemp.AppendFormat("{0} : POINTER TO {1};\r\n",
                                            TempPointerTypeName(var.TypeAsString),
                                            var.TypeAsString);
                                    }
                                }
                                else
                                {
                                    this._sbTemp.AppendFormat("{0} : POINTER TO {1};\r\n",
                                        TempPointerName(i),
                                        var.TypeAsString);
                                }
                            }

                            if (limits.LowerBound.Length > 0)
                            {
                                this._sbTemp.AppendFormat("{0} : {1}{2};\r\n",
                                    MinVarName(i),
                                    varPosTool.PositionPragma,
                                    var.TypeAsString);
                            }

                            if (limits.UpperBound.Length > 0)
                            {
                                this._sbTemp.AppendFormat("{0} : {1}{2};\r\n",
                                    MaxVarName(i),
                                    varPosTool.PositionPragma,
                                    var.TypeAsString);
                            }
                        }
                        this._sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
                    }
                    this._sbTemp.Append("END_VAR\r\n");

                    this._sbTemp.Append("VAR_INPUT\r\n{attribute 'property'}\r\n{implicit off}\r\nName : STRING;\r\nEND_VAR\r\n");
                    return this._sbTemp.ToString();
                }
            }

            private void AppendDataServerAwarenessDeclaration(StringBuilder sb, IRecipeVariableList vars)
            {
                Debug.Assert(sb != null);
                Debug.Assert(vars != null);
                // Declaration order here defines the index of each instance-path variable, which
                // DataServerPrgBody maps back via its dictionary.
                IRecipeVariable[] aggVars = this.GetDataserverVariableCandidates(vars);    // amount of variables with dataserver tag
                for (int i = 0; i < aggVars.Length; i++)
                {
                    string stVarPath = aggVars[i].VariableName;
                    // Each path is held in a STRING sized exactly to its text, e.g.
                    // 'app.plc.dev.x' gives STRING(13), and the variable is named by its position
                    // among the candidates.
                    sb.AppendLine(string.Format("{0} : STRING({1}) := '{2}';", InstancePathVarName(i),
                        stVarPath.Length, stVarPath));
                }

                // Declared as remote_vars : ARRAY[0..n - 1]; with no candidates this becomes 0..0
                // - 1.
                sb.AppendLine(string.Format("{0}: ARRAY[0..{1} - 1] OF {2};", RemoteVarsArrayName,
                    aggVars.Length, _identifiers.RecipeRemoteVariable));
                // The struct is what DataServerPrgBody fills with the slot count and the array's
                // address, and what ReadBody and WriteBody pass to the exchange call.
                sb.AppendLine(string.Format("{0}: {1};", RemoteVarsStructName, _identifiers.RecipeRemoteVariables));
            }

            private IRecipeVariable[] GetDataserverVariableCandidates(IRecipeVariableList vars)
            {
                Debug.Assert(vars != null);
                // A variable counts when its path starts with three identifier-dot pairs; the
                // candidates keep their list order, which fixes the instance-path indices.
                List<IRecipeVariable> lstVars = new List<IRecipeVariable>();
                foreach (IRecipeVariable var in vars)
                {
                    if (GetDataserverPrefixStringIfPossible(var.VariableName) != null)
                    {
                       lstVars.Add(var);
                    }
                }

                return lstVars.ToArray();
            }

            /// <summary>
            /// Splits the instance path into a dataserver tag part.<br></br>
            /// Returns null if the path does not start with three identifiers followed by dots.
            /// </summary>
            private string GetDataserverPrefixStringIfPossible(string stInstancePath)
            {
                Debug.Assert(stInstancePath != null);
                // The scanner is static and shared, so this method is not reentrant across
                // threads.
                s_Scanner.Initialize(stInstancePath);
                StringBuilder sb = new StringBuilder();

                // Needs identifier-dot three times, e.g. "a.b.c.x" yields "a.b.c"; "a.b.c" alone
                // fails because the third dot is missing.
                for (int i = 0; i < 3; i++)
                {
                    IToken tk;
                    // must have identifier
                    if (s_Scanner.GetNext(out tk) != TokenType.Identifier)
                    {
                        return null;
                    }
                    // The identifier text is taken as written, so the prefix keeps the case used
                    // in the path.
                    sb.Append(s_Scanner.GetTokenText(tk));

                    // must have operator symbol
                    if (s_Scanner.GetNext(out tk) != TokenType.Operator)
                    {
                        return null;
                    }
                    // must be the dot operator
                    if (s_Scanner.GetOperator(tk) != Operator.Dot)
                    {
                        return null;
                    }

                    // only append a . for the first two iterations
                    if (i < 2)
                    {
                        sb.Append(".");
                    }
                }

                // The result has no trailing dot, e.g. "a.b.c"; DataServerPrgBody groups paths by
                // comparing them against it without regard to case.
                return sb.ToString();
            }

            /// <summary>
            /// Gets the ElreVia Language Model for the recipe body.
            /// </summary>
            public string RecipeBody
            {
                get
                {
                    // The function block has no body code; all behaviour lives in its methods.
                    return string.Empty;
                }
            }

            #endregion

            #region language model for methods

            /// <summary>
            /// Gets the ElreVia Language Model for the FillDescription interface.
            /// </summary>
            public string FillDescriptionInterface
            {
                get
                {
                    this.Clear();
                    // The no_check attribute and the four DINT counters exist only from 3.5.9 on,
                    // where the defaults loop uses diIndex and the folded-array loops use diIndex1
                    // to diIndex3.
                    if (CompilerVersions.GE_V35_9)
                    {
                        this._sbTemp.Append("{attribute 'no_check'}");
                    }
                    // desc is passed by reference, so the generated body writes straight into the
                    // caller's description.
                    this._sbTemp.AppendFormat("{0}{1}", this._obj.MessageGuidPragma, String.Format("METHOD FillDescription : BOOL\r\nVAR_INPUT\r\n\tdesc : REFERENCE TO {0};\r\nEND_VAR\r\nVAR\r\n", this._identifiers.RecipeDescription));
                    if (CompilerVersions.GE_V35_9)
                    {
                        this._sbTemp.Append("diIndex : DINT;\r\n");
                        this._sbTemp.Append("diIndex1 : DINT;\r\n");
                        this._sbTemp.Append("diIndex2 : DINT;\r\n");
                        this._sbTemp.Append("diIndex3 : DINT;\r\n");
                    }

                    this._sbTemp.Append("END_VAR\r\n");
                    return this._sbTemp.ToString();
                }
            }

            private bool AddChildToDimensions(IRecipeVariableTreeTableNode node,
                            IRecipeVariableTreeTableNode parent, List<ArrayDimension> dimensions)
            {
                // Takes the index list after the first '[', e.g. "x[2, 3]" gives {"2","3"}; a name
                // without '[' makes IndexOf return -1 and Substring throws.
                string[] strDim = node.VariableName.Substring(node.VariableName.IndexOf('[')).Split(new char[] { '[', ']', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // Every child must carry the same number of indices as the first child.
                if (strDim.Length != dimensions.Count)
                {
                    // we can not pass an array with the wrong dimensions
                    return false;
                }

                // Example for a 2x2 array whose children come row by row: the first child [0, 0]
                // gives 0..0 and 0..0; [0, 1] widens the second dimension to 0..1; [1, 0] widens
                // the first to 0..1 and finds 0 inside the second; [1, 1] lies inside both.
                int iTemp = 0;
                int i = 0;
                foreach (string s in strDim)
                {
                    if (int.TryParse(s, out iTemp))
                    {
                        ArrayDimension lDim = dimensions[i];
                        if (lDim.LowerBound > iTemp)
                        {
                            // no overflow allowed
                            return false;
                        }
                        // Extends a bound only when the index is exactly one past it; indices
                        // already inside the range are accepted, others reject the array.
                        if (lDim.UpperBound == (iTemp - 1))
                        {
                            // only ascending values!!
                            lDim.UpperBound = lDim.UpperBound + 1;
                        }
                        else if (iTemp < lDim.LowerBound || iTemp > lDim.UpperBound)
                        {
                            // index outside of the known range
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                    i++;
                }
                return true;
            }


            private bool GetArrayDimension(IRecipeVariableTreeTableNode node,
                            IRecipeVariableTreeTableNode parent, List<ArrayDimension> dimensions, ref int iMaxStringSize)
            {
                // The index list is parsed the same way as in AddChildToDimensions, but from the
                // first child, e.g. "arr[3]" gives one dimension 3..3.
                string[] strDim = node.VariableName.Substring(node.VariableName.IndexOf('[')).Split(new char[] { '[', ']', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // Only 1 to 3 dimensions are supported, matching the three loop counters diIndex1
                // to diIndex3.
                if (strDim.Length < 1 || strDim.Length > 3)
                {
                    // we can not pass an array with no dimension
                    // we can not pass an  array with more than three dimensions
                    return false;
                }

                int iTemp = 0;
                foreach (string s in strDim)
                {
                    if (int.TryParse(s, out iTemp))
                    {
                        // Each dimension starts as a single point taken from the first child's
                        // index, then grows as later children are added.
                        dimensions.Add(new ArrayDimension(iTemp, iTemp));
                    }
                    else
                    {
                        // A non-numeric index rejects the array; IsArrayVariable then records a
                        // null entry for the parent, so the partly filled list is not used.
                        return false;
                    }
                }

                IRecipeVariableTreeTableNode childNode;

                // check if the first child is the node
                childNode = parent.GetRecipeVariableChild(0);
                // Dimensions are derived only when starting from the parent's first child; any
                // other starting node rejects the array.
                if (childNode != node)
                {
                    return false;
                }
                // Tracks the longest child path so the name-string array can hold any element's
                // text.
                iMaxStringSize = Math.Max(iMaxStringSize, childNode.VariablePathToNode.Length);

                // loop over all childs
                for (int i = 1; i < parent.ChildCount; i++)
                {
                    childNode = parent.GetRecipeVariableChild(i);
                    iMaxStringSize = Math.Max(iMaxStringSize, childNode.VariablePathToNode.Length);

                    // Any child that breaks the shape stops the walk; iMaxStringSize may then be
                    // partial, but the caller discards it when false is returned.
                    if (AddChildToDimensions(childNode, parent, dimensions) == false)
                        return false;
                }

                return true;
            }

            private bool IsArrayVariable(IRecipeVariableTreeTableNode node,
                            IRecipeVariableTreeTableNode prevNode, IRecipeVariable3 var, bool bInit)
            {
                // Only plain array elements qualify, and any variable with a limit is excluded
                // because limits are applied per element.
                if (node != null && node.NodeType == StructuredNodeType.NonStructuredVariableElement)
                {
                    bool bLimitLowerBorder = false;
                    bool bLimitUpperBorder = false;

                    if(var.Boundaries != null)
                    {
                        bLimitLowerBorder = (var.Boundaries.LowerBound != null && var.Boundaries.LowerBound.Length > 0);
                        bLimitUpperBorder = (var.Boundaries.UpperBound != null && var.Boundaries.UpperBound.Length > 0);
                    }

                    if (bLimitLowerBorder || bLimitUpperBorder)
                    {
                        return false;
                    }
                    IRecipeVariableTreeTableNode parent = node.RecipeVariableParent;

                    // Only elements whose direct parent is a plain array node qualify; elements
                    // under any other kind of parent stay per-variable.
                    if (parent != null && parent.NodeType == StructuredNodeType.NonStructuredVariableArray)
                    {
                        // was invalid before -> node can not be handled
                        if (this._htInvalidArrays.ContainsKey(parent))
                        {
                            return false;
                        }

                        // if no dimensions where evaluated until now, the node can not be handled
                        if (!bInit && !this._htNodeToArrayDimensions.ContainsKey(parent))
                        {
                            return false;
                        }

                        if (!bInit && this._htNodeToArrayDimensions.ContainsKey(parent))
                        {
                            ArrayInfo arrInfo = this._htNodeToArrayDimensions[parent] as ArrayInfo;
                            if (arrInfo == null || arrInfo.Dimensions == null || arrInfo.Dimensions.Count < 1)
                            {
                                return false;
                            }
                        }



                        // The init pass records usage and validity; leaving one parent marks it
                        // used, so coming back to it later invalidates the array.
                        if (bInit)
                        {
                            // was invalid before -> node can not be handled
                            if (this._htInvalidArrays.ContainsKey(parent))
                            {
                                return false;
                            }

                            // Leaving a parent marks it used. For the order a[0], a[1], c[0],
                            // a[2], reaching c[0] marks a as used; at a[2] the check below marks a
                            // invalid and drops its dimensions, and the second pass then declines
                            // all of a's elements, which are declared one by one.
                            if (prevNode != null)
                            {
                                if (prevNode.RecipeVariableParent != parent)
                                {
                                    if (prevNode.RecipeVariableParent != null)
                                    {
                                        if (!this._htUsedArrays.ContainsKey(prevNode.RecipeVariableParent))
                                        {
                                            this._htUsedArrays.Add(prevNode.RecipeVariableParent, null);
                                        }
                                    }
                                }
                            }

                            // was used before, or variable already used in array
                            if (this._htUsedArrays.ContainsKey(parent))
                            {
                                if (!this._htInvalidArrays.ContainsKey(parent))
                                {
                                    this._htInvalidArrays.Add(parent, null);
                                }

                                if (this._htNodeToArrayDimensions.ContainsKey(parent))
                                {
                                    this._htNodeToArrayDimensions.Remove(parent);
                                }
                                return false;
                            }

                            if (prevNode != null)
                            {
                                if (prevNode.RecipeVariableParent == parent)
                                {
                                    long ltemp;
                                    // A gap between consecutive children of the same parent
                                    // invalidates the array, because the generated loops assume
                                    // contiguous elements.
                                    if (node.IndexInParent != (ltemp = (prevNode.IndexInParent + 1)))
                                    {
                                        // e.g. a previous IndexInParent of 1 followed by 3 marks
                                        // the parent invalid here; whatever the lookup below then
                                        // records for it, the invalid mark makes every later check
                                        // decline the parent.
                                        this._htInvalidArrays.Add(parent, null);
                                        if (this._htNodeToArrayDimensions.ContainsKey(parent))
                                        {
                                            this._htNodeToArrayDimensions.Remove(parent);
                                        }
                                    }
                                }
                            }

                            if (!this._htNodeToArrayDimensions.ContainsKey(parent))
                            {
                                List<ArrayDimension> lstDims = new List<ArrayDimension>();
                                int iMaxStringSize = 0;
                                // Dimensions are derived once per parent, on the first element
                                // met; if that node is not the parent's child 0, GetArrayDimension
                                // fails and a null entry is stored.
                                if (this.GetArrayDimension(node, parent, lstDims, ref iMaxStringSize))
                                {
                                    this._htNodeToArrayDimensions.Add(parent, new ArrayInfo(lstDims, iMaxStringSize, true));
                                }
                                else
                                {
                                    // A null entry records the parent as seen but unusable; later
                                    // lookups cast the value to ArrayInfo and receive null.
                                    this._htNodeToArrayDimensions.Add(parent, null);
                                }
                            }
                        }
                        // Returns true even for an array just marked invalid in this call; that
                        // mark only takes effect on later checks.
                        return true;
                    }
                }
                return false;
            }



            // searches the next variable relative to the given node in all children (horz/vert)
            private IRecipeVariableTreeTableNode FindNode(IRecipeVariableTreeTableNode node, IRecipeVariable3 var)
            {
                // A depth-first search below node, matching children by VariableId against the
                // variable's Id.
                IRecipeVariableTreeTableNode nodeReturn = null;
                for (int i = 0; i < node.ChildCount; i++)
                {
                    IRecipeVariableTreeTableNode varnode = node.GetRecipeVariableChild(i);
                    if (varnode.VariableId == var.Id)
                    {
                        // IndexInParent is cached on the node on first discovery so later sibling
                        // lookups can compute the next index.
                        if (varnode.IndexInParent == -1)
                        {
                            varnode.IndexInParent = i;
                        }

                        return varnode;
                    }
                    else
                    {
                        if (node.ChildCount > 0)
                        {
                            // A non-matching child is searched through before the next sibling is
                            // tried, so the first match in depth-first order wins.
                            nodeReturn = this.FindNode(varnode, var);
                            if (nodeReturn != null)
                            {
                                return nodeReturn;
                            }
                        }
                    }
                }
                return null;
            }



            private IRecipeVariableTreeTableNode FindNodeMain(IRecipeVariable3 var, IRecipeVariableTreeTableNode prevVarNode)
            {
                IRecipeVariableTreeTableNode nodeReturn = null;

                // try the next sibling of the previous node first
                if (prevVarNode != null)
                {
                    IRecipeVariableTreeTableNode parent = prevVarNode.RecipeVariableParent;
                    int nIndex = (int)prevVarNode.IndexInParent;

                    // Fast path: consecutive elements such as a[3] after a[2] are the next child
                    // of the same parent, found without a tree search; IndexInParent is set on the
                    // match so the following variable can do the same.
                    if (parent != null && parent.ChildCount > nIndex + 1)
                    {
                        IRecipeVariableTreeTableNode node = parent.GetRecipeVariableChild(nIndex + 1);
                        if (node.VariableId == var.Id)
                        {
                            node.IndexInParent = (nIndex + 1);
                            return node;
                        }
                    }
                }


                // The fallback searches each root and then its subtree in order; a root that
                // matches is returned without IndexInParent being set.
                foreach (IRecipeVariableTreeTableNode node in this._RootNodes)
                {
                    if (node.VariableId == var.Id)
                    {
                        return node;
                    }

                    nodeReturn = this.FindNode(node, var);

                    if (nodeReturn != null)
                    {
                        return nodeReturn;
                    }
                }

                return null;	// Node not found
            }

            private bool FindNodeAndCheckForArrayVariable(int i, ref IRecipeVariableTreeTableNode varNode, ref IRecipeVariableTreeTableNode prevVarNode, IRecipeVariable3 var3)
            {
                if (var3 != null)
                {
                    // Before 3.5.9 no node is looked up and every variable is handled singly;
                    // varNode then stays null, and callers only read it when true is returned.
                    if (CompilerVersions.GE_V35_9)
                    {
                        varNode = FindNodeMain(var3, prevVarNode);
                        // The previous node advances whether or not this variable is an array
                        // element, the same way RecipeInterfaceGE359 walks, so each generator
                        // finds the same nodes.
                        prevVarNode = varNode;
                        // The previous node is passed as null here, so during generation only the
                        // results stored in the init pass decide.
                        if (varNode != null && IsArrayVariable(varNode, null, var3, false))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }

            private void SetArrayGenerationState(int i, IRecipeVariableTreeTableNode varNode, IRecipeVariable3 var3)
            {
                Debug.Assert(this._htDeclaredArrays.ContainsKey(varNode.RecipeVariableParent), "_htDeclaredArrays.ContainsKey(varNode.RecipeVariableParent)");
                // The offset maps the description slot of this variable to the array's element
                // slot, e.g. first element at list index 7 and IndexInParent 0 gives -7.
                this._iArrayOffset = (int)(varNode.IndexInParent - i);
                // The list index stored by RecipeInterfaceGE359, e.g. 4, gives var_4 and
                // var_4_copy, the names the loop generators use for this whole array.
                int iVarIndexDeclared = (int)this._htDeclaredArrays[varNode.RecipeVariableParent];
                this._stVarNameArray = RecipeDefinitionObject.LanguageModelHelper.VarName(iVarIndexDeclared);
                this._stVarNameArrayCopy = RecipeDefinitionObject.LanguageModelHelper.CopyVarName(iVarIndexDeclared);
            }

            private string GetArrayLoopIndex(List<ArrayDimension> arrDim)
            {
                // 1-3 Dimensions in our case
                string stRetIndex = "[diIndex1";
                if (arrDim.Count == 1)
                {
                    stRetIndex += "]";
                }

                if (arrDim.Count == 2)
                {
                    stRetIndex += ", diIndex2]";
                }

                if (arrDim.Count == 3)
                {
                    stRetIndex += ", diIndex2, diIndex3]";
                }
                return stRetIndex;
            }

            private void GenerateArrayLoopStart(List<ArrayDimension> arrDim)
            {
                // 1-3 Dimensions in our case
                if (arrDim.Count > 0)
                {
                    // The loops nest in dimension order with the last index innermost, so elements
                    // are visited row by row, e.g. [0, 0], [0, 1], [1, 0]; GenerateArrayLoopEnd
                    // closes the same number of loops.
                    this._sbTemp.AppendFormat("FOR diIndex1 := {0} TO {1} DO\r\n"
                        , arrDim[0].LowerBound, arrDim[0].UpperBound);
                }

                if (arrDim.Count > 1)
                {
                    this._sbTemp.AppendFormat("FOR diIndex2 := {0} TO {1} DO\r\n"
                        , arrDim[1].LowerBound, arrDim[1].UpperBound);
                }

                if (arrDim.Count > 2)
                {
                    this._sbTemp.AppendFormat("FOR diIndex3 := {0} TO {1} DO\r\n"
                        , arrDim[2].LowerBound, arrDim[2].UpperBound);
                }
            }

            private void GenerateArrayLoopEnd(List<ArrayDimension> arrDim)
            {
                // 1-3 Dimensions in our case
                if (arrDim.Count > 0)
                {
                    this._sbTemp.Append("END_FOR\r\n");
                }

                if (arrDim.Count > 1)
                {
                    this._sbTemp.Append("END_FOR\r\n");
                }

                if (arrDim.Count > 2)
                {
                    this._sbTemp.Append("END_FOR\r\n");
                }
            }

            private void GenerateArrayLoopFillDescription(IRecipeVariableTreeTableNode varNode, int iStartIndex, string stArrayType)
            {
                // pstVarName of the current slot gets the address of a name built at runtime,
                // because element names are only known inside the loop.
                string stAdrName = "desc.descData.pData^[diIndex].pstVarName";
                string stTempVarName = string.Format("var_{0}_strings", iStartIndex);

                this._sbTemp.AppendFormat("diIndex := {0};\r\n", (iStartIndex));
                List<ArrayDimension> arrDim = ((ArrayInfo)this._htNodeToArrayDimensions[varNode.RecipeVariableParent]).Dimensions;

                GenerateArrayLoopStart(arrDim);


                string stIndex = GetArrayLoopIndex(arrDim);
                string stVarName = this._stVarNameArrayCopy + stIndex;
                // diIndex plus the offset maps a description slot to a name-string slot: with
                // start index 7 and offset -7 the first element writes var_7_strings[0], the next
                // [1], matching the ARRAY [0..ChildCount-1] declared for the names.
                string stTempVarAccess = "diIndex + " + this._iArrayOffset;

                // Builds each element name at runtime as path followed by the bracketed indices,
                // e.g. "recipe.arr[2, 3]".
                this._sbTemp.AppendFormat("{0}[{2}] := '{1}[';\r\n", stTempVarName, varNode.RecipeVariableParent.VariablePathToNode, stTempVarAccess);
                if (arrDim.Count > 0)
                {
                    this._sbTemp.AppendFormat("{0}[{1}] := CONCAT({0}[{1}], DINT_TO_STRING(diIndex1));\r\n", stTempVarName, stTempVarAccess);
                }
                if (arrDim.Count > 1)
                {
                    this._sbTemp.AppendFormat("{0}[{1}] := CONCAT({0}[{1}], ', ');\r\n", stTempVarName, stTempVarAccess);
                    this._sbTemp.AppendFormat("{0}[{1}] := CONCAT({0}[{1}], DINT_TO_STRING(diIndex2));\r\n", stTempVarName, stTempVarAccess);
                }
                if (arrDim.Count > 2)
                {
                    this._sbTemp.AppendFormat("{0}[{1}] := CONCAT({0}[{1}], ', ');\r\n", stTempVarName, stTempVarAccess);
                    this._sbTemp.AppendFormat("{0}[{1}] := CONCAT({0}[{1}], DINT_TO_STRING(diIndex3));\r\n", stTempVarName, stTempVarAccess);
                }
                this._sbTemp.AppendFormat("{0}[{1}] := CONCAT({0}[{1}], ']');\r\n", stTempVarName, stTempVarAccess);

                this._sbTemp.AppendFormat("{0} := ADR({1}[{2}]);\r\n", stAdrName, stTempVarName, stTempVarAccess);

                // Value pointer and size point at the element of the copy array, the same role the
                // copy variable plays for plain variables.
                this._sbTemp.AppendFormat("desc.data.pData^[diIndex].value.pData := ADR({0});\r\n", stVarName);
                this._sbTemp.AppendFormat("desc.data.pData^[diIndex].value.typeof := {0}.TYPE_{1};\r\n", _identifiers.IEC_DataType, stArrayType);
                this._sbTemp.AppendFormat("desc.data.pData^[diIndex].value.size := SIZEOF({0});\r\n", stVarName);
                // diIndex starts at the list index of the first element and increases once per
                // element in loop order, so element order must match list order.
                this._sbTemp.Append("diIndex := diIndex + 1;\r\n");

                GenerateArrayLoopEnd(arrDim);
            }

            private void GenerateArrayLoopUpdateFromDescription(int iStartIndex, IRecipeVariableTreeTableNode varNode, string stPtr)
            {
                List<ArrayDimension> arrDim = ((ArrayInfo)this._htNodeToArrayDimensions[varNode.RecipeVariableParent]).Dimensions;

                this._sbTemp.AppendFormat("diIndex := {0};\r\n", (iStartIndex));
                GenerateArrayLoopStart(arrDim);

                string stIndex = GetArrayLoopIndex(arrDim);
                string stVarName = this._stVarNameArray + stIndex;
                string stVarNameCopy = this._stVarNameArrayCopy + stIndex;

                // stPtr is the per-type pointer taken from _htTypePointers, declared in the
                // method's VAR by UpdateFromDescriptionInterface; each pass copies one slot's
                // value into both arrays.
                this._sbTemp.AppendFormat("{0} := desc.data.pData^[diIndex].value.pData;\r\n", stPtr);
                // Value and copy are assigned together so both stay equal after the update.
                this._sbTemp.AppendFormat("{0} := {1} := {2}^;\r\n", stVarName, stVarNameCopy, stPtr);
                this._sbTemp.Append("diIndex := diIndex + 1;\r\n");
                this._sbTemp.Append(SourcePositionTool.EmptyPositionPragma);

                GenerateArrayLoopEnd(arrDim);
            }

            private void GenerateArrayLoopRead(IRecipeVariableTreeTableNode varNode)
            {
                List<ArrayDimension> arrDim = ((ArrayInfo)this._htNodeToArrayDimensions[varNode.RecipeVariableParent]).Dimensions;

                GenerateArrayLoopStart(arrDim);

                string stIndex = GetArrayLoopIndex(arrDim);
                string stIndexVarName = varNode.RecipeVariableParent.VariablePathToNode;
                string stVarName = this._stVarNameArray + stIndex;
                string stVarNameCopy = this._stVarNameArrayCopy + stIndex;
                string stArrName = stIndexVarName + stIndex;

                // Reads straight from the source array by its path with the same loop indices,
                // e.g. var_4[diIndex1] := var_4_copy[diIndex1] := recipe.arr[diIndex1]; the bounds
                // are the indices parsed from the element names.
                this._sbTemp.AppendFormat("{0} := {1} := {2};\r\n", stVarName, stVarNameCopy, stArrName);
                this._sbTemp.Append(SourcePositionTool.EmptyPositionPragma);

                GenerateArrayLoopEnd(arrDim);
            }

            private void GenerateArrayLoopWrite(IRecipeVariableTreeTableNode varNode)
            {
                List<ArrayDimension> arrDim = ((ArrayInfo)this._htNodeToArrayDimensions[varNode.RecipeVariableParent]).Dimensions;

                GenerateArrayLoopStart(arrDim);

                string stIndex = GetArrayLoopIndex(arrDim);
                string stIndexVarName = varNode.RecipeVariableParent.VariablePathToNode;
                string stVarName = this._stVarNameArray + stIndex;
                string stArrName = stIndexVarName + stIndex;

                // Only the value array is written back, not the copy, as in the per-variable path
                // of WriteBody.
                this._sbTemp.AppendFormat("{0} := {1};\r\n", stArrName, stVarName);
                this._sbTemp.Append(SourcePositionTool.EmptyPositionPragma);

                GenerateArrayLoopEnd(arrDim);
            }


            /// <summary>
            /// Gets the ElreVia language model snippet for the FillDescription body.
            /// </summary>
            private string FillDescriptionBodyGE359
            {
                get 
                {
                    this.Clear();
                    // A capacity estimate of about 800 characters per variable avoids repeated
                    // buffer growth.
                    this._sbTemp.EnsureCapacity(800 * this._obj.Variables.Count);

                    // test for name issues
                    if (this._obj.MetaObject.Name.Length > 80)
                    {
                        string errorInfo = Strings.RecipeDefinitionNameTooLong_Error;
                        errorInfo = string.Format(Strings.RecipeDefinitionNameTooLong_Error, this._obj.MetaObject.Name);
                        this._sbTemp.AppendFormat("{0}{{error '{1}' show_compile}}", this._obj.MessageGuidPragma, errorInfo);
                    }

                    this._sbTemp.AppendFormat("{0}", this._obj.MessageGuidPragma);
                    // Guards against a description sized for a different variable count; the
                    // generated method returns FALSE, its default, before any write.
                    this._sbTemp.AppendFormat("IF desc.data.iDataCount <> {0} OR desc.data.pData = 0 THEN\r\n{1}RETURN;\r\nEND_IF\r\n", this._obj.Variables.Count, LanguageModelUtilities.GetOptionalLogOutput(this._obj.MetaObject.Name, "Invalid RecipeDescription structure given in FillDescription"));
                    // The result is set TRUE only after the count and pointer check passed.
                    this._sbTemp.AppendFormat("{0} := TRUE;\r\n", Methods.FillDescription);
                    this._sbTemp.AppendFormat("desc.stName := {0};\r\n", RecipeDefinitionObject.LanguageModelHelper.NAMEVAR);


                    // Sets safe defaults for every slot first, so array elements skipped in the
                    // per-variable loop still have valid name, comment and limit fields; with zero
                    // variables this loop becomes 0 TO -1 and does nothing.
                    this._sbTemp.AppendFormat("FOR diIndex := 0 TO {0} DO\r\n", (this._obj.Variables.Count - 1));
                    this._sbTemp.Append("\tdesc.descData.pData^[diIndex].pstName := ADR('');\r\n");
                    this._sbTemp.Append("\tdesc.descData.pData^[diIndex].MinValue.pData := 0;\r\n");
                    this._sbTemp.AppendFormat("\tdesc.descData.pData^[diIndex].MinValue.typeof := {0}.TYPE_NONE;\r\n", this._identifiers.IEC_DataType);
                    this._sbTemp.Append("\tdesc.descData.pData^[diIndex].MaxValue.pData := 0;\r\n");
                    this._sbTemp.AppendFormat("\tdesc.descData.pData^[diIndex].MaxValue.typeof := {0}.TYPE_NONE;\r\n", this._identifiers.IEC_DataType);
                    this._sbTemp.AppendFormat("\tdesc.descData.pData^[diIndex].pstComment := ADR('');\r\n", new object[] { });
                    this._sbTemp.Append("END_FOR\r\n");


                    Hashtable htArrayVars = new Hashtable();
                    IRecipeVariableList vars = this._obj.Variables;
                    // This walk repeats the node search of RecipeInterfaceGE359 over the same
                    // list, so it folds exactly the arrays declared there; SetArrayGenerationState
                    // asserts that the parent was declared.
                    IRecipeVariableTreeTableNode varNodePreviosPrev = null;

                    for (int i = 0; i < vars.Count; i++)
                    {
                        IRecipeVariable var = vars[i];
                        SourcePositionTool varPosTool = SourcePositionTool.CreateForVariable(var, VariablePositionInfo.Type);

                        IRecipeVariable3 var3 = var as IRecipeVariable3;
                        IRecipeVariableTreeTableNode varNode = null;
                        bool bArrayVar = false;

                        if (var3 != null)
                        {
                            bArrayVar = this.FindNodeAndCheckForArrayVariable(i, ref varNode, ref varNodePreviosPrev, var3);
                        }

                        // The newer type rule is always used here, so the TYPE_ constant gets
                        // STRING or WSTRING without the length, e.g. STRING(80) gives TYPE_STRING.
                        string stType = AdaptStringTypes(var.TypeAsString, true);

                        if (!bArrayVar)
                        {
                            // The slot points at the copy, not at the value var_i that Write
                            // transfers, e.g. slot 3 gets ADR(var_3_copy) and SIZEOF(var_3_copy).
                            this._sbTemp.AppendFormat("desc.data.pData^[{0}].value.pData := ADR({1});\r\n", i, RecipeDefinitionObject.LanguageModelHelper.CopyVarName(i));
                            this._sbTemp.AppendFormat("{0}desc.data.pData^[{1}].value.typeof := {3}.TYPE_{2};\r\n", varPosTool.PositionPragma, i, stType, _identifiers.IEC_DataType);
                            this._sbTemp.AppendFormat("desc.data.pData^[{0}].value.size := SIZEOF({1});\r\n", i, RecipeDefinitionObject.LanguageModelHelper.CopyVarName(i));
                        }

                        // create code to fill rootnode[n].descData.pdata^[].stvarname
                        string stAdrName = string.Format("desc.descData.pData^[{0}].pstVarName", i);

                        // Array elements are written once per parent by a loop; later elements of
                        // the same parent add nothing here.
                        if (bArrayVar)
                        {
                            if (htArrayVars.ContainsKey(varNode.RecipeVariableParent) == false)
                            {
                                SetArrayGenerationState(i, varNode, var3);
                                GenerateArrayLoopFillDescription(varNode, i, stType);
                                htArrayVars.Add(varNode.RecipeVariableParent, null);
                            }
                        }
                        else
                        {
                            // Plain variables point pstVarName at a literal of their path; folded
                            // elements got their names from the loop.
                            this._sbTemp.AppendFormat("{0} := ADR('{1}');\r\n", stAdrName, var.VariableName);
                        }

                        // Comments and display names replace the empty defaults from the first
                        // loop only when present.
                        if (var is IRecipeVariable2 && !String.IsNullOrEmpty(((IRecipeVariable2)var).Comment))
                        {
                            string stAdrComments = string.Format("desc.descData.pData^[{0}].pstComment", i);
                            this._sbTemp.AppendLine(
                                String.Format("{0}{1} := ADR('{2}');\r\n", varPosTool.PositionPragma, stAdrComments, ((IRecipeVariable2)var).Comment));
                        }

                        if (!string.IsNullOrEmpty(var.Name))
                        {
                            this._sbTemp.AppendFormat("{0}desc.descData.pData^[{1}].pstName := ADR('{2}');\r\n", varPosTool.PositionPragma, i, var.Name);
                        }

                        IRecipeVariableBoundaries limits = var.Boundaries;
                        if (limits != null && limits.LowerBound != null && limits.LowerBound.Length > 0)
                        {
                            string stValue = string.Empty;

                            // A limit naming a variable is referenced by address; a literal is
                            // stored into the generated min/max variable through the type pointer.
                            if (IsVariable(limits.LowerBound, ref stValue, var.TypeAsString))
                            {
                                this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MinValue.pData := {1};\r\n", i, stValue);
                                this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MinValue.typeof := {2}.TYPE_{1};\r\n", i, stType, this._identifiers.IEC_DataType);
                            }
                            else
                            {
                                // The per-index name is replaced by the per-type pointer, e.g.
                                // pvar_INT for an INT variable, which RecipeInterfaceGE359
                                // declares in the function block for limited variables from 33_1.
                                string stTempVarName = RecipeDefinitionObject.LanguageModelHelper.TempPointerName(i);
                                if (_htTypePointers.ContainsKey(var.TypeAsString) == false)
                                {
                                    _htTypePointers.Add(var.TypeAsString, RecipeDefinitionObject.LanguageModelHelper.TempPointerTypeName(var.TypeAsString));
                                }
                                stTempVarName = (string)_htTypePointers[vars[i].TypeAsString];

                                this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MinValue.pData := ADR({1});\r\n", i, RecipeDefinitionObject.LanguageModelHelper.MinVarName(i));
                                this._sbTemp.AppendFormat("{0}desc.descData.pData^[{1}].MinValue.typeof := {3}.TYPE_{2};\r\n", varPosTool.PositionPragma, i, stType, this._identifiers.IEC_DataType);
                                // The pointer first takes the slot's MinValue address, which is
                                // ADR(var_i_min), and GenerateAssignAddress then stores the
                                // literal through it, e.g. pvar_INT^ := 10;, so var_i_min holds
                                // the limit.
                                this._sbTemp.AppendFormat("{0} := desc.descData.pData^[{1}].MinValue.pData;\r\n", stTempVarName, i);
                                GenerateAssignAddress(limits.LowerBound, stTempVarName, var.TypeAsString);
                            }
                        }

                        if (limits != null && limits.UpperBound != null && limits.UpperBound.Length > 0)
                        {
                            string stValue = string.Empty;

                            if (IsVariable(limits.UpperBound, ref stValue, var.TypeAsString))
                            {
                                this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MaxValue.pData := {1};\r\n", i, stValue);
                                this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MaxValue.typeof := {2}.TYPE_{1};\r\n", i, stType, this._identifiers.IEC_DataType);
                            }
                            else
                            {
                                string stTempVarName = RecipeDefinitionObject.LanguageModelHelper.TempPointerName(i);
                                if (_htTypePointers.ContainsKey(var.TypeAsString) == false)
                                {
                                    _htTypePointers.Add(var.TypeAsString, RecipeDefinitionObject.LanguageModelHelper.TempPointerTypeName(var.TypeAsString));
                                }
                                stTempVarName = (string)_htTypePointers[vars[i].TypeAsString];

                                this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MaxValue.pData := ADR({1});\r\n", i, RecipeDefinitionObject.LanguageModelHelper.MaxVarName(i));
                                this._sbTemp.AppendFormat("{0}desc.descData.pData^[{1}].MaxValue.typeof := {3}.TYPE_{2};\r\n", varPosTool.PositionPragma, i, stType, this._identifiers.IEC_DataType);
                                this._sbTemp.AppendFormat("{0} := desc.descData.pData^[{1}].MaxValue.pData;\r\n", stTempVarName, i);
                                GenerateAssignAddress(limits.UpperBound, stTempVarName, var.TypeAsString);
                            }
                        }

                        this._sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
                    }



                    // Initialize typeof variable for optimized code generation
                    this._sbTemp.AppendFormat("FOR diIndex := 0 TO {0} DO\r\n", (this._obj.Variables.Count - 1));
                    // Runs last so the type field reflects the value type already written for
                    // every slot, including array elements.
                    this._sbTemp.Append("desc.descData.pData^[diIndex].typeof := desc.data.pData^[diIndex].value.typeof;\r\n");
                    this._sbTemp.Append("END_FOR\r\n");


                    return this._sbTemp.ToString(); 
                }
            }

            /// <summary>
            /// Gets the ElreVia language model snippet for the FillDescription body.
            /// </summary>
            public string FillDescriptionBody
            {
                get
                {
                    if (CompilerVersions.GE_V35_9)
                    {
                        return this.FillDescriptionBodyGE359;
                    }

                    Clear();
                    _sbTemp.EnsureCapacity(800 * _obj.Variables.Count);
                    // Version 3.3.0.10 or newer
                    bool bNewVersion = CompilerVersions.GE_33_0_10;
                    // test for name issues
                    if (CompilerVersions.GE_V35_6 && _obj.MetaObject.Name.Length > 80)
                    {
                        // On this path the name-length error exists only from 3.5.6 on, while the
                        // GE359 path always adds it.
                        string errorInfo = Strings.RecipeDefinitionNameTooLong_Error;
                        errorInfo = string.Format(Strings.RecipeDefinitionNameTooLong_Error, _obj.MetaObject.Name);
                        _sbTemp.AppendFormat("{0}{{error '{1}' show_compile}}", this._obj.MessageGuidPragma, errorInfo);
                    }

                    _sbTemp.AppendFormat("{0}", this._obj.MessageGuidPragma);
                    _sbTemp.AppendFormat("IF desc.data.iDataCount <> {0} OR desc.data.pData = 0 THEN\r\n{1}RETURN;\r\nEND_IF\r\n", _obj.Variables.Count, LanguageModelUtilities.GetOptionalLogOutput(this._obj.MetaObject.Name, "Invalid RecipeDescription structure given in FillDescription"));
                    _sbTemp.AppendFormat("{0} := TRUE;\r\n", Methods.FillDescription);
                    _sbTemp.AppendFormat("desc.stName := {0};\r\n", LanguageModelHelper.NAMEVAR);

                    IRecipeVariableList vars = _obj.Variables;
                    for (int i = 0; i < vars.Count; i++)
                    {
                        IRecipeVariable var = vars[i];
                        SourcePositionTool varPosTool = SourcePositionTool.CreateForVariable(var, VariablePositionInfo.Type);

                        // Older path: every variable gets its own slot code, with no array folding
                        // and no defaults loop, so each slot's limits are set explicitly below, to
                        // 0 and TYPE_NONE when there is none.
                        _sbTemp.AppendFormat("desc.data.pData^[{0}].value.pData := ADR({1});\r\n", i, LanguageModelHelper.CopyVarName(i));
                        string stType = AdaptStringTypes(var.TypeAsString, bNewVersion);
                        _sbTemp.AppendFormat("{0}desc.data.pData^[{1}].value.typeof := {3}.TYPE_{2};\r\n", varPosTool.PositionPragma, i, stType, this._identifiers.IEC_DataType);
                        // The size field is set only when the controller library defines the
                        // matching version variable, so older libraries still compile.
                        if (bNewVersion)
                        {
                            this._sbTemp.AppendLine(String.Format("\r\n{{IF defined(variable:{0})}}\r\n\tdesc.data.pData^[{1}].value.size := SIZEOF({2});\r\n{{END_IF}}\r\n",
                                                                 _identifiers.RecipeManager_Version_AtLeast_3_3_0_10, i,
                                                                 LanguageModelHelper.CopyVarName(i)));
                        }

                        // create code to fill rootnode[n].descData.pdata^[].stvarname
                        if (CompilerVersions.GE_32_1_1)
                        {
                            string stAdrName = string.Format("desc.descData.pData^[{0}].stVarName", i);
                            string stAdrNamePointer = string.Format("desc.descData.pData^[{0}].pstVarName", i);
                            this._sbTemp.AppendLine(String.Format("{0}\r\n{{IF defined(variable:{4})}}\r\n\t{1} := ADR('{2}');\r\n\t{5}(pstDest := ADR({3}), pstSrc := {1}, diDestSize := SIZEOF({3}));\r\n{{ELSE}}\r\n\t{3} := '{2}';\r\n{{END_IF}}",
                                                                 varPosTool.PositionPragma, stAdrNamePointer, var.VariableName,
                                                                 stAdrName, _identifiers.RecipeManager_Version_AtLeast_3_2_0_1,
                                                                 _identifiers.RecipePStrnCpy));
                        }
                        else
                        {
                            this._sbTemp.AppendFormat("{0}desc.descData.pData^[{1}].stVarName := '{2}';\r\n", varPosTool.PositionPragma, i, var.VariableName);
                        }

                        if (CompilerVersions.GE_33 && var is IRecipeVariable2)
                        {
                            string stAdrComments = string.Format("desc.descData.pData^[{0}].pstComment", i);
                            this._sbTemp.AppendLine(String.Format("{0}\r\n{{IF defined(variable:{3})}}\r\n\t{1} := ADR('{2}');\r\n{{END_IF}}",
                                                                 varPosTool.PositionPragma, stAdrComments, ((IRecipeVariable2) var).Comment,
                                                                 _identifiers.RecipeManager_Version_AtLeast_3_2_0_2));
                        }

                        this._sbTemp.AppendFormat("{0}desc.descData.pData^[{1}].stName := '{2}';\r\n", varPosTool.PositionPragma, i, var.Name);
                        // The slot's type field is set per variable here; the GE359 path copies it
                        // from the value types in one loop at the end instead.
                        this._sbTemp.AppendFormat("{0}desc.descData.pData^[{1}].typeof := {3}.TYPE_{2};\r\n", varPosTool.PositionPragma, i, stType, this._identifiers.IEC_DataType);

                        IRecipeVariableBoundaries limits = var.Boundaries;
                        if (limits != null && limits.LowerBound != null && limits.LowerBound.Length > 0)
                        {
                            string stValue = string.Empty;
                            // Address references for variable limits exist only from 33; older
                            // compilers always use the generated min/max variable.
                            if (IsVariable(limits.LowerBound, ref stValue, var.TypeAsString) && CompilerVersions.GE_33)
                            {
                                this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MinValue.pData := {1};\r\n", i, stValue);
                                this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MinValue.typeof := {2}.TYPE_{1};\r\n", i, stType, this._identifiers.IEC_DataType);
                            }
                            else
                            {
                                string stTempVarName = LanguageModelHelper.TempPointerName(i);
                                // Before 33_1 the per-index pointer pvar_i is used, the name
                                // RecipeInterface declares for each limited variable on those
                                // compilers.
                                if (CompilerVersions.GE_33_1)
                                {
                                    if (_htTypePointers.ContainsKey(var.TypeAsString) == false)
                                    {
                                        _htTypePointers.Add(var.TypeAsString, RecipeDefinitionObject.LanguageModelHelper.TempPointerTypeName(var.TypeAsString));
                                    }
                                    stTempVarName = (string)_htTypePointers[vars[i].TypeAsString];
                                }
                                
                                this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MinValue.pData := ADR({1});\r\n", i, LanguageModelHelper.MinVarName(i));
                                this._sbTemp.AppendFormat("{0}desc.descData.pData^[{1}].MinValue.typeof := {3}.TYPE_{2};\r\n", varPosTool.PositionPragma, i, stType, this._identifiers.IEC_DataType);
                                this._sbTemp.AppendFormat("{0} := desc.descData.pData^[{1}].MinValue.pData;\r\n", stTempVarName, i);
                                GenerateAssignAddress(limits.LowerBound, stTempVarName, var.TypeAsString);
                            }
                        }
                        else
                        {
                            this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MinValue.pData := 0;\r\n", i);
                            this._sbTemp.AppendFormat("{0}desc.descData.pData^[{1}].MinValue.typeof := {2}.TYPE_NONE;\r\n", varPosTool.PositionPragma, i, this._identifiers.IEC_DataType);
                        }

                        if (limits != null && limits.UpperBound != null && limits.UpperBound.Length > 0)
                        {
                            string stValue = string.Empty;
                            if (IsVariable(limits.UpperBound, ref stValue, var.TypeAsString) && CompilerVersions.GE_33)
                            {
                                this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MaxValue.pData := {1};\r\n", i, stValue);
                                this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MaxValue.typeof := {2}.TYPE_{1};\r\n", i, stType, this._identifiers.IEC_DataType);
                            }
                            else
                            {
                                string stTempVarName = LanguageModelHelper.TempPointerName(i);
                                if (CompilerVersions.GE_33_1)
                                {
                                    if (_htTypePointers.ContainsKey(var.TypeAsString) == false)
                                    {
                                        _htTypePointers.Add(var.TypeAsString, RecipeDefinitionObject.LanguageModelHelper.TempPointerTypeName(var.TypeAsString));
                                    }
                                    stTempVarName = (string)_htTypePointers[vars[i].TypeAsString];
                                }

                                this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MaxValue.pData := ADR({1});\r\n", i, LanguageModelHelper.MaxVarName(i));
                                this._sbTemp.AppendFormat("{0}desc.descData.pData^[{1}].MaxValue.typeof := {3}.TYPE_{2};\r\n", varPosTool.PositionPragma, i, stType, this._identifiers.IEC_DataType);
                                this._sbTemp.AppendFormat("{0} := desc.descData.pData^[{1}].MaxValue.pData;\r\n", stTempVarName, i);
                                GenerateAssignAddress(limits.UpperBound, stTempVarName, var.TypeAsString);
                            }
                        }
                        else
                        {
                            this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MaxValue.pData := 0;\r\n", i);
                            this._sbTemp.AppendFormat("{0}desc.descData.pData^[{1}].MaxValue.typeof := {2}.TYPE_NONE;\r\n", varPosTool.PositionPragma, i, this._identifiers.IEC_DataType);
                        }

                        this._sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
                    }
                    return this._sbTemp.ToString();
                }
            }

            /// <summary>
            /// Returns true if the string is really a variable name.
            /// </summary>
            /// <param name="stValue"></param>
            /// <param name="stToGenerate">Determinates, how the variable must be accessed. Depends on a referenze or not.</param>
            private bool IsVariable(string stValue, ref string stToGenerate, string stForcedType)
            {
                Debug.Assert(stValue != null);
                bool bRet = false;

                // Anything not resolving to a variable-like expression, e.g. a literal like 10, is
                // treated as a value.
                IExpressionInfo info = GetExpressionInfo(stValue, this._obj.ApplicationGuid, this._obj._metaObject.ObjectGuid);
                if (info != null && info.Expression != null)
                {
                    // Only access-like expressions count, such as a plain name, a member access,
                    // an index access, a global-scope access or a dereference; literals and other
                    // expressions give false.
                    if (info.Expression is IVariableExpression || info.Expression is ICompoAccessExpression || info.Expression is IIndexAccessExpression || info.Expression is IGlobalScopeExpression || info.Expression is IDeRefAccessExpression)
                    {
                        // Reference-typed variables need REFERENCE_TO_POINTER, because ADR would
                        // yield the reference's own address.
                        bool bReference = info.Type != null && info.Type is IReferenceType;

                        if (bReference)
                        {
                            stToGenerate = string.Format("REFERENCE_TO_POINTER({0})", stValue);
                        }
                        else
                        {
                            stToGenerate = string.Format("ADR({0})", stValue);
                        }

                        bRet = true;
                    }
                }
                return bRet;
            }

            private void GenerateAssignAddress(string stValue, string stTempPointerVar, string stForcedType)
            {
                Debug.Assert(stValue != null);
                // The limit is resolved the same way as in IsVariable; for access expressions the
                // pointer receives the address, e.g. pvar_INT := ADR(x);, otherwise the value is
                // stored through the pointer.
                IExpressionInfo info = GetExpressionInfo(stValue, this._obj.ApplicationGuid, this._obj._metaObject.ObjectGuid);
                if (info != null && info.Expression != null)
                {
                    if (info.Expression is IVariableExpression || info.Expression is ICompoAccessExpression || info.Expression is IIndexAccessExpression || info.Expression is IGlobalScopeExpression || info.Expression is IDeRefAccessExpression)
                    {
                        bool bReference = info.Type != null && info.Type is IReferenceType;

                        if (bReference)
                        {
                            this._sbTemp.AppendFormat("{0} := REFERENCE_TO_POINTER({1});", stTempPointerVar, stValue);
                        }
                        else
                        {
                            this._sbTemp.AppendFormat("{0} := ADR({1});", stTempPointerVar, stValue);
                        }
                    }
                    else
                    {
                        // For literals the value is stored through the pointer; an expression
                        // whose type cannot be resolved emits nothing.
                        if (info.Type != null)
                        {
                            this._sbTemp.AppendFormat("{0}^ := {1};\r\n", stTempPointerVar, stValue);
                        }
                    }
                }
            }

            /// <summary>
            /// Created once, with empty text, when the class is first used;
            /// GetDataserverPrefixStringIfPossible gives it each path before scanning.
            /// </summary>
            private static IScanner s_Scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);

            /// <summary>
            /// Brackets, caret and dot are removed so a string length expression can become part of
            /// an identifier.
            /// </summary>
            private static string[] s_stCharsToReplaceInExpressions = new string[] { "(", ")", "[", "]", "^", "." };

            public static IExpressionInfo GetExpressionInfo(string stExpr, Guid gdApplication, Guid gdSign)
            {
                // Empty text, or no precompile context for the application, gives null; IsVariable
                // then returns false and GenerateAssignAddress adds nothing.
                if (stExpr == null || stExpr.Length == 0)
                {
                    return null;
                }
                IPreCompileContext context = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdApplication);
                if (context == null)
                {
                    return null;
                }
                // Any failure while resolving the expression counts as "not resolvable" and
                // returns null.
                try
                {
                    // Resolved for the object whose guid is passed; the callers here pass the
                    // recipe definition's own guid.
                    return context.GetExpressionInfo(gdSign, stExpr);
                }
                catch
                {
                    return null;
                }
            }

            /// <summary>
            /// Gets the ElreVia language model snippet for the Read interface.
            /// </summary>
            public string ReadInterface
            {
                get 
                {
                    this.Clear();
                    string loopCounter = string.Empty;
                    // From 3.5.9 the loop counters are declared for the folded-array loops of
                    // ReadBody; udiTemp, declared always, receives the data-server exchange
                    // result.
                    if (CompilerVersions.GE_V35_9)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append("diIndex : DINT;\r\n");
                        sb.Append("diIndex1 : DINT;\r\n");
                        sb.Append("diIndex2 : DINT;\r\n");
                        sb.Append("diIndex3 : DINT;\r\n");
                        loopCounter = sb.ToString();
                        this._sbTemp.Append("{attribute 'no_check'}");
                    }
                    this._sbTemp.AppendFormat("{0}METHOD Read : BOOL\r\nVAR_INPUT\r\nEND_VAR\r\nVAR\r\n\tudiTemp : UDINT;{1}\r\nEND_VAR\r\n", this._obj.MessageGuidPragma, loopCounter);
                    return this._sbTemp.ToString();
                }
            }

            /// <summary>
            /// Gets the ElreVia language model snippet for the Read body.
            /// </summary>
            /// <param name="stDSPrgName">dataserver program name</param>
            public string ReadBody(string stDSPrgName)
            {
                this.Clear();
                this._sbTemp.AppendFormat("{0}", this._obj.MessageGuidPragma);
                this._sbTemp.Append("{implicit on}\r\n");

                // Data-server code is generated only when the compiler supports it and at least
                // one variable has a three-part prefix.
                bool bGenerateDsCode = Common.CompilerVersionIncludesDataServerAwareness;
                bool bHasDataServerVariables = this.GetDataserverVariableCandidates(this._obj.Variables).Length != 0;    // amount of variables with dataserver tag
                // The data-server check wraps all reads below in IF udiTemp = 0, closed after the
                // loop; udiTemp stays 0 when no exchange code is compiled in.
                if (bGenerateDsCode && bHasDataServerVariables)
                {
                    this._sbTemp.AppendLine(string.Format(
"\r\n{{IF defined(variable:g_DataServer)}}\r\n\t{{implicit on}}\r\n\t\t{{IF NOT (defined(variable:__DATASERVER_VERSION_3_2_0_1) AND defined(variable:DSD_STANDARDMONITORING_VERSION_ATLEAST_3_2_0_1))}}\r\n\t\t\t{{warning '{3}' show_compile}}\r\n\t\t{{END_IF}}\r\n\t{{implicit off}}\r\n\t{{IF NOT defined(variable:{4})}}\r\n\t\t{{warning '{0}' show_compile}}\r\n\t{{ELSE}}\r\n\t\t{{implicit on}}\r\n\t\t{1}();\r\n        {{IF defined(variable:{6})}}\r\n\t\t    udiTemp := {5}({1}.{2}, FALSE, g_RecipeManager, g_DataServer);\r\n        {{ELSE}}\r\n            udiTemp := {5}({1}.{2}, FALSE);\r\n        {{END_IF}}\r\n\t\t{{implicit off}}\r\n\t{{END_IF}}\r\n{{END_IF}}\r\nIF udiTemp = 0 THEN\r\n",
                            Strings.NoDataServerSupport_Warning, stDSPrgName,
                            RemoteVarsStructName
                            ,Strings.NoDataServerSupportDueToDsLibs_Warning, _identifiers.RecipeManager_Version_AtLeast_3_2_0_0,
                                                                _identifiers.RecipeDoDataServerExchange,
                                                                _identifiers.RecipeManager_Version_AtLeast_3_3_0_0));
                }

                bool bHandledVarAvailable = false;
                Dictionary<string, IRecipeVariable> handledVarDictionary = null;
                Dictionary<string, object> vars = null;
                List<IRecipeVariable> duplicateVars = null;
                // Duplicate detection exists only from 35_5; before that the three collections
                // stay null and bHandledVarAvailable guards every use of them.
                if (CompilerVersions.GE_35_5)
                {
                    bHandledVarAvailable = true;
                    handledVarDictionary = new Dictionary<string, IRecipeVariable>();
                    vars = new Dictionary<string, object>();
                    duplicateVars = new List<IRecipeVariable>();
                }
                // read values
                IRecipeVariableList rvLst = this._obj.Variables;
                Hashtable htArrayVars = new Hashtable();
                IRecipeVariableTreeTableNode varNodePreviosPrev = null;

                // The same node walk as the other GE359 generators, so each folded array is read
                // by one loop.
                for (int i = 0; i < rvLst.Count; i++)
                {
                    IRecipeVariable var = rvLst[i];
                    IRecipeVariable3 var3 = var as IRecipeVariable3;
                    IRecipeVariableTreeTableNode varNode = null;
                    bool bArrayVar = false;
                    if (var3 != null)
                    {
                        bArrayVar = this.FindNodeAndCheckForArrayVariable(i, ref varNode, ref varNodePreviosPrev, var3);
                    }

                    SourcePositionTool varPosTool = SourcePositionTool.CreateForVariable(var, VariablePositionInfo.VarName);

                    if (bArrayVar)
                    {
                        if (htArrayVars.ContainsKey(varNode.RecipeVariableParent) == false)
                        {
                            SetArrayGenerationState(i, varNode, var3);
                            GenerateArrayLoopRead(varNode);
                            htArrayVars.Add(varNode.RecipeVariableParent, null);
                        }
                    }
                    else
                    {
                        // A plain read gives value and copy the current value, e.g. var_2 :=
                        // var_2_copy := app.x;.
                        this._sbTemp.AppendFormat("{0}{1} := {2} := {3};\r\n", varPosTool.PositionPragma, RecipeDefinitionObject.LanguageModelHelper.VarName(i), RecipeDefinitionObject.LanguageModelHelper.CopyVarName(i), var.VariableName);
                        this._sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
                    }

                    if (bHandledVarAvailable)
                    {
                        // The first occurrence of each variable name is kept; later ones are
                        // collected as duplicates for warnings.
                        if (!handledVarDictionary.ContainsKey(var.VariableName))
                        {
                            handledVarDictionary.Add(var.VariableName, var);
                        }
                        else
                        {
                            duplicateVars.Add(var);
                            // vars serves as a set of duplicated names, each added once however
                            // often it repeats.
                            if (!vars.ContainsKey(var.VariableName))
                            {
                                vars.Add(var.VariableName, null);
                            }
                        }
                    }
                }
                
                // first variable includes "if"
                if (bGenerateDsCode && bHasDataServerVariables)
                {
                    this._sbTemp.AppendLine("END_IF");  //end dataserver check 
                }

                if (bHandledVarAvailable)
                {
                    // add the first occurrence of every duplicated variable too
                    foreach (KeyValuePair<string, object> pair in vars)
                    {
                        // Example with x at list indices 1, 4 and 6: the loop above collected 4
                        // and 6, this adds 1, giving 4, 6, 1; the reversal below turns it into 1,
                        // 6, 4.
                        IRecipeVariable temp = null;
                        if (handledVarDictionary.TryGetValue(pair.Key, out temp))
                        {
                            duplicateVars.Add(temp);
                        }
                    }

                    //bring variables in right order (not in ref order)
                    duplicateVars.Reverse();

                    //right order process
                    foreach (IRecipeVariable currVar in duplicateVars)
                    {
                        // This cast assumes the parent is an IRecipeManObject3; any other parent
                        // throws a null reference below.
                        IRecipeManObject3 pRecipeManager = APEnvironment.ObjectMgr.GetObjectToRead(this._obj._metaObject.ProjectHandle, this._obj._metaObject.ParentObjectGuid).Object as IRecipeManObject3;
                        SourcePositionTool varPosTool = SourcePositionTool.CreateForVariable(currVar, VariablePositionInfo.VarName);
                        string stWarning = string.Format(Strings.Recipes_VariableDuplicate_Warning, currVar.VariableName, this._obj._metaObject.Name);

                        // Warnings are written only when the parent recipe manager keeps its
                        // recipes in the controller; the parent is read again for each duplicate.
                        if (pRecipeManager.RecipesInPlc)
                        {
                            this._sbTemp.AppendFormat("{0}{{warning '{1}' show_compile}}", varPosTool.PositionPragma, stWarning);
                        }
                    }
                }
                this._sbTemp.Append("{implicit off}\r\n");

                return this._sbTemp.ToString();
            }

            /// <summary>
            /// Gets the ElreVia Language Model for the Write interface.
            /// </summary>
            public string WriteInterface
            {
                get
                {
                    this.Clear();
                    string loopCounter = string.Empty;
                    // The same counters as in ReadInterface, for the folded-array loops of
                    // WriteBody; Write has no udiTemp.
                    if (CompilerVersions.GE_V35_9)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append("\r\ndiIndex : DINT;\r\n");
                        sb.Append("diIndex1 : DINT;\r\n");
                        sb.Append("diIndex2 : DINT;\r\n");
                        sb.Append("diIndex3 : DINT;\r\n");
                        loopCounter = sb.ToString();
                        this._sbTemp.Append("{attribute 'no_check'}");
                    }
                    this._sbTemp.AppendFormat("{0}METHOD Write : BOOL\r\nVAR_INPUT\r\nEND_VAR\r\nVAR{1}\r\nEND_VAR\r\n", this._obj.MessageGuidPragma, loopCounter);
                    return this._sbTemp.ToString();
                }
            }

            /// <summary>
            /// Gets the ElreVia language model snippet for the Write body.
            /// </summary>
            /// <param name="stDSPrgName">dataserver program name</param>
            public string WriteBody(string stDSPrgName)
            {
                this.Clear();
                this._sbTemp.AppendFormat("{0}", this._obj.MessageGuidPragma);
                this._sbTemp.Append("{implicit on}\r\n");

                // write values
                IRecipeVariableList rvLst = this._obj.Variables;
                Hashtable htArrayVars = new Hashtable();
                IRecipeVariableTreeTableNode varNodePreviosPrev = null;

                for (int i = 0; i < rvLst.Count; i++)
                {
                    IRecipeVariable var = rvLst[i];
                    SourcePositionTool varPosTool = SourcePositionTool.CreateForVariable(var, VariablePositionInfo.VarName);

                    bool bLimitLowerBorder = false;
                    bool bLimitUpperBorder = false;

                    if (var.Boundaries != null)
                    {
                        bLimitLowerBorder = (var.Boundaries.LowerBound != null && var.Boundaries.LowerBound.Length > 0);
                        bLimitUpperBorder = (var.Boundaries.UpperBound != null && var.Boundaries.UpperBound.Length > 0);
                    }

                    IRecipeVariable3 var3 = var as IRecipeVariable3;
                    IRecipeVariableTreeTableNode varNode = null;
                    bool bArrayVar = false;
                    if (var3 != null)
                    {
                        bArrayVar = this.FindNodeAndCheckForArrayVariable(i, ref varNode, ref varNodePreviosPrev, var3);
                    }

                    string stWriteCode = string.Format(
@"{0}{1} ", varPosTool.PositionPragma, var.VariableName);
                    string rightSideCode = RecipeDefinitionObject.LanguageModelHelper.VarName(i);

                    // The limit flags are recomputed here with the same result as above.
                    if (var.Boundaries != null)
                    {
                        bLimitLowerBorder = (var.Boundaries.LowerBound != null && var.Boundaries.LowerBound.Length > 0);
                        bLimitUpperBorder = (var.Boundaries.UpperBound != null && var.Boundaries.UpperBound.Length > 0);

                        SourcePositionTool varMinPosTool = SourcePositionTool.CreateForVariable(var, VariablePositionInfo.MinBoundary);
                        SourcePositionTool varMaxPosTool = SourcePositionTool.CreateForVariable(var, VariablePositionInfo.MaxBoundary);

                        if (bLimitLowerBorder && bLimitUpperBorder)
                        {
                            // Check, if bounds are outside of limits
                            string stLimitCodeCheck = string.Empty;
                            // When MinMaxChecker rejects the pair, a warning is placed at the
                            // lower bound's position, using the checker's text or the generic
                            // invalid-limits message; the clamp is generated either way.
                            if (!(MinMaxChecker.IsMinMaxInLimits(
                                var.Boundaries.UpperBound, var.Boundaries.LowerBound, var.Boundaries.Type, ref stLimitCodeCheck)))
                            {
                                if (string.IsNullOrEmpty(stLimitCodeCheck))
                                {
                                    stLimitCodeCheck = string.Format(Strings.InvalidLimits_Error, var.VariableName);
                                }
                                this._sbTemp.AppendFormat("{0}", varMinPosTool.PositionPragma);
                                this._sbTemp.AppendFormat("{{warning '{0}' show_compile}}", stLimitCodeCheck);
                            }

                            // LIMIT clamps the value written back, e.g. LIMIT(0, var_3, 100) keeps
                            // writes within 0..100.
                            rightSideCode = string.Format(
                                @"LIMIT({0}{1}{2}, {3}, {4}{5}{2})",
                                varMinPosTool.PositionPragma, var.Boundaries.LowerBound, SourcePositionTool.EmptyPositionPragma,
                                rightSideCode, varMaxPosTool.PositionPragma, var.Boundaries.UpperBound);
                        }
                        else if (bLimitLowerBorder)
                        {
                            // With one bound only, MAX keeps the written value at or above the
                            // lower bound, e.g. MAX(0, var_3), and MIN below likewise caps it at
                            // the upper bound.
                            rightSideCode = string.Format(
                                @"MAX({0}{1}{2}, {3})",
                                varMinPosTool.PositionPragma,
                                var.Boundaries.LowerBound,
                                SourcePositionTool.EmptyPositionPragma,
                                rightSideCode);
                        }
                        else if (bLimitUpperBorder)
                        {
                            rightSideCode = string.Format(
                                @"MIN({0}{1}{2}, {3})",
                                varMaxPosTool.PositionPragma,
                                var.Boundaries.UpperBound,
                                SourcePositionTool.EmptyPositionPragma,
                                rightSideCode);
                        }
                    }

                    // Arrays never have limits because IsArrayVariable rejects limited variables,
                    // so the loop write needs no clamping.
                    if (bArrayVar)
                    {
                        if (htArrayVars.ContainsKey(varNode.RecipeVariableParent) == false)
                        {
                            SetArrayGenerationState(i, varNode, var3);
                            GenerateArrayLoopWrite(varNode);
                            htArrayVars.Add(varNode.RecipeVariableParent, null);
                        }
                    }
                    else
                    {
                        this._sbTemp.AppendFormat("{0} := {1};\r\n", stWriteCode, rightSideCode);
                    }
                    this._sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
                }
                
                // write values via data server
                bool bGenerateDsCode = Common.CompilerVersionIncludesDataServerAwareness;
                bool bHasDataServerVariables = this.GetDataserverVariableCandidates(this._obj.Variables).Length != 0;    // amount of variables with dataserver tag
                {
                    // Data-server writes run after all direct writes, with TRUE marking the write
                    // direction.
                    if (bGenerateDsCode && bHasDataServerVariables)
                    {
                        this._sbTemp.AppendLine(string.Format(
"\r\n{{IF defined(variable:g_DataServer)}}\r\n\t{{IF defined(variable:{2})}}\r\n\t\t{{implicit on}}\r\n\t\t{0}();\r\n        {{IF defined(variable:{4})}}\r\n\t\t    {3}({0}.{1}, TRUE, g_RecipeManager, g_DataServer);\r\n        {{ELSE}}\r\n            {3}({0}.{1}, TRUE);\r\n        {{END_IF}}\r\n\t\t{{implicit off}}\r\n\t{{END_IF}}\r\n{{END_IF}}\r\n",
                            stDSPrgName,
                            RemoteVarsStructName,
                            _identifiers.RecipeManager_Version_AtLeast_3_2_0_0,
                            _identifiers.RecipeDoDataServerExchange,
                            _identifiers.RecipeManager_Version_AtLeast_3_3_0_0));
                    }
                    // This closes the {implicit on} written at the start, whether or not
                    // data-server code was added.
                    this._sbTemp.Append("{implicit off}\r\n");
                }
                return this._sbTemp.ToString();
            }

            /// <summary>
            /// Gets the ElreVia Language Model for the UpdateFromDescription interface.
            /// </summary>
            public string UpdateFromDescriptionInterface
            {
                get
                {
                    this.Clear();
                    // The table starts empty so that from 33_1 each type gets one pointer in this
                    // method's VAR, e.g. three INT variables and one REAL give pvar_INT and
                    // pvar_REAL; before 33_1 every variable gets pvar_i.
                    this._htTypePointers.Clear();
                    this._sbTemp.AppendFormat("{0}", this._obj.MessageGuidPragma);

                    if (CompilerVersions.GE_V35_9)
                    {
                        this._sbTemp.Append("{attribute 'no_check'}");
                    }

                    this._sbTemp.AppendFormat("{0}{1}", this._obj.MessageGuidPragma, String.Format("METHOD UpdateFromDescription : BOOL\r\nVAR_INPUT\r\n\tdesc : REFERENCE TO {0};\r\nEND_VAR\r\nVAR\r\n;", this._identifiers.RecipeDescription));
                    IRecipeVariableList vs = this._obj.Variables;

                    for (int i = 0; i < vs.Count; i++)
                    {
                        if (CompilerVersions.GE_33_1)
                        {
                            if (_htTypePointers.ContainsKey(vs[i].TypeAsString) == false)
                            {
                                _htTypePointers.Add(vs[i].TypeAsString, RecipeDefinitionObject.LanguageModelHelper.TempPointerTypeName(vs[i].TypeAsString));
                                this._sbTemp.AppendFormat("{0} : POINTER TO {1};\r\n", RecipeDefinitionObject.LanguageModelHelper.TempPointerTypeName(vs[i].TypeAsString), vs[i].TypeAsString);
                            }
                        }
                        else
                        {
                            this._sbTemp.AppendFormat("{0} : POINTER TO {1};\r\n", RecipeDefinitionObject.LanguageModelHelper.TempPointerName(i), vs[i].TypeAsString);
                        }
                    }

                    if (CompilerVersions.GE_V35_9)
                    {
                        this._sbTemp.Append("diIndex : DINT;\r\n");
                        this._sbTemp.Append("diIndex1 : DINT;\r\n");
                        this._sbTemp.Append("diIndex2 : DINT;\r\n");
                        this._sbTemp.Append("diIndex3 : DINT;\r\n");
                    }
                    this._sbTemp.Append("END_VAR\r\n");
                    return this._sbTemp.ToString();
                }
            }

            private string UpdateFromDescriptionBodyGE359
            {
                get 
                {
                    this.Clear();
                    this._sbTemp.AppendFormat("{0}", this._obj.MessageGuidPragma);

                    // Unlike the older body, the slot types are not compared with the variables'
                    // types; only the count, the data pointer and each value pointer are checked
                    // before the result is set TRUE.
                    this._sbTemp.AppendFormat("IF desc.data.iDataCount <> {0} OR desc.data.pData = 0 THEN\r\n{1}\r\nRETURN;\r\nEND_IF\r\n", this._obj.Variables.Count, LanguageModelUtilities.GetOptionalLogOutput(this._obj.MetaObject.Name, "Invalid RecipeDescription structure given in UpdateDescription"));

                    this._sbTemp.AppendFormat("FOR diIndex := 0 TO {0} DO\r\n", (this._obj.Variables.Count - 1));
                    // Any null value pointer aborts the whole update before any variable is
                    // changed.
                    this._sbTemp.AppendFormat("{0}IF desc.data.pData^[diIndex].value.pData = 0 THEN\r\n{1}\r\nRETURN;\r\nEND_IF\r\n", SourcePositionTool.EmptyPositionPragma, LanguageModelUtilities.GetOptionalLogOutput(this._obj.MetaObject.Name, "Invalid RecipeDataValue for a variable"));
                    this._sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
                    this._sbTemp.AppendFormat("END_FOR\r\n", new object[] { });

                    this._sbTemp.AppendFormat("{0} := TRUE;\r\n", Methods.UpdateFromDescription);

                    Hashtable htArrayVars = new Hashtable();
                    IRecipeVariableTreeTableNode varNodePreviosPrev = null;

                    // The same node walk as the declaration, so each folded array reads its
                    // consecutive slots in one loop.
                    for (int i = 0; i < this._obj.Variables.Count; i++)
                    {
                        IRecipeVariable3 var3 = this._obj.Variables[i] as IRecipeVariable3;
                        IRecipeVariableTreeTableNode varNode = null;
                        bool bArrayVar = false;
                        if (var3 != null)
                        {
                            bArrayVar = this.FindNodeAndCheckForArrayVariable(i, ref varNode, ref varNodePreviosPrev, var3);
                        }

                        string stTempPtrVarName = RecipeDefinitionObject.LanguageModelHelper.TempPointerName(i);
                        // var3 is dereferenced without a null check, so every variable must
                        // implement IRecipeVariable3 on this path.
                        if (_htTypePointers.ContainsKey(var3.TypeAsString) == false)
                        {
                            _htTypePointers.Add(this._obj.Variables[i].TypeAsString, RecipeDefinitionObject.LanguageModelHelper.TempPointerTypeName(var3.TypeAsString));
                        }
                        // The per-type pointer, e.g. pvar_INT for every INT variable, under the
                        // name UpdateFromDescriptionInterface declares.
                        stTempPtrVarName = (string)_htTypePointers[var3.TypeAsString];

                        if (bArrayVar)
                        {
                            if (htArrayVars.ContainsKey(varNode.RecipeVariableParent) == false)
                            {
                                SetArrayGenerationState(i, varNode, var3);
                                GenerateArrayLoopUpdateFromDescription(i, varNode, stTempPtrVarName);
                                htArrayVars.Add(varNode.RecipeVariableParent, null);
                            }
                        }
                        else
                        {
                            // A plain slot gives value and copy the value the description points
                            // at, e.g. pvar_INT := desc.data.pData^[3].value.pData; then var_3 :=
                            // var_3_copy := pvar_INT^;.
                            this._sbTemp.AppendFormat("{0} := desc.data.pData^[{1}].value.pData;\r\n", stTempPtrVarName, i);
                            this._sbTemp.AppendFormat("{0} := {1} := {2}^;\r\n", RecipeDefinitionObject.LanguageModelHelper.VarName(i), RecipeDefinitionObject.LanguageModelHelper.CopyVarName(i), stTempPtrVarName);
                        }
                    }
                    
                    return this._sbTemp.ToString();
                }
            }

            /// <summary>
            /// Gets the ElreVia language model snippet for the UpdateFromDescription body.
            /// </summary>
            public string UpdateFromDescriptionBody
            {
                get
                {
                    if (CompilerVersions.GE_V35_9)
                    {
                        return this.UpdateFromDescriptionBodyGE359;
                    }

                    this.Clear();
                    this._sbTemp.AppendFormat("{0}", this._obj.MessageGuidPragma);
                    this._sbTemp.AppendFormat("IF desc.data.iDataCount <> {0} OR desc.data.pData = 0 THEN\r\n{1}\r\nRETURN;\r\nEND_IF\r\n", this._obj.Variables.Count, LanguageModelUtilities.GetOptionalLogOutput(this._obj.MetaObject.Name, "Invalid RecipeDescription structure given in UpdateDescription"));

                    // Version 3.3.0.10 or newer
                    bool bNewVersion = CompilerVersions.GE_33_0_10;
                    for (int i = 0; i < this._obj.Variables.Count; ++i)
                    {
                        IRecipeVariable var = this._obj.Variables[i];
                        SourcePositionTool varPosTool = SourcePositionTool.CreateForVariable(var, VariablePositionInfo.Type);

                        // Older compilers validate every slot's type and pointer before writing,
                        // so a mismatched description changes nothing.
                        this._sbTemp.AppendFormat("{0}IF desc.data.pData^[{1}].value.typeof <> {4}.TYPE_{2} OR desc.data.pData^[{1}].value.pData = 0 THEN\r\n{3}\r\nRETURN;\r\nEND_IF\r\n",
                            varPosTool.PositionPragma, i, AdaptStringTypes(var.TypeAsString, bNewVersion), LanguageModelUtilities.GetOptionalLogOutput(this._obj.MetaObject.Name, string.Format("Invalid RecipeDataValue for variable {0}", i)),
                            _identifiers.IEC_DataType);
                        this._sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
                    }

                    this._sbTemp.AppendFormat("{0} := TRUE;\r\n", Methods.UpdateFromDescription);
                    // The writes come in a second loop after the result is set, so they run only
                    // when every slot passed its check.
                    for (int i = 0; i < this._obj.Variables.Count; ++i)
                    {
                        string stTempPtrVarName = RecipeDefinitionObject.LanguageModelHelper.TempPointerName(i);
                        // From 33_1 the per-type pointer, before that the per-index pvar_i,
                        // matching what UpdateFromDescriptionInterface declares.
                        if (CompilerVersions.GE_33_1)
                        {
                            if (_htTypePointers.ContainsKey(this._obj.Variables[i].TypeAsString) == false)
                            {
                                _htTypePointers.Add(this._obj.Variables[i].TypeAsString, RecipeDefinitionObject.LanguageModelHelper.TempPointerTypeName(this._obj.Variables[i].TypeAsString));
                            }
                            stTempPtrVarName = (string)_htTypePointers[this._obj.Variables[i].TypeAsString];
                        }

                        this._sbTemp.AppendFormat("{0} := desc.data.pData^[{1}].value.pData;\r\n", stTempPtrVarName, i);
                        this._sbTemp.AppendFormat("{0} := {1} := {2}^;\r\n", RecipeDefinitionObject.LanguageModelHelper.VarName(i), RecipeDefinitionObject.LanguageModelHelper.CopyVarName(i), stTempPtrVarName);
                    }
                    return this._sbTemp.ToString();
                }
            }

            /// <summary>
            /// Gets the ElreVia language model snippet for the Name access to a recipe definition instance.
            /// </summary>
            public string NameInterfaceGetName
            {
                get
                {
                    this.Clear();
                    this._sbTemp.AppendFormat("{0}{1}", this._obj.MessageGuidPragma, String.Format("METHOD __getName : STRING\r\nVAR\r\nEND_VAR\r\n"));
                    return this._sbTemp.ToString();
                }
            }

            /// <summary>
            /// Gets the ElreVia language model snippet for the Name getter body.
            /// </summary>
            public string NameBodyGetName
            {
                get
                {
                    // Built with string.Format rather than the shared buffer, so calling it leaves
                    // _sbTemp untouched; getter and setter both work on _stName.
                    return string.Format("{{implicit on}}\r\n{0}__getName := {1};\r\n{{implicit off}}", this._obj.MessageGuidPragma, NAMEVAR);
                }
            }

            /// <summary>
            /// Gets the ElreVia language model snippet for the Name setter interface.
            /// </summary>
            public string NameInterfaceSetName
            {
                get
                {
                    this.Clear();
                    this._sbTemp.AppendFormat("{0}{1}", this._obj.MessageGuidPragma, String.Format("METHOD __setName : BOOL\r\nVAR_INPUT\r\n    Name : STRING;\r\nEND_VAR\r\n"));
                    return this._sbTemp.ToString();
                }
            }

            /// <summary>
            /// Gets the ElreVia language model snippet for the Name setter body.
            /// </summary>
            public string NameBodySetName
            {
                get
                {
                    return string.Format("{{implicit on}}\r\n{0}{1} := Name;\r\n{{implicit off}}", this._obj.MessageGuidPragma, NAMEVAR);
                }
            }



            /// <summary>
            /// Gets the ElreVia language model snippet for the InitValues interface.
            /// </summary>
            public string RecipeInitInterface
            {
                get
                {
                    this.Clear();

                    // Each type gets one pointer, named by PointerFromType, e.g. INT gives pINT;
                    // two variables of the same type share it.
                    Hashtable htVarTypes = new Hashtable();
                    // The function is named after the definition, e.g. INIT__Rec1__VALUES for a
                    // definition called Rec1.
                    string stInterfaceCode = string.Format("FUNCTION {0} : BOOL\r\nVAR_INPUT\r\nEND_VAR\r\n", ValueInitFunction(this._obj.MetaObject.Name));
                    this._sbTemp.AppendFormat("{0}\r\n{{implicit on}}{1}\r\nVAR\r\n", this._obj.MessageGuidPragma, stInterfaceCode);
                    foreach (IRecipeVariable var in this._obj.Variables)
                    {
                        if (htVarTypes.ContainsKey(var.TypeAsString) == false)
                        {
                            this._sbTemp.AppendFormat("{0} : POINTER TO {1};\r\n", PointerFromType(var.TypeAsString), var.TypeAsString);
                            htVarTypes.Add(var.TypeAsString, null);
                        }
                    }
                    if (CompilerVersions.GE_V35_9)
                    {
                        this._sbTemp.Append("diIndex : DINT;\r\n");
                    }

                    // def, recDesc, cursor and i serve the recipe loop of RecipeInitBody.
                    this._sbTemp.AppendFormat("def : {0};\r\nrecDesc : {1};\r\ncursor : {2};\r\ni : INT;\r\n", this._identifiers.IRecipeDefinition, this._identifiers.RecipeDescription, this._identifiers.IRecipeSelection);

                    // close variable section and turn off language model
                    this._sbTemp.Append("END_VAR\r\n{implicit off}\r\n");
                    return this._sbTemp.ToString();
                }
            }

            /// <summary>
            /// Gets the ElreVia language model snippet for the InitValues body.
            /// </summary>
            public string RecipeInitBody
            {
                get
                {
                    this.Clear();
                    this._sbTemp.Append(this._obj.MessageGuidPragma);
                    IRecipeList recs = this._obj.Recipes;
                    IRecipeVariableList vars = this._obj.Variables;

                    // With no recipes or no variables the function body is a single empty
                    // statement.
                    if (recs.Count > 0 && vars.Count > 0)
                    {
                        this._sbTemp.Append("{implicit on}\r\n");
                        if (CompilerVersions.GE_33)
                        {
                            this._sbTemp.AppendLine(
                                string.Format("{{IF defined(variable:{3})}}\r\n\t                            def := {0}.GetRecipeDefinitionByName('{1}');\r\n                                {{ELSE}}\r\n                                def := {2}.GetRecipeDefinitionByName('{1}');\r\n                                {{END_IF}}",
                                    "g_RecipeManager", _obj._metaObject.Name, _identifiers.G_RecipeManager,
                                    _identifiers.RecipeManager_Version_AtLeast_3_3_0_0));
                        }
                        else
                        {
                            this._sbTemp.AppendFormat("def := {0}.GetRecipeDefinitionByName('{1}');\r\n", _identifiers.G_RecipeManager, _obj._metaObject.Name);
                        }

                        // The loop fetches every recipe by index and matches it to generated code
                        // by name; the order of names in the chain below does not matter.
                        this._sbTemp.AppendFormat("FOR i := 0 TO {0} DO\r\n", recs.Count - 1);
                        this._sbTemp.Append("recDesc := def.GetRecipe(i);\r\n");

                        // A recipe whose description has no data or another variable count is
                        // logged and skipped with CONTINUE.
                        this._sbTemp.AppendFormat("IF recDesc.{0} = 0 OR recDesc.{1} <> {2} THEN\r\n{3}\r\nCONTINUE;\r\nEND_IF\r\n",
                            "data.pData", "data.iDataCount", vars.Count, LanguageModelUtilities.GetOptionalLogOutput(this._obj._metaObject.Name, string.Format("Invalid Recipedescription returned of init for Recipedescription <{0}>", _obj.MetaObject.Name)));
                        // Version >= 3.3.0.10 or not?
                        bool bNewVersion = CompilerVersions.GE_33_0_10;

                        // From 3.5.9 only the value pointers are checked, in one loop; older
                        // compilers also compare each slot's type with the variable's adapted
                        // type.
                        if (CompilerVersions.GE_V35_9)
                        {
                            this._sbTemp.AppendFormat("FOR diIndex := 0 TO {0} DO\r\n", (vars.Count - 1));
                            string stValuePtrExpr = string.Format("recDesc.{0}^[diIndex].{1}", "data.pData", "value");
                            this._sbTemp.AppendFormat("IF {0}.pData = 0 THEN\r\n{1}\r\nCONTINUE;\r\nEND_IF\r\n",
                                stValuePtrExpr, LanguageModelUtilities.GetOptionalLogOutput(this._obj.MetaObject.Name, string.Format("Invalid Recipedescription returned of init for Recipedescription <{0}>",
                                this._obj.MetaObject.Name)), _identifiers.IEC_DataType);
                            this._sbTemp.Append("END_FOR\r\n");
                        }
                        else
                        {
                            for (int i = 0; i < vars.Count; i++)
                            {
                                string stValuePtrExpr = string.Format("recDesc.{0}^[{1}].{2}", "data.pData", i, "value");
                                this._sbTemp.AppendFormat("IF {0}.pData = 0 OR {0}.typeof <> {3}.TYPE_{1} THEN\r\n{2}\r\nCONTINUE;\r\nEND_IF\r\n", stValuePtrExpr, AdaptStringTypes(vars[i].TypeAsString, bNewVersion), LanguageModelUtilities.GetOptionalLogOutput(this._obj.MetaObject.Name, string.Format("Invalid Recipedescription returned of init for Recipedescription <{0}>, Variable Nr. {1}", this._obj.MetaObject.Name, i)),
                                    _identifiers.IEC_DataType);
                            }
                        }

                        for (int i = 0; i < recs.Count; ++i)
                        {
                            IRecipe recipe = recs[i];
                            IRecipeValue[] values = recipe.RecipeValues;

                            // One IF/ELSIF chain over recipe names; an unmatched name still
                            // reaches UpdateFromValues below with its values unchanged.
                            string stIFContext = (i == 0) ? "IF" : "ELSIF";
                            this._sbTemp.AppendFormat("{0} recDesc.stName = '{1}' THEN\r\n", stIFContext, recipe.Name);
                            // One value per variable in variable order is assumed, so values[j]
                            // belongs to vars[j].
                            Debug.Assert(values.Length == vars.Count);

                            bool bInitialized = false;
                            for (int j = 0; j < vars.Count; ++j)
                            {
                                IRecipeVariable var = vars[j];
                                IRecipeValue val = values[j];
                                // Empty values generate no assignment, so that slot of the
                                // description keeps its value.
                                if (val.Value != null && val.Value.Length != 0)
                                {
                                    SourcePositionTool varPosTool = SourcePositionTool.CreateForRecipe(recipe, j);
                                    bInitialized = true;
                                    if (CompilerVersions.GE_V35_6)
                                    {
                                        TypeClass type = val.Type;
                                        // a negative value is not allowed for unsigned types
                                        if (type == TypeClass.USInt || type == TypeClass.UInt || type == TypeClass.UDInt || type == TypeClass.ULInt || type == TypeClass.UXInt || type == TypeClass.Word || type == TypeClass.Byte || type == TypeClass.DWord || type == TypeClass.LWord || type == TypeClass.XWord)
                                        {
                                            // Only a leading minus is detected; the value text is
                                            // otherwise inserted into the generated code
                                            // unchanged.
                                            if (val.Value.Trim().StartsWith("-"))
                                            {
                                                this._sbTemp.AppendFormat("{0}{{error '{1}' show_compile}}",
                                                    varPosTool.PositionPragma, Strings.WrongDataType_Error);
                                            }
                                        }
                                    }

                                    string stTempPtrName = PointerFromType(var.TypeAsString);
                                    // The type pointer takes slot j's value address and the value
                                    // text is stored through it, e.g. pINT :=
                                    // recDesc.data.pData^[2].value.pData; pINT^ := 5;.
                                    this._sbTemp.AppendFormat("\t{0} := recDesc.{1}^[{2}].{3}.pData;\r\n", stTempPtrName, "data.pData", j, "value");
                                    this._sbTemp.AppendFormat("\t{0}{1}^ := {2};\r\n", varPosTool.PositionPragma, stTempPtrName, val.Value);
                                    this._sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
                                }
                            }
                            if (!bInitialized)
                            {
                                // A recipe with no values gets an empty statement so its IF branch
                                // stays syntactically valid.
                                this._sbTemp.Append(";\r\n");
                            }
                        }
                        this._sbTemp.Append("END_IF\r\n");
                        // After the chain the recipe with the generated loop counter i is selected
                        // and updated from the possibly changed description.
                        this._sbTemp.AppendFormat("def.SelectRecipe(i);\r\ncursor := def.Current;\r\n", new object[] { });
                        this._sbTemp.AppendFormat("cursor.UpdateFromValues(recDesc);\r\n", new object[] { });
                        this._sbTemp.Append("END_FOR\r\n{implicit off}");
                    }
                    else
                    {
                        this._sbTemp.Append(";\r\n");
                    }
                    
                    return this._sbTemp.ToString();
                }
            }

            #endregion


            #region helper methods

            /// <summary>
            /// All generated names derive from the variable's list index, e.g. index 3 gives var_3,
            /// var_3_copy, var_3_min, var_3_max and pvar_3, so reordering the list renames every
            /// generated variable.
            /// </summary>
            internal static string VarName(int iVarIndex)
            {
                return string.Format("var_{0}", iVarIndex);
            }

            private static string CopyVarName(int iVarIndex)
            {
                return string.Format("var_{0}_copy", iVarIndex);
            }

            private static string MinVarName(int iVarIndex)
            {
                return string.Format("var_{0}_min", iVarIndex);
            }

            private static string MaxVarName(int iVarIndex)
            {
                return string.Format("var_{0}_max", iVarIndex);
            }


            /// <summary>
            /// Indexed by position among the data-server candidates, not by list index, e.g. the
            /// second candidate gets var_instpath_1.
            /// </summary>
            private static string InstancePathVarName(int iVarIndex)
            {
                return string.Format("var_instpath_{0}", iVarIndex);
            }

            private static string TempPointerName(int iVarIndex)
            {
                return string.Format("pvar_{0}", iVarIndex);
            }

            private static string TempPointerTypeName(string stType)
            {
                string stRetval = stType;
                if (CompilerVersions.GE_33_2)
                {
                    // Makes types usable inside identifiers, e.g. STRING(80) becomes
                    // pvar_STRING_80_ from 33_2.
                    stRetval = stType.Replace('(', '_').Replace(')', '_');
                }
                // From 35_5 dots are replaced too, e.g. a type written Lib.T gives pvar_Lib_T;
                // before 33_2 the raw type text is used, e.g. pvar_INT.
                if (CompilerVersions.GE_35_5)
                {
                    stRetval = stRetval.Replace('.', '_');
                }
                return string.Format("pvar_{0}", stRetval);
            }

            private static string PointerFromType(string stType)
            {
                //Version 3.3.0.10 backwards compatiblity
                string stSizeSuffix;
                bool bNewVersion = CompilerVersions.GE_33_0_10;
                stType = AdaptStringTypes(stType, bNewVersion, out stSizeSuffix);

                // e.g. STRING(80) on a new compiler becomes pSTRING80; on old compilers the raw
                // type is used.
                return String.Format("p{0}{1}", stType, stSizeSuffix);
            }

            internal static string ValueInitFunction(string stRecipeDefName)
            {
                return String.Format("INIT__{0}__VALUES", stRecipeDefName);
            }


            /// <summary>
            /// With no recipes this is 0, and the callers then size the name variable at their
            /// minimum of 40.
            /// </summary>
            private int MaxRecipeNameLength
            {
                get
                {
                    int iMax = 0;
                    foreach (IRecipe rec in this._obj.Recipes)
                    {
                        iMax = Math.Max(iMax, rec.Name.Length);
                    }
                    return iMax;
                }
            }

            private static string AdaptStringTypes(string stType, bool bNewVersion)
            {
                string stTemp;
                // The length suffix is discarded; PointerFromType uses the three-argument form to
                // keep it.
                return AdaptStringTypes(stType, bNewVersion, out stTemp);
            }

            /// <summary>
            /// Converts an expression to an identifier substring.
            /// </summary>
            /// <param name="expr">The expr.</param>
            private static string ExpressionToIdentifierPart(IExpression expr)
            {
                if (expr == null)
                {
                    throw new ArgumentNullException("expr");
                }
                // Bracket, dot and caret characters are dropped, so distinct expressions like a.b
                // and ab map to the same suffix.
                string stErg = expr.ToString();
                foreach (string s in s_stCharsToReplaceInExpressions)
                {
                    stErg = stErg.Replace(s, "");
                }
                return stErg;
            }

            // Reduces STRING(n) and WSTRING(n) types to STRING and WSTRING and returns the
            // length expression as identifier part in stSizeSuffix, e.g. STRING(15) -> STRING, 15
            private static string AdaptStringTypes(string stType, bool bNewVersion, out string stSizeSuffix)
            {
                if (stType == null)
                {
                    throw new ArgumentNullException("stType");
                }
                stSizeSuffix = string.Empty;
                if (bNewVersion)
                {
                    // A fresh scanner and parser per call; a type that does not parse is returned
                    // as given, and types other than STRING and WSTRING keep their text.
                    IScanner lScanner = APEnvironment.LanguageModelMgr.CreateScanner(stType, false, false, false, false);
                    IParser lParser = APEnvironment.LanguageModelMgr.CreateParser(lScanner);
                    ICompiledType iType = lParser.ParseTypeDeclaration();

                    if (iType != null)
                    {
                        if (iType.Class == TypeClass.String)
                        {
                            stType = "STRING";
                            IExpression lengthExpression = ((iType is IStringType) ? (iType as IStringType).LengthExpression : null);

                            if (lengthExpression != null)
                            {
                                stSizeSuffix = ExpressionToIdentifierPart(lengthExpression);
                            }
                        }
                        else if (iType.Class == TypeClass.WString)
                        {
                            stType = "WSTRING";
                            IExpression lengthExpression = ((iType is IWStringType) ? (iType as IWStringType).LengthExpression : null);

                            if (lengthExpression != null)
                            {
                                stSizeSuffix = ExpressionToIdentifierPart(lengthExpression);
                            }
                         }
                    }
                    return stType;
                }
                else
                {
                    return stType;
                }
            }

            private void Clear()
            {
                
                // Removing the text keeps the buffer's capacity, so the space reserved by
                // EnsureCapacity for an earlier body is reused.
                this._sbTemp.Remove(0, this._sbTemp.Length);
            }

            # endregion

            #region language model for data server awareness

            /// <summary>
            /// Gets the cds language model declaration for the dataserver program.
            /// </summary>
            internal string DataServerPrgInterface(string stPrgName)
            {
                this.Clear();

                // The declarations are outputs so that ReadBody and WriteBody can pass the
                // program's remote_vars_all after calling it.
                this._sbTemp.AppendLine("{implicit}");
                this._sbTemp.AppendLine(string.Format("PROGRAM {0}", stPrgName));
                this._sbTemp.AppendLine("VAR_OUTPUT");
                this.AppendDataServerAwarenessDeclaration(this._sbTemp, this._obj.Variables);
                this._sbTemp.AppendLine("END_VAR");
                return this._sbTemp.ToString();
            }

            /// <summary>
            /// Gets the cds language model body for the dataserver program.
            /// </summary>
            internal string DataServerPrgBody(string stPrgName)
            {
                this.Clear();


                IRecipeVariable[] aggVars = this.GetDataserverVariableCandidates(this._obj.Variables);    // amount of variables with dataserver tag
                // With no candidates nothing is written and the program body stays empty.
                if (aggVars.Length != 0)
                {
                    // Pre-filling: We need arrays in prefixed order but watch out for interleaving prefixes (e.g. recipe.A.A., recipe.B.B., recipe.A.C. and .A.D)
                    // We need a dictionary that maps the variable names like "recipe.A.A.x" to the order of appearance and sort by name.
                    Dictionary<string, int> varToIndexDict = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < aggVars.Length; i++)
                    {
                        // Remembers each variable's declaration index before sorting, since the
                        // instance-path variables were declared in the original order.
                        varToIndexDict[aggVars[i].VariableName] = i;
                    }
                    // Sorting makes variables with the same prefix adjacent, so each group is
                    // emitted inside one DataServerImage check.
                    Array.Sort(aggVars, delegate(IRecipeVariable var1, IRecipeVariable var2)
                                            {
                                                return String.Compare(var1.VariableName, var2.VariableName,
                                                    StringComparison.OrdinalIgnoreCase);
                                            });
                    // Example: candidates a.b.c.x, d.e.f.y and a.b.c.z in list order get instance
                    // paths 0, 1 and 2. Sorted they become a.b.c.x, a.b.c.z, d.e.f.y, giving group
                    // a.b.c with slot 0 at var_instpath_0 and slot 1 at var_instpath_2, then group
                    // d.e.f with slot 2 at var_instpath_1; diCount becomes 3.
                    int iIndex = 0;
                    for (int i = 0; i < aggVars.Length; i++)
                    {
                        string stVarPath = aggVars[i].VariableName;
                        string stPrefix = this.GetDataserverPrefixStringIfPossible(stVarPath);
                        // second prefix checking NOT necessary!
                        Debug.Assert(stPrefix != null);
                        // only increment index inside the prefix groups flushing into remote_vars
                        this._sbTemp.AppendLine(string.Format("{{IF hasattribute(variable:{0}, 'DataServerImage')}}", stPrefix));
                        // The inner loop consumes a whole prefix group and i-- undoes its final
                        // step so the outer i++ lands on the next group's first item.
                        for (; i < aggVars.Length && aggVars[i].VariableName.ToUpperInvariant().StartsWith(stPrefix.ToUpperInvariant()); i++)
                        {
                            int iInstPathIndex = varToIndexDict[aggVars[i].VariableName];
                            // Slots are addressed by sorted position i, so a slot whose group is
                            // compiled out stays unset while iIndex still counts it in diCount.
                            this._sbTemp.AppendLine(string.Format("{0}[{1}].pbtInstancePath := ADR({2});",
                                RemoteVarsArrayName, i, InstancePathVarName(iInstPathIndex)));
                            iIndex++;
                        }
                        i--;
                        this._sbTemp.AppendLine("{END_IF}");
                    }

                    this._sbTemp.AppendLine(string.Format("{0}.diCount := {1};", RemoteVarsStructName, iIndex));
                    // pVariables takes the array's address, completing the struct that ReadBody
                    // and WriteBody pass to the exchange call.
                    this._sbTemp.AppendLine(string.Format("{0}.pVariables := ADR({1});", RemoteVarsStructName, RemoteVarsArrayName));
                }

                return this._sbTemp.ToString();
            }

            #endregion
            #region precompile error language model

            internal string CheckForPrecompileErrors()
            {

                // Errors are gathered in a collector and returned as its text; only the
                // invalid-type check runs.
                ErrorCollector errorlist = new ErrorCollector();

                //check for variables with invalid datatype
                CheckForInvalidTypeVariables(errorlist);

                return errorlist.ErrorText;
            }
            #endregion

            private void CheckForInvalidTypeVariables(ErrorCollector errorCollector)
            {
                IRecipeVariableList rvlist = this._obj.Variables;

                foreach (IRecipeVariable rv in rvlist)
                {
                    // Only variables with the invalid-type marker are reported; the message
                    // differs when the variable exists with a simple type.
                    if (rv.TypeAsString == RecipeVariable.InvalidType)
                    {
                        bool bInvalidButExisting = false;
                        if(this._obj.MetaObject != null)
                        {
                            // The actual type is looked up in the primary project, in the
                            // application that holds this object.
                            IType realtype = LanguageModelUtilities.GetVariableType(this._obj.MetaObject.ObjectGuid, Common.GetApplicationGuid(APEnvironment.Engine.Projects.PrimaryProject.Handle, this._obj.MetaObject.ObjectGuid), rv.VariableName);
                            if(realtype != null && LanguageModelUtilities.IsSimpleType(realtype.Class))
                            {//the variable exists with a simple type
                                bInvalidButExisting = true;
                            }
                        }

                        string stErrorMessage = string.Format(Strings.InvalidVariableTypeVarNotExisting_ErrorPattern, rv.VariableName);
                        if(bInvalidButExisting)
                        {
                            stErrorMessage = string.Format(Strings.InvalidVariableTypeVarExisting_ErrorPattern, rv.VariableName);
                        }

                        SourcePositionTool sourcePosTool = SourcePositionTool.CreateForVariable(rv, VariablePositionInfo.Type);
                        // Each error carries the variable's Type position, so it is reported
                        // there.
                        errorCollector.AddError(sourcePosTool.Position, stErrorMessage);
                    }
                }
            }
        }
        #endregion
    }
}

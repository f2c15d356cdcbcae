/*
 * Applies rename and remove-variable refactorings to recipe definition objects, and supplies extra
 * cross references for the variables they mention. Perform splits the incoming cross references by
 * position id and hands them, with the recipe definition, to a RefactoringVisitor. For cross
 * references, each recipe definition in the primary project has its variable names and bound
 * strings parsed as ST expressions. Every variable occurrence is resolved in the application's
 * precompile context and becomes a node placed inside that variable's text. When a recipe
 * definition object is renamed without a matching signature rename, a signature-rename operation
 * is added for it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.RecipeManObject.Refactoring
{
    /// <summary>Used for Refactoring variable name changes: 
    /// Also provide implementations to query the language model for refactoring information.</summary>
    [TypeGuid("{39C9EBA7-637A-40BB-AB75-95D4F67463F7}")]
    public class RecipeDefinitionSupportExternalRefactoring : ISupportExternalRefactoring, ISimpleFilteredAdditionalCrossReferenceProvider
        , IProvideDependentRefactorings
    {
        #region Implementation of ISupportRefactoring

        /// <summary>Are the given IRefactoringOperation-derived operation providing this information</summary>
        /// <returns>true if this instance is able to provide refactoring information about the <paramref name="operation"/></returns>
        /// <remarks>This instance is capable to support <see cref="IRefactoringRenameOperation"/> and <see cref="IRefactoringRemoveVariableOperation"/>
        /// if the object is a <see cref="RecipeDefinitionObject"/> instance and <paramref name="embeddedObjectTypes"/> is null or empty.</remarks>
        public bool Supports(Type operation,  Type objectType, Type[] embeddedObjectTypes)
        {
            // IsAssignableFrom lets derived operation interfaces match too. For example, a rename
            // on a RecipeDefinitionObject with embeddedObjectTypes null or empty gives true, while
            // any embedded type or another object type gives false.
            return objectType == typeof(RecipeDefinitionObject)
                && (embeddedObjectTypes==null || embeddedObjectTypes.Length==0)
                && ((typeof(IRefactoringRenameOperation).IsAssignableFrom(operation)) 
                  || typeof(IRefactoringRemoveVariableOperation).IsAssignableFrom(operation));
        }

        ///<summary>Process external Refactoring: Update Recipe Variables</summary>
        ///<remarks>The parameters of this method an be seen
        /// as simplified variants of the information that would also be contained in a
        /// <em>Rename source file event</em>.
        ///</remarks>
        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo,  ICrossRefCollection crossReferences)
        {
            // The references are grouped by position id so the visitor can look up those belonging
            // to each position it visits.
            IDictionary<long, ICrossRefCollection> references = crossReferences.SplitByPositionId();

            // Supports admits only RecipeDefinitionObject, so the cast is expected to succeed
            // here.
            IRecipeDefinitionObject recipes = mo.Object as IRecipeDefinitionObject;
            RefactoringVisitor visitor = new RefactoringVisitor(references, recipes);
            visitor.Visit(recipes);

            // The result tells the caller whether the visitor changed the recipe definition.
            return visitor.Modified;
        }

        /// <summary>Parses the given expression to the language model.</summary>
        /// <param name="stExp">The string in ST language</param>
        /// <returns>The expression in the RecipeManObject/CDP language model.</returns>
        private static IExpression ParseExpression(string stExp)
        {
            // Lookup is the only caller, and its catch turns any failure in scanning or parsing
            // into an empty result.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExp, false, false, false, false);
            IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
            return parser.ParseExpression();
        }
        #endregion

        #region Implementation of ISimpleFilteredAdditionalCrossReferenceProvider

        private static IEnumerable<ICrossReferenceNode> GetAdditionalXRefsForRecipeDefinition(IMetaObjectStub mos, Predicate<string> prefiltering)
        {
            // The application guid selects the precompile context that Lookup resolves variables
            // in.
            Guid gdApp = Common.GetApplicationGuid(mos.ProjectHandle, mos.ObjectGuid);
            Debug.Assert(gdApp != Guid.Empty, "gdApp != Guid.Empty");

            // The recipe definition is opened for reading only, since cross references are
            // collected without changing it.
            IRecipeDefinitionObject recDef = (IRecipeDefinitionObject)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
            IRecipeVariableList varList = recDef.Variables;

            List<ICrossReferenceNode> xrefs = new List<ICrossReferenceNode>();
            foreach (IRecipeVariable recVar in varList)
            {

                // The prefilter gets the whole field string, not single identifiers in it, and
                // empty names are never passed to it.
                if (!String.IsNullOrEmpty(recVar.VariableName))
                {
                    if (prefiltering(recVar.VariableName))
                    {
                        // The position info tag picks which field of the variable the position
                        // refers to, so hits in the name, lower bound and upper bound get distinct
                        // positions.
                        SourcePositionTool sph = SourcePositionTool.CreateForVariable(recVar, VariablePositionInfo.Name);
                        foreach (ICrossReferenceNode xref in CreateXRefNodes(mos, gdApp, recVar.VariableName, sph))
                        {
                            xrefs.Add(xref);
                        }
                    }
                }
                // With no boundaries, only the variable name is examined.
                if (recVar.Boundaries != null)
                {
                    if (!String.IsNullOrEmpty(recVar.Boundaries.LowerBound) && prefiltering(recVar.Boundaries.LowerBound))
                    {
                        SourcePositionTool sph = SourcePositionTool.CreateForVariable(recVar, VariablePositionInfo.LowerBound);
                        foreach (ICrossReferenceNode xref in CreateXRefNodes(mos, gdApp, recVar.Boundaries.LowerBound, sph))
                        {
                            xrefs.Add(xref);
                        }
                    }
                    if (!String.IsNullOrEmpty(recVar.Boundaries.UpperBound) && prefiltering(recVar.Boundaries.UpperBound))
                    {
                        SourcePositionTool sph = SourcePositionTool.CreateForVariable(recVar, VariablePositionInfo.UpperBound);
                        foreach (ICrossReferenceNode xref in CreateXRefNodes(mos, gdApp, recVar.Boundaries.UpperBound, sph))
                        {
                            xrefs.Add(xref);
                        }
                    }
                }
            }
            // The list is built eagerly, so all references of one recipe definition are resolved
            // before the caller sees the first one.
            return xrefs;
        }

        private static IEnumerable<ICrossReferenceNode> CreateXRefNodes(IMetaObjectStub mosRecipeDefinition, Guid gdApp, string stExp, SourcePositionTool sph)
        {
            // Whitespace-only text yields nothing; callers have already excluded null and empty
            // strings.
            if (String.IsNullOrEmpty(stExp.Trim()))
                yield break;
            // Each variable occurrence found in the expression arrives with its access kind and
            // the scope it was resolved in.
            foreach (VarRefInfo info in Lookup(gdApp, Guid.Empty, stExp))
            {
                // The offset is relative to the start of the expression text. For example, in "a +
                // bVal" the occurrence bVal has offset 4 and length 4, and the offset is combined
                // with the field's position to give nPos.
                short nOfs = info.variable.Position.PositionOffset;
                string stName = info.variable.ToString();
                short nLength = (short)stName.Length;
                long nPos = PositionHelper.CombinePosition(sph.Position, nOfs);
                IVariableExpression2 variable = ((IVariableExpression2)info.variable);
                IVariable var = variable.GetVariable(info.scope);
                ISignature sig = variable.GetSignature(info.scope);
                // Occurrences with no signature are dropped; a missing variable alone still yields
                // a node, marked UNMATCHED.
                if (sig == null)
                    continue;
                CrossRefSearchType searchType = (var != null ? CrossRefSearchType.MATCHED : CrossRefSearchType.UNMATCHED);
                ICrossReferenceNode xref = CreateXRefNode(mosRecipeDefinition, stName, var, sig, CreateSourcePos(mosRecipeDefinition, nPos, nLength), searchType, CrossReferenceMatchType.CODE, info.access);
                yield return xref;
            }

        }

        private static ISourcePosition CreateSourcePos(IMetaObjectStub mosTrace, long nPos, short nLength)
        {
            // The position is tied to the recipe definition object itself, so navigating to a
            // reference opens that object.
            return APEnvironment.CrossReferenceService.CreateSourcePosition(mosTrace.ProjectHandle, mosTrace.ObjectGuid, nPos, null, nLength);
        }

        private static IExprement ParseExprement(string stExpr)
        {
            // A parser that isn't IParser2 raises InvalidOperationException, which CreateXRefNode
            // doesn't catch.
            Debug.Assert(stExpr != null, "stExpr != null");
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExpr, false, false, false, false);
            IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
            if (parser == null)
            {
                throw new InvalidOperationException("IParser2 necessary");
            }
            return parser.ParseExpression();
        }

        private static ICrossReferenceNode CreateXRefNode(IMetaObjectStub mos, string stName, IVariable variable, ISignature signature, ISourcePosition pos, CrossRefSearchType searchType, CrossReferenceMatchType matchType, AccessFlag access)
        {
            // The access info carries the position, the access kind, and both the parent and the
            // object guid.
            IAccessInfo2 ai2 = APEnvironment.CrossReferenceService.CreateAccessInfo(pos, access, mos.ParentObjectGuid, mos.ObjectGuid);
            // When the service supports the newer interface, the node also carries the parsed name
            // expression; otherwise the overload without it is used.
            if (APEnvironment.CrossReferenceService is ICrossReferenceService5)
            {
                IExprement expr = ParseExprement(stName);
                return ((ICrossReferenceService5)APEnvironment.CrossReferenceService).CreateNode(stName, ai2, variable, signature, expr, searchType, CrossRefOccurence.SELFDESCR, matchType);
            }
            return APEnvironment.CrossReferenceService.CreateNode(stName, ai2, variable, signature, searchType, CrossRefOccurence.SELFDESCR, matchType);
        }

        private static IEnumerable<VarRefInfo> Lookup(Guid gdApp, Guid gdSig, string stExp)
        {
            // A missing context or utility, a null expression or any exception all give an empty
            // array, so invalid text in a recipe field produces no references rather than an
            // error.
            IPreCompileContext9 context = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdApp) as IPreCompileContext9;
            if (context == null)
                return new VarRefInfo[0];

            IPreCompileUtilities6 pcu = PreCompUtils;
            if (pcu == null)
                return new VarRefInfo[0];

            try
            {
                IExpression exp = ParseExpression(stExp);
                if (exp == null)
                    return new VarRefInfo[0];

                // The cast leaves sig null when the returned signature isn't ISignature4, and it
                // is passed on as is.
                ISignature4 sig = context.GetSignature(gdSig) as ISignature4;
                VarVisitor visitor = new VarVisitor();
                pcu.VisitAllVariables(visitor, sig, context, exp);

                // The visitor's own list is returned, in the order the occurrences were visited.
                return visitor.Refs;
            }
            catch (Exception)
            {
                // ST source extracts can usually be invalid
                return new VarRefInfo[0];
            }
        }

        /// <summary>
        /// One variable occurrence reported by the precompile utilities, kept with its access kind
        /// and resolution scope.
        /// </summary>
        private struct VarRefInfo
        {
            public IVariableExpression variable;
            public AccessFlag access;
            public IPrecompileScope5 scope;

            public VarRefInfo(IVariableExpression variable_, AccessFlag access_, IPrecompileScope5 scope_)
            {
                this.variable = variable_;
                this.access = access_;
                this.scope = scope_;
            }
        }

        /// <summary>
        /// This is null when the utilities don't implement IPreCompileUtilities6; Lookup checks for
        /// that.
        /// </summary>
        private static IPreCompileUtilities6 PreCompUtils
        {
            get
            {
                return APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities6;
            }
        }

        /// <summary>
        /// It records every visit callback unchanged, so Lookup can read all occurrences after
        /// VisitAllVariables returns.
        /// </summary>
        private class VarVisitor : IVariableVisitor
        {
            private List<VarRefInfo> m_refs;

            public VarVisitor()
            {
                m_refs = new List<VarRefInfo>();
            }

            public void visit(IVariableExpression variable, AccessFlag access, IPrecompileScope5 scope)
            {
                this.m_refs.Add(new VarRefInfo(variable, access, scope));
            }

            public IEnumerable<VarRefInfo> Refs 
            {
                get {
                    return m_refs; 
                }
            }
        }

        #endregion

        #region Implementation of ISimpleFilteredAdditionalCrossReferenceProvider

        /// <summary>Gets all the additional and additionally filtered cross references from the project.</summary>
        /// <param name="prefiltering">The prefiltering method may select through the queried uniqueIDs or symbols and thus skip the costly
        /// lookup for objects where no cross references are there for sure.</param>
        /// <returns>An enumeration of cross references for the project.</returns>
        public IEnumerable<ICrossReferenceNode> ProvideAdditionalCrossReferences(Predicate<string> prefiltering)
        {
            // Because this is an iterator, the null check runs only when enumeration starts, not
            // when the method is called.
            if (prefiltering == null)
                throw new ArgumentNullException("prefiltering");
            IProject primary = APEnvironment.Engine.Projects.PrimaryProject;
            // Without a primary project, no cross references are produced.
            if (primary == null)
                yield break;
            Guid[] allObjectGuids = APEnvironment.ObjectMgr.GetAllObjects(primary.Handle);
            foreach (Guid guid in allObjectGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(primary.Handle, guid);
                // The type comparison is exact, so subclasses of RecipeDefinitionObject are
                // skipped.
                if (typeof(RecipeDefinitionObject) != mos.ObjectType)
                    continue;
                foreach (ICrossReferenceNode xref in GetAdditionalXRefsForRecipeDefinition(mos, prefiltering))
                {
                    yield return xref;
                }
            }
        }

        /// <summary>Gets all the additional cross references from the project.</summary>
        /// <returns>An enumeration of cross references for the project.</returns>
        public IEnumerable<ICrossReferenceNode> ProvideAdditionalCrossReferences()
        {
            // An accept-all predicate makes every non-empty name and bound a candidate.
            return ProvideAdditionalCrossReferences((string s) => { return true; });
        }

        #endregion

        #region IProvideDependentRefactorings Members

        public void ProvideDependentRefactorings(PELTELOR.ElreVia.Refactoring.RefactoringCollectDependingRefactoringsEventArgs args) {
            // These are the object guids whose signature is already being renamed by another
            // operation.
            HashSet<Guid> existingRenames = new HashSet<Guid>();
            foreach (IRefactoringRenameSignatureOperation x in args.Operation.OfType<IRefactoringRenameSignatureOperation>())
                existingRenames.Add(x.Signature.ObjectGuid);
            LList<IRefactoringRenameLanguageModelProvidingObjectOperation> renamesOfInterest = new LList<IRefactoringRenameLanguageModelProvidingObjectOperation>();
            foreach (IRefactoringRenameLanguageModelProvidingObjectOperation op in args.Operation.OfType<IRefactoringRenameLanguageModelProvidingObjectOperation>()) {
                // Only recipe definition renames without an existing signature rename qualify, so
                // no signature is renamed twice.
                if (!existingRenames.Contains(op.MetaObjectStub.ObjectGuid) && op.MetaObjectStub.ObjectType.Equals(typeof(RecipeDefinitionObject)))
                    renamesOfInterest.Add(op);
            }
            // handle new renames
            foreach (IRefactoringRenameLanguageModelProvidingObjectOperation rename in renamesOfInterest) {
                // The new signature name is the object's new name followed by
                // RECIPEDEF_FB_EXTENSION. For example, renaming to Rec1 gives Rec1 plus that
                // extension.
                IRefactoringRenameSignatureOperation op = APEnvironment.RefactoringService.Factories.CreateRenameSignatureOperation(rename.MetaObjectStub.ObjectGuid, Strings.RefactoringGeneratedSignature, rename.NewName + Common.RECIPEDEF_FB_EXTENSION);
                // The candidates are collected first, so args.Operation is fully enumerated before
                // any operation is added.
                args.AddOperation(op);
            }
        }

        #endregion
    }

}

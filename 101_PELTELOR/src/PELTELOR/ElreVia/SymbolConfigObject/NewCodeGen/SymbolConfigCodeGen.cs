/*
 * Defines the model objects that describe exported top-level POUs, static variable holders and
 * exported types for symbol code generation. ExportElement holds the shared data model, IEC name,
 * comments and a unique instance base name. AbstractExportSignature groups the exported members
 * into variables, properties and executables. AbstractTopLevelSignature works out which namespace
 * path reaches a signature's variables or methods without being shadowed, and caches the last
 * successful scope and prefix. TopLevelSignature and StaticVariableSignature fill the member lists
 * through their Add methods, and ExportedTypesSignature adds sorting, recursion checks and
 * qualified instance names for exported types.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Resources;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibraryManagement;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    using Trace = System.Diagnostics.Trace; // PELTELOR.ElreVia.Trace is a namespace here
    /// <summary>
    /// Common base of every exported element; it binds an element to one SymbolConfigDataModel,
    /// which also receives the validation messages raised here.
    /// </summary>
    internal abstract class ExportElement
    {
        internal readonly SymbolConfigDataModel Model;
        internal readonly String Name;
        internal readonly String InstanceBaseName;
        internal readonly CommentAndAttributeInfo CommentsAndAttributes;

        /// <summary>
        /// The model must be non-null, because it is used right away to make the instance base name
        /// unique and later to report messages.
        /// </summary>
        internal ExportElement(SymbolConfigDataModel model, String name, CommentAndAttributeInfo commentsAndAttributes, String instanceBaseName)
        {
            Trace.Assert(model != null);
            Model = model;
            Name = name; // name in iec code, without any namespace!
            // The requested base name is passed through the model, so the stored InstanceBaseName
            // can differ from the argument, for example "T_" plus the signature name as given by
            // AbstractExportSignature.
            InstanceBaseName = Model.GetUniqueVariableName(instanceBaseName);
            CommentsAndAttributes = commentsAndAttributes;
        }

        #region Namespace handling

        /// <summary>
        /// Reports one error per invalid component and keeps going, so a namespace such as "A..B"
        /// splits into "A", "" and "B", and each is checked on its own; nothing is thrown and
        /// nothing is returned.
        /// </summary>
        internal void VerifyNameSpaceComponents(String[] modifiedNamespace, ISignature signature)
        {
            // A signature whose original name starts with a double underscore counts as a system
            // name, and that relaxes the identifier rule applied to every component.
            Boolean isSystemName = signature.OrgName.StartsWith("__", StringComparison.Ordinal);
            foreach(String s in modifiedNamespace)
            {
                if (!Common.IsValidNamespaceIdentifier(s, isSystemName))
                {
                    Model.AddMessage(String.Format("Invalid identifier in namespace: '{0}'", s), signature, Severity.Error);
                }
            }
        }
        #endregion
        #region Comment Handling

        /// <summary>
        /// Builds the comment by joining the documentation comment and then the normal comment with
        /// no separator between them; null or empty parts are skipped, so the result is "" when
        /// neither exists or when there is no comment info at all.
        /// </summary>
        internal String PreferredComment
        {
            get
            {
                String stComment = "";

                CommentAndAttributeInfo cai = CommentsAndAttributes;
                if (cai != null)
                {
                    Attribute? fcc = cai.DocuComment;
                    if (fcc != null)
                    {
                        String stFormalComment = fcc.Value.Value;
                        if (!string.IsNullOrEmpty(stFormalComment))
                            stComment += stFormalComment;
                    }
                    fcc = cai.NormalComment;
                    if (fcc != null)
                    {
                        String stNormalComment = fcc.Value.Value;
                        if (!string.IsNullOrEmpty(stNormalComment))
                            stComment += stNormalComment;
                    }
                }
                return stComment;
            }
        }

        #endregion

        #region Validation
        /// <summary>
        /// Same check as the signature-only overload, but the system-name relaxation also applies
        /// when the variable's own name starts with a double underscore or the variable is an
        /// output connection point, and errors are reported against both the signature and the
        /// variable.
        /// </summary>
        internal void VerifyNameSpaceComponents(String[] modifiedNamespace, ISignature signature, IVariable variable)
        {
            Boolean isSystemName = signature.OrgName.StartsWith("__", StringComparison.Ordinal);
            isSystemName |= variable.OrgName.StartsWith("__", StringComparison.Ordinal);
            isSystemName |= variable.HasFlag(VarFlag.OutputConnectionPoint);
            foreach (String s in modifiedNamespace)
            {
                if (!Common.IsValidNamespaceIdentifier(s, isSystemName))
                {
                    Model.AddMessage(String.Format("Invalid identifier in namespace: '{0}'", s), signature, variable, Severity.Error);
                }
            }
        }
        #endregion
        #region Abstracted Interface for Subclasses
        /// <summary>
        /// Shared empty arrays that let callers return "nothing" without allocating or returning
        /// null.
        /// </summary>
        internal static readonly ExportedExecutableSignature[] NO_EXECUTABLE_SIGS = new ExportedExecutableSignature[0];
        internal static readonly ISignature[] NO_SIGNATURES = new ISignature[0];
        #endregion
    }

    /// <summary>
    /// The self-referencing generic constraints let top-level signatures and type signatures share
    /// the member bookkeeping while each keeps its own variable, property and executable member
    /// types.
    /// </summary>
    internal abstract class AbstractExportSignature<
        TVariable, TPropertyVariable, TExecutableMember, TSignature
        > : ExportElement
        where TVariable : AbstractExportMember<TVariable, TPropertyVariable, TExecutableMember, TSignature>
        where TPropertyVariable : TVariable
        where TExecutableMember : TVariable
        where TSignature : AbstractExportSignature<TVariable, TPropertyVariable, TExecutableMember, TSignature>
    {
        /// <summary>
        /// One shared empty array per closed generic type, returned when a subclass has no
        /// executable members.
        /// </summary>
        internal static readonly TExecutableMember[] NO_EXECUTABLE_MEMBERS = new TExecutableMember[0];

        /// <summary>
        /// Subclasses that can hold methods or actions override this; the base version always
        /// reports none.
        /// </summary>
        internal virtual IList<TExecutableMember> ExportedExecutables
        {
            get { return NO_EXECUTABLE_MEMBERS; }
        }

        /// <summary>
        /// Plain variables and variable-monitored properties both go into ExportedVars, while
        /// call-monitored properties go into ExportedProps; each member's IndexInParent is its
        /// position in the list it was added to.
        /// </summary>
        internal readonly LList<TVariable> ExportedVars = new LList<TVariable>();
        internal readonly LList<TPropertyVariable> ExportedProps = new LList<TPropertyVariable>();


        internal AbstractExportSignature(SymbolConfigDataModel model, string name, CommentAndAttributeInfo commentsAndAttributes)
        : base(model, name, commentsAndAttributes, "T_"+name)
        { }

        internal AbstractExportSignature(SymbolConfigDataModel model, string name, CommentAndAttributeInfo commentsAndAttributes, String instanceBaseName)
        : base(model, name, commentsAndAttributes, instanceBaseName)
        { }

        /// <summary>
        /// Members are enumerated in a fixed order: all variables, then all properties, then all
        /// executables, so consumers that count or index across the combined sequence depend on
        /// this order.
        /// </summary>
        internal IEnumerable<TVariable> ExportedMembers
        {
            get
            {
                return
                ExportedVars    .ConcatNullable<TVariable>(ExportedProps)
                                .ConcatNullable<TVariable>(ExportedExecutables);
            }
        }

        internal int ExportedMemberCount
        {
            // The sum is checked, so an overflowing total throws OverflowException instead of
            // wrapping to a negative count.
            get { return checked(ExportedVars.Count + ExportedProps.Count + ExportedExecutables.Count); }
        }
    }

    /// <summary>
    /// Adds to a POU or global signature the namespace information and the lookup that finds an
    /// unshadowed IEC path to its members.
    /// </summary>
    internal abstract class AbstractTopLevelSignature
        : AbstractExportSignature<
            AbstractExportedVariable,
            ExportedCallPropertyVariable,
            ExportedExecutableVariable,
            AbstractTopLevelSignature
        >
    {
        internal static readonly String EMPTY_NODE_NAME = String.Empty;
        /// <summary>
        /// A one-element array holding the empty name marks a namespace attribute that is present
        /// but empty, which is different from having no attribute (ModifiedNamespace null).
        /// </summary>
        internal static readonly String[] EMPTY_NODE_NAMESPACE = new String[] { EMPTY_NODE_NAME };

        /// <summary>
        /// Path searched first when the signature forces the system namespace.
        /// </summary>
        internal static readonly String[] SYSTEM_IEC_NAMESPACE = new String[] { "__SYSTEM"};

        internal readonly ISignature6 Signature;
        /// <summary>
        /// Read from the Groupable signature flag; when set, lookups start in the __SYSTEM
        /// namespace and qualified names get the "__SYSTEM." prefix.
        /// </summary>
        internal readonly Boolean SystemNameSpaceForced;
        /// <summary>
        /// Null when the signature has no namespace attribute, the shared empty-node array when the
        /// attribute is "", and otherwise the dot-separated components.
        /// </summary>
        internal readonly String[] ModifiedNamespace;
        /// <summary>
        /// The application name components, followed by the library-derived namespace when the
        /// signature comes from a library.
        /// </summary>
        internal readonly String[] DefaultNamespace;

        internal readonly bool LibrarySignature;

        /// <summary>
        /// Cache shared by the variable and the method lookup: the prefix is reused whenever the
        /// cached scope already contains the next item searched for, which skips the full path
        /// search.
        /// </summary>
        private String _lastSuccessfullyUsedIecPathPrefix;
        private IScopeWrapper _lastSuccessfullyUsedIecPathScope;

        /// <summary>
        /// The namespace attribute has three outcomes: "" gives the empty-node namespace, null
        /// leaves ModifiedNamespace null, and a value such as "A.B" is split into "A" and "B" and
        /// validated. Only the split case is validated.
        /// </summary>
        internal AbstractTopLevelSignature(SymbolConfigDataModel model, ISignature6 signature)
            : base(model, signature.OrgName, CommentAndAttributeInfo.CreateForNamespaceTreeIf(model, signature))
        {
            this.Signature = signature;
            SystemNameSpaceForced = signature.GetFlag(SignatureFlag.Groupable);
            String stNamespace = signature.GetAttributeValue("namespace");
            if (stNamespace == "")
                ModifiedNamespace = EMPTY_NODE_NAMESPACE;
            else if (stNamespace != null)
            {
                ModifiedNamespace = stNamespace.Split('.');
                VerifyNameSpaceComponents(ModifiedNamespace, signature);
            }
            // A signature counts as coming from a library when it has a non-empty library path;
            // this also decides whether DefaultNamespace gets the library namespace appended.
            LibrarySignature = !string.IsNullOrEmpty(Signature.LibraryPath);
            if (LibrarySignature)
                DefaultNamespace = Model.AppNameSplit.Concat(Model.NamespaceDerivation.GetNamespace(Signature.LibraryPath)).ToArray();
            else DefaultNamespace = Model.AppNameSplit;
        }

        internal bool HasModifiedNamespace
        {
            get { return ModifiedNamespace != null; }
        }

        /// <summary>
        /// True both for the shared marker array (compared by reference) and for any other
        /// single-element array whose only entry is the empty name, so arrays built elsewhere are
        /// recognized too.
        /// </summary>
        internal static bool IsEmptyNodeNamespace(String[] modifiedNamespace)
        {
            if (modifiedNamespace == EMPTY_NODE_NAMESPACE)
                return true;
            if (modifiedNamespace.Length == 1 && modifiedNamespace[0] == EMPTY_NODE_NAME)
                return true;
            return false;
        }

        /// <summary>
        /// Returns the qualified prefix, ending in '.', under which the variable is reachable. It
        /// tries, in order, the cached scope, the __SYSTEM path if forced, each library namespace
        /// shortest first, and then the root scope. If all of them fail, it reports an error and an
        /// info hint and returns the bare signature name without a trailing dot.
        /// </summary>
        public String GetVerifiedFullQualifiedInstanceIdentifiers(IVariable variable)
        {
            // szenario: FUF1 is instantiated. We arrive in this function during semantic check of '_bme' from 'b4 := eg._bme;'. 
            // Problem with the old code: The first match was 'foo1.FUF1' which violates e.g. '_bme'. But there is a second match: '__global.FUF1'.

            if (_lastSuccessfullyUsedIecPathScope != null && ScopeContainsVariable(_lastSuccessfullyUsedIecPathScope, variable))
                return _lastSuccessfullyUsedIecPathPrefix;

            IScopeWrapper varScope;
            bool varScopeUsedSigName;
            // Normally, we start searching in the surrounding namespaces.
            // But if the exported POU has a system namespace forced (__new), all its variables share the system namespace as well!
            // Exception to this rule: The searched variable itself has already a system namespace forcing flag (__new).
            if (SystemNameSpaceForced)
            {
                // A forced system namespace is tried first; if the variable is not found there,
                // the search falls through to the library and root paths instead of failing.
                varScope = TryFindScopeForVariableByIecPath(variable, SYSTEM_IEC_NAMESPACE, out varScopeUsedSigName);
                if (varScope != null)
                {
                    _lastSuccessfullyUsedIecPathScope = varScope;
                    _lastSuccessfullyUsedIecPathPrefix = CreatePrefix(SYSTEM_IEC_NAMESPACE, varScopeUsedSigName);
                    return _lastSuccessfullyUsedIecPathPrefix;
                }
            }

            if (!string.IsNullOrEmpty(Signature.LibraryPath))
            {
                // Shorter namespace paths are tried before longer ones, so the first path that
                // reaches the variable unshadowed wins.
                var librarypaths = Model.NamespaceDerivation.GetAllNameSpacesShortestFirst(Signature.LibraryPath);
                if (librarypaths != null)
                {
                    foreach (var iecPathElements in librarypaths)
                    {
                        varScope = TryFindScopeForVariableByIecPath(variable, iecPathElements, out varScopeUsedSigName);
                        if (varScope != null)
                        {
                            _lastSuccessfullyUsedIecPathScope = varScope;
                            _lastSuccessfullyUsedIecPathPrefix = CreatePrefix(iecPathElements, varScopeUsedSigName);
                            return _lastSuccessfullyUsedIecPathPrefix;
                        }
                    }
                }
            }
            // A null path means the lookup starts directly in the model's root scope.
            varScope = TryFindScopeForVariableByIecPath(variable, null, out varScopeUsedSigName);
            if (varScope != null)
            {
                _lastSuccessfullyUsedIecPathScope = varScope;
                _lastSuccessfullyUsedIecPathPrefix = CreatePrefix(null, varScopeUsedSigName);
                return _lastSuccessfullyUsedIecPathPrefix;
            }

            // Used in the messages: for a library signature it becomes the full namespace path
            // plus the signature name, for example "Lib.Sub.FB.", and otherwise it stays the plain
            // name.
            String shadowedLibrarySignature = Signature.OrgName;
            if (!string.IsNullOrEmpty(Signature.LibraryPath))
            {
                var st = Model.NamespaceDerivation.GetNamespace(Signature.LibraryPath);
                if (st != null)
                    shadowedLibrarySignature = CreatePrefix(st, true);
            }

            String errorMsg1;
            String workaroundMsg;

            // no variable scope could be found => something has been shadowed
            if (!string.IsNullOrEmpty(Signature.LibraryPath))
            {
                errorMsg1 = string.Format(Strings.AllPathesForX0X1InLibraryX2AreShadowed, shadowedLibrarySignature, variable.OrgName, Signature.LibraryPath);
            }
            else
            {
                errorMsg1 = string.Format(Strings.AllPathesForX0X1AreShadowed, Signature.OrgName, variable.OrgName);
            }
            workaroundMsg = string.Format(Strings.AllPathesforX0X1AreShadowedAnotherWorkaround, shadowedLibrarySignature, variable.OrgName);

            // The error has no source position, while the workaround hint is attached to the
            // signature and variable so it appears at the declaration.
            Model.AddMessage(errorMsg1, Severity.Error);
            Model.AddMessage(workaroundMsg, Signature, variable, Severity.Info);
            // Last Resort, Old function's behaviour
            return Signature.OrgName;
        }

        /// <summary>
        /// Joins the path elements, each followed by '.', and appends the signature name and a dot
        /// when trySigName is set. For example, path "Lib","Sub" with trySigName true and name "FB"
        /// gives "Lib.Sub.FB."; a null path gives "FB." or "".
        /// </summary>
        private String CreatePrefix(IEnumerable<String> path, bool trySigName)
        {
            if (path == null)
            {
                if (trySigName)
                    return this.Signature.OrgName + '.';
                else return "";
            }
            StringBuilder sb = new StringBuilder();
            foreach (String pathElement in path)
            {
                sb.Append(pathElement);
                sb.Append('.');
            }
            if (trySigName)
            {
                sb.Append(Signature.OrgName);
                sb.Append('.');
            }
            return sb.ToString();
        }

        /// <summary>
        /// Walks the path from the root scope one element at a time and fails at the first element
        /// that opens no scope. In the reached scope it looks up the signature's name. If no
        /// variable of that name hides it and the first signature found is this one, the variable
        /// is searched in the signature's own scope (usedSigName true). Otherwise the reached scope
        /// itself is checked.
        /// </summary>
        private IScopeWrapper TryFindScopeForVariableByIecPath(IVariable variable, IEnumerable<String> pathElements, out bool usedSigName)
        {
            IVariable[] varDecls;
            ISignature[] sigDecls;
            IScopeWrapper scope = Model.Scope;
            if (pathElements != null)
            {
                foreach (String pathElement in pathElements)
                {
                    scope.FindDeclaration(pathElement, out varDecls, out sigDecls, out scope);
                    if (scope == null)
                    {
                        usedSigName = false;
                        return null;
                    }
                }
            }
            IScopeWrapper sigScope;
            scope.FindDeclaration(Signature.OrgName, out varDecls, out sigDecls, out sigScope);
            // A variable with the signature's name in this scope would shadow the signature, so
            // the signature-scope route is only tried when no such variable exists.
            if (varDecls == null || varDecls.Length == 0) // no var to prevent towards
            {
                // Reference comparison with the first declaration only: if another signature of
                // the same name comes first, this scope does not count as the signature's place.
                if (sigDecls != null && sigDecls.Length != 0 && Signature == sigDecls[0])
                {
                    // this was the correct place in the namespace tree, the hit without a var is at the right place => try to create signature variable scope
                    IScopeWrapper sigVarScope = this.Model.CreateSignatureScope(this.Signature);

                    // test if the signature variable scope contains the search variable => return it!
                    if(sigVarScope != null && ScopeContainsVariable(sigVarScope, variable))
                    {
                        usedSigName = true;
                        return sigVarScope;
                    }
                }
            }

            // test if the scope contains the search variable => return it!
            if (ScopeContainsVariable(scope, variable))
            {
                usedSigName = false;
                return scope;
            }

            usedSigName = false;
            return null;
        }

        /// <summary>
        /// Looks the variable's name up in the scope and accepts only when the first declaration
        /// found is this very variable object; a different variable of the same name means it is
        /// shadowed. The out parameter overwrites the local copy of scope only, not the caller's.
        /// </summary>
        private bool ScopeContainsVariable(IScopeWrapper scope, IVariable variable)
        {
            IVariable[] varDecls;
            ISignature[] sigDecls;
            scope.FindDeclaration(variable.Name, out varDecls, out sigDecls, out scope);
            // Check if it is the searched variable. If so, we are almost done.
            if (varDecls != null && varDecls.Length >= 1 && varDecls[0] == variable)
                return true;
            return false;
        }

        /// <summary>
        /// Same search order, caching and fallback as the variable overload, but it looks for a
        /// method or action signature, and the messages show its name followed by "(…)".
        /// </summary>
        internal String GetVerifiedFullQualifiedInstanceIdentifiers(ISignature methodOrAction)
        {
            // szenario: FUF1 is instantiated. We arrive in this function during semantic check of '_bme' from 'b4 := eg._bme;'. 
            // Problem with the old code: The first match was 'foo1.FUF1' which violates e.g. '_bme'. But there is a second match: '__global.FUF1'.

            if (_lastSuccessfullyUsedIecPathScope != null && ScopeContainsSignature(_lastSuccessfullyUsedIecPathScope, methodOrAction))
                return _lastSuccessfullyUsedIecPathPrefix;

            IScopeWrapper methodScope;
            bool methodScopeUsedSigName;
            // Normally, we start searching in the surrounding namespaces.
            // But if the exported POU has a system namespace forced (__new), all its variables share the system namespace as well!
            // Exception to this rule: The searched variable itself has already a system namespace forcing flag (__new).
            if (SystemNameSpaceForced)
            {
                // The same cache fields as the variable overload are updated here, so a variable
                // lookup can reuse a prefix found for a method and the other way round, as long as
                // the cached scope contains the item.
                methodScope = TryFindScopeForMethodByIecPath(methodOrAction, SYSTEM_IEC_NAMESPACE, out methodScopeUsedSigName);
                if (methodScope != null)
                {
                    _lastSuccessfullyUsedIecPathScope = methodScope;
                    _lastSuccessfullyUsedIecPathPrefix = CreatePrefix(SYSTEM_IEC_NAMESPACE, methodScopeUsedSigName);
                    return _lastSuccessfullyUsedIecPathPrefix;
                }
            }

            if (!string.IsNullOrEmpty(Signature.LibraryPath))
            {
                var methodLibraryPaths = Model.NamespaceDerivation.GetAllNameSpacesShortestFirst(Signature.LibraryPath);
                if (methodLibraryPaths != null)
                {
                    foreach (var iecPathElements in methodLibraryPaths)
                    {
                        methodScope = TryFindScopeForMethodByIecPath(methodOrAction, iecPathElements, out methodScopeUsedSigName);
                        if (methodScope != null)
                        {
                            _lastSuccessfullyUsedIecPathScope = methodScope;
                            _lastSuccessfullyUsedIecPathPrefix = CreatePrefix(iecPathElements, methodScopeUsedSigName);
                            return _lastSuccessfullyUsedIecPathPrefix;
                        }
                    }
                }
            }
            methodScope = TryFindScopeForMethodByIecPath(methodOrAction, null, out methodScopeUsedSigName);
            if (methodScope != null)
            {
                _lastSuccessfullyUsedIecPathScope = methodScope;
                _lastSuccessfullyUsedIecPathPrefix = CreatePrefix(null, methodScopeUsedSigName);
                return _lastSuccessfullyUsedIecPathPrefix;
            }


            String shadowedLibrarySignature = Signature.OrgName;
            if (!string.IsNullOrEmpty(Signature.LibraryPath))
            {
                var st = Model.NamespaceDerivation.GetNamespace(Signature.LibraryPath);
                if (st != null)
                    shadowedLibrarySignature = CreatePrefix(st, true);
            }

            String errorMsg1;
            String workaroundMsg;

            // no method scope could be found => something has been shadowed
            if (!string.IsNullOrEmpty(Signature.LibraryPath))
            {
                errorMsg1 = string.Format(Strings.AllPathesForX0X1InLibraryX2AreShadowed, shadowedLibrarySignature, (methodOrAction.OrgName + "(…)"), Signature.LibraryPath);
            }
            else
            {
                errorMsg1 = string.Format(Strings.AllPathesForX0X1AreShadowed, Signature.OrgName, (methodOrAction.OrgName + "(…)"));
            }
            workaroundMsg = string.Format(Strings.AllPathesforX0X1AreShadowedAnotherWorkaround, shadowedLibrarySignature, (methodOrAction.OrgName + "(…)"));

            Model.AddMessage(errorMsg1, Severity.Error);
            // The hint is attached to the method or action rather than to the owning signature and
            // a variable.
            Model.AddMessage(workaroundMsg, methodOrAction, Severity.Info);

            // Last Resort, Old function's behaviour
            return Signature.OrgName;
        }

        /// <summary>
        /// Mirrors the variable search step by step, but tests containment with
        /// ScopeContainsSignature, so a variable named like the method makes the scope fail.
        /// </summary>
        private IScopeWrapper TryFindScopeForMethodByIecPath(ISignature method, IEnumerable<String> pathElements, out bool usedSigName)
        {
            IVariable[] varDecls;
            ISignature[] sigDecls;
            IScopeWrapper scope = Model.Scope;
            if (pathElements != null)
            {
                foreach (String pathElement in pathElements)
                {
                    scope.FindDeclaration(pathElement, out varDecls, out sigDecls, out scope);
                    if (scope == null)
                    {
                        usedSigName = false;
                        return null;
                    }
                }
            }
            IScopeWrapper sigScope;
            scope.FindDeclaration(Signature.OrgName, out varDecls, out sigDecls, out sigScope);
            if (varDecls == null || varDecls.Length == 0) // no var to prevent towards
            {
                if (sigDecls != null && sigDecls.Length != 0 && Signature == sigDecls[0])
                {
                    // this was the correct place in the namespace tree, the hit without a var is at the right place => try to create signature variable scope
                    IScopeWrapper sigVarScope = this.Model.CreateSignatureScope(this.Signature);

                    // test if the signature variable scope contains the search signature => return it!
                    if (sigVarScope != null && ScopeContainsSignature(sigVarScope, method))
                    {
                        usedSigName = true;
                        return sigVarScope;
                    }
                }
            }

            // test if the scope contains the search signature => return it!
            if (ScopeContainsSignature(scope, method))
            {
                usedSigName = false;
                return scope;
            }

            usedSigName = false;
            return null;
        }

        /// <summary>
        /// Fails as soon as any variable with the signature's name is declared in the scope, since
        /// that variable shadows it; otherwise it accepts only when the first signature found is
        /// the same object.
        /// </summary>
        private bool ScopeContainsSignature(IScopeWrapper scope, ISignature signature)
        {
            IVariable[] varDecls;
            ISignature[] sigDecls;
            scope.FindDeclaration(signature.Name, out varDecls, out sigDecls, out scope);
            // Check if it is the searched signature. If so, we are almost done.
            if (varDecls != null && varDecls.Length != 0)
                return false;
            if (sigDecls != null && sigDecls.Length >= 1 && sigDecls[0] == signature)
                return true;
            return false;
        }
    }

    /// <summary>
    /// Top-level POU or global signature that collects variables, properties and methods or actions
    /// for export.
    /// </summary>
    internal sealed class TopLevelSignature : AbstractTopLevelSignature
    {
        /// <summary>
        /// Created on the first executable member so signatures without methods share the empty
        /// array.
        /// </summary>
        private IList<ExportedExecutableVariable> _exportedExecutables;

        internal TopLevelSignature(SymbolConfigDataModel model, ISignature6 signature)
            : base(model, signature)
        { }

        /// <summary>
        /// Sorts the variable by how a property would be monitored: call-monitored properties go to
        /// ExportedProps and cannot be byte addressed, while variable-monitored properties and
        /// plain variables go to ExportedVars with the byte-addressed and hidden flags.
        /// </summary>
        public void AddVariable(IVariable4 variable, SymbolAccess effectiveAccess, Boolean byteAddressed = false, Boolean bHidden=false)
        {
            var kind = SymbolConfigObject.CheckPropertyMonitoringType(variable);
            if (kind == SymbolConfigObject.PropertyMonitoringKind.CallMonitored)
            {
                if (byteAddressed)
                    throw new InvalidOperationException("Byte addressed Properties are not allowed");

                // The index is taken before the add, so it equals the new element's position; the
                // assertion afterwards checks this invariant.
                int newIndex = ExportedProps.Count;
                ExportedCallPropertyVariable vic = new ExportedCallPropertyVariable(this, variable, newIndex, effectiveAccess);
                ExportedProps.Add(vic);
                Trace.Assert(ExportedProps[vic.IndexInParent] == vic);
            }
            else
            if (kind == SymbolConfigObject.PropertyMonitoringKind.VariableMonitored)
            {
                int newIndex = ExportedVars.Count;
                ExportedVariablePropertyVariable vic = new ExportedVariablePropertyVariable(this, variable, newIndex, effectiveAccess, byteAddressed, bHidden);
                ExportedVars.Add(vic);
                Trace.Assert(ExportedVars[vic.IndexInParent] == vic);
            }
            else
            {
                int newIndex = ExportedVars.Count;
                ExportedVariable vic = new ExportedVariable(this, variable, newIndex, effectiveAccess, byteAddressed, bHidden);
                ExportedVars.Add(vic);
                Trace.Assert(ExportedVars[vic.IndexInParent] == vic);
            }
        }

        /// <summary>
        /// The executable signature is registered with the model before its members and subtypes
        /// are built, and only then is the member variable that refers to it appended, with its
        /// index equal to its position in the list.
        /// </summary>
        internal void AddExecutableMember(ISignature subsig, string name)
        {
            if (_exportedExecutables == null)
                _exportedExecutables = new List<ExportedExecutableVariable>();
            var exec = new ExportedExecutableSignature(this.Model, (ISignature6)subsig, this, name);
            this.Model.AddExportedExecutableSignature(exec);
            exec.EnsureMembersAndSubTypes();
            int newIndex = _exportedExecutables.Count;
            ExportedExecutableVariable vic = new ExportedExecutableVariable(this, exec, newIndex, name);
            _exportedExecutables.Add(vic);
            Trace.Assert(_exportedExecutables[vic.IndexInParent] == vic);
        }

        /// <summary>
        /// Returns the lazily created list, or the shared empty array while no executable has been
        /// added.
        /// </summary>
        internal override IList<ExportedExecutableVariable> ExportedExecutables
        {
            get { return _exportedExecutables ?? NO_EXECUTABLE_MEMBERS; }
        }
    }

    /// <summary>
    /// Holder for static variables; it never gets properties or executables, only entries in
    /// ExportedVars.
    /// </summary>
    internal sealed class StaticVariableSignature
        : AbstractTopLevelSignature
    {
        internal StaticVariableSignature(SymbolConfigDataModel model, ISignature6 signature)
            : base(model, signature)
        { }

        /// <summary>
        /// Callers must not pass a valid call property, because only ExportedVars exists for static
        /// variables; the created member is returned so the caller can keep working with it.
        /// </summary>
        public ExportedStaticVariable AddVariable(IVariable4 variable, SymbolAccess effectiveAccess)
        {
            Trace.Assert(!(SymbolConfigObject.IsValidCallProperty(variable)));// integrity check: This may never happen!
            int newIndex = ExportedVars.Count;
            ExportedStaticVariable vic = new ExportedStaticVariable(this, variable, newIndex, effectiveAccess);
            ExportedVars.Add(vic);
            Trace.Assert(ExportedVars[vic.IndexInParent] == vic);
            return vic;
        }
    }

    /// <summary>
    /// Base for every exported data type; adds type class, sizes, sort rank and recursion checks to
    /// the shared member bookkeeping.
    /// </summary>
    internal abstract class ExportedTypesSignature
        : AbstractExportSignature<
            AbstractExportedTypeMember,
            ExportedCallPropertyTypeMember,
            ExportedExecutableTypeMember,
            ExportedTypesSignature
        >
    {
        internal readonly TypeClass TypeClass;
        /// <summary>
        /// Unlike TypeClass these output layout values are writable, so they can be set after
        /// construction.
        /// </summary>
        internal int OutputDataSize;
        internal byte OutputAlignment;
        internal byte OutputSwapSize;

        internal abstract int NativeSize { get; }

        internal abstract bool IsSuitableAsCallParameter { get; }
        internal abstract bool IsSuitableAsCallParameterMember { get; }

        internal abstract int SortOrderRank { get; }

        internal abstract int MaxPropertyReferenceNestingDepth { get; }

        internal abstract void CalculateSortOrderRank(HashSet<ExportedTypesSignature> cycleDetector);

        internal abstract void EnsureMembersAndSubTypes();
        internal abstract void Visit(IExportedTypeSignatureVisitor visitor);

        protected ExportedTypesSignature(SymbolConfigDataModel model, TypeClass typeClass, String name, CommentAndAttributeInfo commentAndAttributeInfo)
            : base(model, name, commentAndAttributeInfo)
        {
            this.TypeClass = typeClass;
        }

        protected ExportedTypesSignature(SymbolConfigDataModel model, TypeClass typeClass, String name, CommentAndAttributeInfo commentAndAttributeInfo, String instanceBaseName)
            : base(model, name, commentAndAttributeInfo, instanceBaseName)
        {
            this.TypeClass = typeClass;
        }

        internal virtual ExportedTypesSignature EffectiveType
        {
            get { return this; }
        }

        /// <summary>
        /// Returns the type name, with the prefix put in front when one is given; for example
        /// prefix "X" and name "T" give "XT".
        /// </summary>
        internal virtual String GetFullQualifiedInstanceIdentifier(String stGetSetPrefix = null)
        {
            if (String.IsNullOrEmpty(stGetSetPrefix))
                return this.Name;
            return stGetSetPrefix + this.Name;

        }

        /// <summary>
        /// Orders by sort rank, then by ordinal name, then by ordinal instance base name; the same
        /// object always compares equal. For example, ranks 1 and 2 decide the order before the
        /// names are looked at.
        /// </summary>
        internal static int CompareBySortOrderRank(ExportedTypesSignature a, ExportedTypesSignature b)
        {
            if (a == b) return 0;
            int x = a.SortOrderRank.CompareTo(b.SortOrderRank);
            if (x == 0)
            {
                x = StringComparer.Ordinal.Compare(a.Name, b.Name);
                if (x == 0)
                    x = StringComparer.Ordinal.Compare(a.InstanceBaseName, b.InstanceBaseName);
            }
            return x;
        }

        /// <summary>
        /// usedTypes holds only the types on the current recursion path: this type is added before
        /// visiting its members and removed in finally, even when a member check throws, so types
        /// used side by side in several places are not mistaken for cycles.
        /// </summary>
        internal virtual void CheckTypeRecursively(HashSet<ExportedTypesSignature> usedTypes)
        {
            try
            {
                usedTypes.Add(this);
                foreach (AbstractExportedTypeMember et in this.ExportedMembers)
                    et.CheckTypeRecursively(usedTypes);
            }
            finally
            {
                usedTypes.Remove(this);
            }
        }

        /// <summary>
        /// Builds the qualified name of the given signature: "__SYSTEM." when the system namespace
        /// is forced, otherwise the library namespace components each followed by '.', then the
        /// optional prefix and the signature name. For example, forced with no prefix and name "FB"
        /// gives "__SYSTEM.FB". A non-library signature without forcing gets no namespace.
        /// </summary>
        internal String GetFullQualifiedInstanceIdentifier(Boolean bSystemNameSpaceForced, ISignature signature, String stGetSetPrefix = null)
        {
            StringBuilder sb = new StringBuilder();
            // Whenever we reference a full qualified member or type in an extern instance, we have to take into account a possible forced system namespace:
            if (bSystemNameSpaceForced)
                sb.Append("__SYSTEM.");  // a system namespace is forced
            else if (!String.IsNullOrEmpty(signature.LibraryPath))
            {
                if (CompilerVersions.GE_V35_8_0)
                {
                    foreach (String n in this.Model.NamespaceDerivation.GetNamespace(signature.LibraryPath))
                    {
                        sb.Append(n);
                        sb.Append('.');
                    }
                }
                else sb.Append("System.String[].");
            }
            if (stGetSetPrefix != null)
                sb.Append(stGetSetPrefix);
            sb.Append(signature.OrgName);
            return sb.ToString();
        }

        public override string ToString()
        {
            return string.Format("{0}: {1}", Name, TypeClass);
        }
    }

    /// <summary>
    /// Exported type backed by a compiler type, which is resolved in the context of a signature.
    /// </summary>
    internal abstract class ExportedCompiledTypeSignature
        : ExportedTypesSignature
    {
        internal readonly IType CompilerType;
        internal readonly ISignature ContextSignature;

        /// <summary>
        /// The type class is taken from the compiler type itself, while the other constructor lets
        /// the caller pass a different class.
        /// </summary>
        protected ExportedCompiledTypeSignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature, String name, CommentAndAttributeInfo commentAndAttributeInfo)
            : this(model, compilerType, contextSignature, compilerType.Class, name, commentAndAttributeInfo)
        { }

        protected ExportedCompiledTypeSignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature, TypeClass typeClass, String name, CommentAndAttributeInfo commentAndAttributeInfo)
            : base(model, typeClass, name, commentAndAttributeInfo)
        {
            this.CompilerType = compilerType;
            this.ContextSignature = contextSignature;
        }

        protected ExportedCompiledTypeSignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature, String name, CommentAndAttributeInfo commentAndAttributeInfo, String instanceBaseName)
            : base(model, compilerType.Class, name, commentAndAttributeInfo, instanceBaseName)
        {
            this.CompilerType = compilerType;
            this.ContextSignature = contextSignature;
        }

        /// <summary>
        /// Not cached: every read asks the model for the size of the compiler type in its context
        /// signature.
        /// </summary>
        internal override int NativeSize
        {
            get { return this.Model.GetSize(CompilerType, ContextSignature); }
        }

    }

}

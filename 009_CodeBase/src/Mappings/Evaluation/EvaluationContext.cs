namespace CodeBase.Mappings.Evaluation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using CodeBase.CommonInterfaces;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Devices;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.GVLObject;
    using PELTELOR.ElreVia.POUObject;

    /// <summary>
    /// Maintains the context related to IO Mapping expression evalution.
    /// </summary>
    internal class EvaluationContext
    {
        /// <summary>
        /// Caches identifier lookups keyed by access path without the application prefix.
        /// </summary>
        private IPerformanceBuffer _performanceBuffer;

        private Context _context;

        /// <summary>
        /// Initializes a new instance of the <see cref="EvaluationContext"/> class.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        public EvaluationContext(int projectHandle)
        {
            _performanceBuffer = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IPerformanceBuffer>();

            _context = new Context(projectHandle);
        }

        /// <summary>
        /// Gets the active application.
        /// </summary>
        public Guid ActiveApplication
        {
            get
            {
                return _context.ActiveApplication;
            }
        }

        /// <summary>
        /// Gets the name of the application.
        /// </summary>
        public string ApplicationName
        {
            get
            {
                return _context.ApplicationName;
            }
        }

        /// <summary>
        /// Gets the type information.
        /// </summary>
        public ITypeInfo TypeInfo
        {
            get
            {
                return _context.TypeInfo;
            }
        }

        /// <summary>
        /// Gets a variable declared in a pou.
        /// </summary>
        /// <param name="pouName">Name of the POU holding the variable.</param>
        /// <param name="variableName">Name of the variable.</param>
        /// <returns>The variable, or null if not found.</returns>
        public IVariable GetVariable(string pouName, string variableName)
        {
            // Throws KeyNotFoundException when the POU is not loaded; the null result only covers
            // a missing variable. Keys are upper-cased object names plus the global mapping
            // signature name, so callers must pass the name in that form.
            return _context.Pous[pouName].All.FirstOrDefault(var => string.Equals(var.Name, variableName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Determines whether a application name is the same of informed.
        /// </summary>
        /// <param name="name">Name of informed application to compare.</param>
        /// <returns>
        /// True, if the name is the same; otherwise false.
        /// </returns>
        public bool IsApplication(string name)
        {
            return ApplicationName.Equals(name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets an information for a pou.
        /// </summary>
        /// <param name="pouName">Name of a POU to get information.</param>
        /// <returns>PouInfo of informed POU.</returns>
        public PouInfo GetPouInfo(string pouName)
        {
            // Global variable names are tried before POU names, so a global variable that shares a
            // name with a POU wins. The global lookup is case-sensitive.
            PouInfo pouInfo = _context.GlobalVariables.GetPouInfo(pouName);
            // A POU found this way carries only a signature, with no Variable and no ambiguity
            // flag.
            if (pouInfo == null && _context.Pous.ContainsKey(pouName))
            {
                ISignature signature = _context.Pous[pouName];
                pouInfo = new PouInfo
                {
                     Signature = signature
                };
            }

            return pouInfo;
        }

        /// <summary>
        /// Gets the associated expression from expression text.
        /// </summary>
        /// <param name="expressionText">Text of the expression.</param>
        /// <returns>Expression from text.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "This method will be kept non-static.")]
        public IExpression GetExpression(string expressionText)
        {
            ILanguageModelManager3 ilmm = (ILanguageModelManager3)SystemInstances.LanguageModelMgr;
            // The text is scanned as a standalone expression, without the precompile context, so
            // no name in it is resolved here.
            IScanner scanner = ilmm.CreateScanner(expressionText, true, false, false, false);
            IParser2 parser = (IParser2)ilmm.CreateParser(scanner);
            return parser.ParseExpression();
        }

        /// <summary>
        /// Gets the expression information based on expression text.
        /// </summary>
        /// <param name="expressionText">Text of the expression.</param>
        /// <returns>Information of expression.</returns>
        public IExpressionInfo GetExpressionInfo(string expressionText)
        {
            return _context.PreCompileContext.GetExpressionInfo(ActiveApplication, expressionText);
        }

        /// <summary>
        /// Creates a precompile scope.
        /// </summary>
        /// <param name="signatureGuid">Unique identifier for POU.</param>
        /// <returns>Precompile scope related to POU.</returns>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1616:ElementReturnValueDocumentationMustHaveText", Justification = "TODO: Fix and remove this when possible.")]
        public IPrecompileScope5 GetPreCompileScope(Guid signatureGuid)
        {
            return (IPrecompileScope5)_context.PreCompileContext.CreatePrecompileScope(signatureGuid);
        }

        /// <summary>
        /// Gets the identifier information for informed access path.
        /// </summary>
        /// <param name="accessPath">Full Access path of expression.</param>
        /// <returns>Identifier information of informed access path.</returns>
        public IIdentifierInfo GetIdentifierInfo(string accessPath)
        {
            string accessPathWithoutApplication;            
            // A path such as "App.GVL.x" with application "App" becomes "GVL.x". The name must be
            // followed by a dot or end the path, so "AppExtra.x" stays as it is.
            if (accessPath.Equals(ApplicationName, StringComparison.OrdinalIgnoreCase) || accessPath.StartsWith(ApplicationName + ".", StringComparison.OrdinalIgnoreCase))
            {
                accessPathWithoutApplication = accessPath.Substring(ApplicationName.Length).TrimStart('.');
            }
            else
            {
                accessPathWithoutApplication = accessPath;
            }

            // A null result is stored as well, and a stored null looks the same as no entry, so
            // unresolved paths are asked of the precompile context every time.
            IIdentifierInfo result = _performanceBuffer.GetStoredIdentifierInfo(accessPathWithoutApplication);
            if (result == null)
            {
                IIdentifierInfo[] identifierInfoArray = _context.PreCompileContext.GetIdentifierInfo(ActiveApplication, accessPathWithoutApplication);
                // Only the first match is kept when the path resolves to several identifiers.
                result = identifierInfoArray != null ? identifierInfoArray.FirstOrDefault() : null;
                _performanceBuffer.StoreIdentifierInfo(accessPathWithoutApplication, result);
            }

            return result;
        }

        /// <summary>
        /// Helper class to carry data for evaluation context. There is not a path in SDK to get the active application
        /// inside precompile context.
        /// </summary>
        private class Context
        {
            /// <summary>
            /// The cached data is static and shared by every instance, while each instance has its
            /// own project handle and precompile context; whichever instance reloads last decides
            /// what all of them see.
            /// </summary>
            private static bool _needUpdateVariables = false;

            private static GlobalVariables _globalVariables;

            private static Dictionary<string, ISignature> _pous;

            private static string _applicationName;

            private int _projectHandle;

            private IPreCompileContext _preCompileContext;

            static Context()
            {
                // These handlers are attached once per process and never removed; they only mark
                // the cache stale, and the reload happens on the next property read.
                SystemInstances.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
                SystemInstances.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);   
                AP.LanguageModelMgr.SignatureInserted += (sender, e) => _needUpdateVariables = true;
                AP.LanguageModelMgr.SignatureChanged += (sender, e) => _needUpdateVariables = true;
                AP.LanguageModelMgr.SignatureDeleted += (sender, e) => _needUpdateVariables = true;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Context"/> class.
            /// </summary>
            /// <param name="projectHandle">Handle for project.</param>
            public Context(int projectHandle)
            {
                _projectHandle = projectHandle;
                ActiveApplication = SystemInstances.Engine.Projects.GetProjectByHandle(_projectHandle).ActiveApplication;
                ILanguageModelManager3 ilmm = (ILanguageModelManager3)SystemInstances.LanguageModelMgr;
                TypeInfo = ilmm.TypeInfo;
                _preCompileContext = ilmm.GetPrecompileContext(ActiveApplication);
            }

            /// <summary>
            /// Gets the active application GUID.
            /// </summary>
            public Guid ActiveApplication { get; private set; }

            /// <summary>
            /// Gets the name of active application.
            /// </summary>
            public string ApplicationName
            {
                get
                {
                    // Reloads only when no name is cached; a pending variable update does not
                    // refresh the name. The flag is cleared here because the reload also rebuilds
                    // the variables.
                    if (string.IsNullOrEmpty(_applicationName))
                    {
                        LoadApplicationNameAndSignatures();
                        _needUpdateVariables = false;
                    }

                    return _applicationName;
                }
            }

            /// <summary>
            /// Gets the PreCompileContext object.
            /// </summary>
            public IPreCompileContext PreCompileContext
            {
                get 
                {
                    return _preCompileContext;
                }
            }

            /// <summary>
            /// Gets a object with informations for global variables.
            /// </summary>
            public GlobalVariables GlobalVariables
            {
                get
                {
                    if (_needUpdateVariables || _globalVariables == null)
                    {
                        LoadApplicationNameAndSignatures();
                        _needUpdateVariables = false;
                    }

                    return _globalVariables;
                }
            }

            /// <summary>
            /// Gets the informations for all pous.
            /// </summary>
            public Dictionary<string, ISignature> Pous
            {
                get
                {
                    if (_needUpdateVariables || _pous == null)
                    {
                        LoadApplicationNameAndSignatures();
                        _needUpdateVariables = false;
                    }

                    return _pous;
                }
            }

            /// <summary>
            /// Gets type information.
            /// </summary>
            public ITypeInfo TypeInfo { get; private set; }

            /// <summary>
            /// Called when primary project was switched.
            /// </summary>
            /// <param name="oldProject">Handle of old project.</param>
            /// <param name="newProject">Handle of new project.</param>
            private static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
            {
                // Clearing the name makes the next ApplicationName read reload even if the
                // variables were refreshed in between.
                _applicationName = null;
                _needUpdateVariables = true;
            }

            /// <summary>
            /// Called when an object were modified.
            /// </summary>
            /// <param name="sender">Object sender.</param>
            /// <param name="e">Event arguments.</param>
            private static void OnObjectModified(object sender, ObjectModifiedEventArgs e)
            {
                _needUpdateVariables = true;
            }

            /// <summary>
            /// Loads the name of the application and variables of the current project.
            /// </summary>
            private void LoadApplicationNameAndSignatures()
            {
                Dictionary<Guid, ISignature> signatures = new Dictionary<Guid, ISignature>();
                _pous = new Dictionary<string, ISignature>();
                _globalVariables = new GlobalVariables();

                // Get all signatures from project
                foreach (ISignature sign in _preCompileContext.AllSignatures)
                {
                    // Signatures with errors are skipped, so the variables of a GVL or POU that
                    // does not compile cannot be found.
                    bool containsError = sign.Messages.Where(m => m.Severity == Severity.Error || m.Severity == Severity.FatalError).Any();
                    if (!containsError)
                    {
                        // Add throws if two signatures share an object GUID.
                        signatures.Add(sign.ObjectGuid, sign);

                        // Get the signatures for all global mapping
                        if (sign.POUType.Equals(Operator.Global) && (sign.Name).Equals("IOCONFIG_GLOBALS_MAPPING", StringComparison.OrdinalIgnoreCase))
                        {
                            if (!_pous.ContainsKey(sign.Name))
                            {
                                _pous.Add(sign.Name, sign);
                            }
                        }
                    }
                }

                Type iGVL = typeof(IGVLObject);
                Type iLogicalGVL = typeof(ILogicalGVLObject);
                Type iPOU = typeof(IPOUObject);
                Type iApp = typeof(IApplicationObject);

                foreach (Guid objGuid in SystemInstances.ObjectMgr.GetAllObjects(_projectHandle))
                {
                    IMetaObjectStub currentObject = SystemInstances.ObjectMgr.GetMetaObjectStub(_projectHandle, objGuid);
                    if (iGVL.IsAssignableFrom(currentObject.ObjectType) || iLogicalGVL.IsAssignableFrom(currentObject.ObjectType))
                    {
                        // Get all signatures for variables inside GVLs.
                        if (signatures.ContainsKey(currentObject.ObjectGuid))
                        {
                            // A later object with the same upper-cased name overwrites an earlier
                            // one.
                            _pous[currentObject.Name.ToUpperInvariant()] = signatures[currentObject.ObjectGuid];
                        }
                    }
                    else if (iPOU.IsAssignableFrom(currentObject.ObjectType))
                    {
                        // Get all signatures for variables inside POUs.
                        if (signatures.ContainsKey(currentObject.ObjectGuid))
                        {
                            ISignature signature = signatures[currentObject.ObjectGuid];
                            // Only POUs whose signature is an IECObject are kept.
                            if (signature.POUType.Equals(Operator.IECObject))
                            {
                                _pous[currentObject.Name.ToUpperInvariant()] = signatures[currentObject.ObjectGuid];
                            }
                        }
                    }
                    else if (iApp.IsAssignableFrom(currentObject.ObjectType) && (currentObject.ObjectGuid == ActiveApplication || string.IsNullOrEmpty(_applicationName)))
                    {
                        // With several applications, the active application sets the name; an
                        // application enumerated earlier only fills it while no name is known.
                        _applicationName = currentObject.Name;
                    }
                }

                // Every global list, including the mapping list, feeds the global variable index
                // in dictionary order, so which list a duplicate entry points to follows that
                // order.
                foreach (var keyValuePair in _pous)
                {
                    ISignature signature = keyValuePair.Value;
                    if (signature.POUType.Equals(Operator.Global))
                    {
                        _globalVariables.Add(signature);
                    }
                }
            }
        }

        /// <summary>
        /// Indexes variables of all global lists by exact name; a name declared in more than one
        /// list keeps the first entry and is marked ambiguous.
        /// </summary>
        private class GlobalVariables
        {
            private Dictionary<string, PouInfo> _variables = new Dictionary<string, PouInfo>();

            /// <summary>
            /// Adds variables from pou signature.
            /// </summary>
            /// <param name="pouSignature">Signature of POU.</param>
            public void Add(ISignature pouSignature)
            {
                foreach (IVariable variable in pouSignature.All)
                {
                    string variableName = variable.Name;
                    if (!ContainsVariable(variableName))
                    {
                        _variables.Add(variableName, new PouInfo() { Variable = variable, Signature = pouSignature });
                    }
                    else
                    {
                        // The first list's variable stays stored; callers must check IsAmbiguous
                        // before trusting it.
                        _variables[variableName].IsAmbiguous = true;
                    }
                }
            }

            /// <summary>
            /// Determines whether a variable name exists in pou variables.
            /// </summary>
            /// <param name="variableName">Name of variable to verify.</param>
            /// <returns>True, if a variable name exists in pou variables; otherwise false.</returns>
            public bool ContainsVariable(string variableName)
            {
                return _variables.ContainsKey(variableName);
            }

            /// <summary>
            /// Gets the information for the informed variable.
            /// </summary>
            /// <param name="variableName">Name of variable to get information.</param>
            /// <returns>Information for informed variable name.</returns>
            public PouInfo GetPouInfo(string variableName)
            {
                if (!ContainsVariable(variableName))
                {
                    return null;
                }

                return _variables[variableName];
            }
        }
    }
}

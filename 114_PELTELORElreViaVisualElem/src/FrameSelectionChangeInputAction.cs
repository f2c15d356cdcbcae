using System;
using System.Text;
using System.Xml;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.LanguageModelUtilities;
using System.Windows.Forms;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Implements an action to change the selection for a frame element
    /// </summary>
    [TypeGuid("{4DF7DF60-C933-4318-97D1-72BCD264F510}")]
    [StorageVersion("3.3.0.0")]
    public class FrameSelectionChangeInputAction
        : GenericObject2
        , IInputActionHasDeclaration
        , IInputActionHasDeclaration2
        , IInputAction
        , IFindReplace
        , IInputActionHasCodeOncePerVisualization
        , IIntegratedVisuInputAction
        , IInputActionHasDeclaration3
        , IInputAction2
        , IInputAction3
        , IInputAction4
        , IInputActionSupportsRefactoring
        , IInputActionSupportsGenericRefactoring
    {
        #region fields

        [DefaultSerialization("Selection"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
        private SelectedFrameInfo _selection;
        [DefaultSerialization("GlobSel"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
        private GlobalFrameSelection _globalSelection = new GlobalFrameSelection();
        [DefaultSerialization("SelType"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
        private FrameSelectionConfigurationType _type = FrameSelectionConfigurationType.Locally;
        private const string VISUMEMBERVAR = "m_pParentVisu";
        private const string VISUPARENTVAR = "pParentVisu";
        private const string FRAMEMANTEMPVAR = "locframes";

        private const sbyte INDEX_ASSIGN = 0;
        private const sbyte INDEX_INDEX = 1;
        #endregion fields

        #region constructors

        /// <summary>
        /// will be called by the standard operations
        /// </summary>
        public FrameSelectionChangeInputAction()
        {
        }

        /// <summary>
        /// will be called by InputActions.xml reader
        /// </summary>
        /// <param name="type">the configuration type</param>
        /// <param name="localConfiguration">the local configuration</param>
        /// <param name="globalConfiguration">the global configuration</param>
        public FrameSelectionChangeInputAction(FrameSelectionType type, ILocalFrameSelectionChange localConfiguration, IGlobalFrameSelectionChange globalConfiguration)
        {
            _globalSelection = new GlobalFrameSelection();
            _type = FrameSelectionConfigurationType.Locally;
            // The assignment above is overwritten at once; type decides the configuration.
            _type = (FrameSelectionConfigurationType)type;

            // local configuration
            if (localConfiguration != null)
            {
                _selection = new SelectedFrameInfo();
                _selection.FrameElement = localConfiguration.FrameElement;
                _selection.SelectedIndex = localConfiguration.SelectedIndex;
            }

            // global configuration
            if (globalConfiguration != null)
            {
                // Type
                _globalSelection.Type = globalConfiguration.Type;

                // Assign
                _globalSelection.AssignDirectly = globalConfiguration.AssignDirectly;
                _globalSelection.AssignExpression = globalConfiguration.AssignExpression;

                // index
                _globalSelection.IndexExpression = globalConfiguration.IndexExpression;
            }
        }

        #endregion constructors

        #region members

        /// <summary>
        /// Creates a string representation according to IInputAction.CodeSnippet.
        /// </summary>
        /// <returns>String representation</returns>
        public override string ToString()
        {
            if (_type == FrameSelectionConfigurationType.Globally)
            {
                // assign
                string stAssign = String.Empty;
                switch (_globalSelection.assignType)
                {
                    case AssignType.Directly: stAssign = String.Format("'{0}'", _globalSelection.stAssignDirectly); break;
                    case AssignType.Expression: stAssign = _globalSelection.stAssignExpression; break;
                    default: break;
                }

                return String.Format("{0}, {1}", stAssign, _globalSelection.stIndexExpression);
            }
            else
            {
                if (_selection != null && _selection.Valid)
                    return String.Format("{0}", _selection.selectedindex);
            }

            return String.Empty;
        }

        internal FrameSelectionConfigurationType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        internal GlobalFrameSelection GlobalFrameSelection
        {
            get { return _globalSelection; }
        }

        internal SelectedFrameInfo SelectedFrameInfo
        {
            get { return _selection; }
        }

        #endregion members

        #region IInputAction Member

        /// <summary>
        /// Gets the code for the action.
        /// </summary>
        /// <param name="data">The variables declared by this action.</param>
        /// <returns>The code snippet.</returns>
        public string GenerateSTCode(IInputCodeGenerationData data)
        {
            if (_type == FrameSelectionConfigurationType.Locally)
            {
                System.Guid gdOwningObject;
                IInputCodeGenerationData5 data5 = data as IInputCodeGenerationData5;
                // IInputCodeGenerationData5 carries the owning object even when no element
                // instance exists; the element is only the fallback.
                if (data5 != null)
                {
                    gdOwningObject = data5.OwningObject;
                }
                else if (data.Element != null)
                {
                    gdOwningObject = data.Element.OwningObjectGuid;
                }
                else
                {
                    // Local code needs the owning object to find the frame element, so it cannot
                    // be generated without one.
                    throw new InvalidOperationException("The code generation for the frame selection is not possible with the given arguments");
                }

                return GetLocalSelectionCode(gdOwningObject, data as IInputCodeGenerationData2);
            }
            else
            {
                return GetGlobalSelectionCode(data);
            }
        }
        #endregion IInputAction Member

        #region IInputActionHasConfiguration Member

        /// <summary>
        /// Loads the values for the configuration dialog into the given control.
        /// </summary>
        /// <param name="control">The control where the values are written in, an instance of FrameSelectionControl</param>
        /// <param name="elem">The view containing this action.</param>
        /// <exception cref="ArgumentNullException">If control is null</exception>
        /// <exception cref="ArgumentException">If control is not a FrameSelectionControl</exception>
        public void Load(System.Windows.Forms.Control control, IVisualElem elem)
        {
            if (elem == null) throw new ArgumentNullException("elem");

            Load(control,
                APEnvironment.Engine.Projects.PrimaryProject.Handle,
                elem.OwningObjectGuid,
                elem);
        }

        /// <summary>
        /// Stores the values from the given dialog to this instance.
        /// </summary>
        /// <param name="control">The control where the values are written in, an instance of FrameSelectionControl</param>
        /// <exception cref="ArgumentNullException">If control is null</exception>
        /// <exception cref="ArgumentException">If control is not a FrameSelectionControl</exception>
        public void Save(Control control)
        {
            if (control == null) throw new ArgumentNullException("control");
            if (!(control is FrameSelectionControl)) throw new ArgumentException("control");

            FrameSelectionControl fsctrl = (FrameSelectionControl)control;
            // local selection
            _selection = fsctrl.LocalSelection.Selection;

            // global selection
            _globalSelection.stAssignDirectly = fsctrl.GlobalSelection.AssignDirectlyValue;
            _globalSelection.stAssignDirectlyOld = null;
            _globalSelection.stAssignExpression = fsctrl.GlobalSelection.AssignExpressionValue;
            _globalSelection.stIndexExpression = fsctrl.GlobalSelection.AssignIndexValue;
            _globalSelection.assignType = fsctrl.GlobalSelection.AssignType;

            // general
            _type = fsctrl.ConfigurationType;
        }
        #endregion IInputActionHasConfiguration Member

        #region helper methods

        /// <summary>
        /// Finds an element in the object with the specified guid
        /// </summary>
        /// <param name="gElem">The element's guid</param>
        /// <param name="gObject">The guid of the visual object</param>
        /// <returns>the element if found, otherwise null</returns>
        private IVisualElem FindFrameElementByGuid(Guid gElem, Guid gObject)
        {
            // false makes a missing visual object yield null here instead of an exception.
            System.Collections.IEnumerable elements = GetElementsByObjectGuid(gObject, false);
            if (elements == null) return null;

            foreach (IVisualElem elem in elements)
                if (elem.Identification == gElem)
                    return elem;

            return null;
        }

        /// <summary>
        /// Gets the elements contained in the given IVisualObject.
        /// </summary>
        /// <param name="gObject">The visual object</param>
        /// <returns>The elements</returns>
        private System.Collections.IEnumerable GetElementsByObjectGuid(Guid gObject)
        {
            return GetElementsByObjectGuid(gObject, true);
        }

        /// <summary>
        /// Gets the elements contained in the given IVisualObject.
        /// </summary>
        /// <param name="gObject">The visual object</param>
        /// <param name="bThrowIfNotFound">When true, an ArgumentException will be thrown if the element is not found
        /// When false, null will be returned in this case</param>
        /// <returns>The elements</returns>
        private System.Collections.IEnumerable GetElementsByObjectGuid(Guid gObject, bool bThrowIfNotFound)
        {
            IMetaObjectStub metaStub = Utilities.FindMetaObjectStubInAllProjects(gObject);
            if (metaStub == null)
            {
                // The single-argument overload always passes true, so Load throws for an unknown
                // object.
                if (bThrowIfNotFound) throw new ArgumentException("Cannot find visual object", "gObject");
                else return null;
            }

            IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(metaStub.ProjectHandle, metaStub.ObjectGuid);
            System.Diagnostics.Debug.Assert(meta != null);
            IVisualObject vis = (IVisualObject)meta.Object;
            System.Diagnostics.Debug.Assert(vis != null);
            // Returns a flat list where possible, so frames inside groups are found too.
            return InputUtilities.GetElementListFlatIfPossible(vis);
        }
        #endregion helper methods

        #region IInputActionHasDeclaration Member

        /// <summary>
        /// Gets the declarations for the action.
        /// </summary>
        /// <param name="elem">The element containing the action to generate the declaration</param>
        /// <returns>The declarations</returns>
        public string GenerateDeclarationSnippet(IVisualElem elem)
        {
            if (_type == FrameSelectionConfigurationType.Locally)
            {
                // search for parent visualization element
                IMetaObjectStub metaVisu = Utilities.FindMetaObjectStubInAllProjects(elem.OwningObjectGuid);
                StringBuilder snippet = new StringBuilder();
                if (metaVisu != null)
                {
                    snippet.Append("{implicit on}\r\n");
                    // The pointer type is the visualization's function block name with
                    // VISU_FB_EXTENSION appended.
                    snippet.AppendFormat("{0} : POINTER TO {1};", VISUPARENTVAR, metaVisu.Name + Constants.VISU_FB_EXTENSION);
                    snippet.Append("{implicit off}\r\n");
                }
                return snippet.ToString();
            }
            else
            {
                ILibraryIdentifiers libIdentifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                System.Diagnostics.Debug.Assert(libIdentifiers != null);

                return String.Format("{0} : {1};",
                    FRAMEMANTEMPVAR, libIdentifiers.IFrameManager);
            }
        }

        #endregion IInputActionHasDeclaration Member

        #region IInputActionHasDeclaration2 Member

        /// <summary>
        /// Gets the variables declared by this action.
        /// </summary>
        /// <param name="elem">The visual element containing this action.</param>
        /// <returns>The variables.</returns>
        public IVariableToDeclare[] GetVariablesToDeclare(IVisualElem elem)
        {
            // -1 is passed as project handle; this overload does not read it.
            return GetVariablesToDeclare(-1, elem.OwningObjectGuid, elem);
        }

        #endregion IInputActionHasDeclaration2 Member

        #region IFindReplace Member

        /// <summary>
        /// gets all texts that can be searched for or replaced
        /// </summary>
        /// <returns>the texts</returns>
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            int i = 0;
            if (_type == FrameSelectionConfigurationType.Globally)
            {
                SearchableTextBlock[] blocks = new SearchableTextBlock[2];

                // Assignment
                switch (_globalSelection.assignType)
                {
                    case AssignType.Directly:
                        blocks[0] = new SearchableTextBlock();
                        // An empty field is published as a single space so the search engine still
                        // gets a block it can position in; a replace at offset 0 then edits the
                        // real, empty string.
                        blocks[0].Text = _globalSelection.stAssignDirectly.Length > 0 ? _globalSelection.stAssignDirectly : " ";
                        blocks[0].PositionIds = new long[] { -1, i };
                        blocks[0].PositionOffsets = new int[2];
                        break;
                    case AssignType.Expression:
                        {
                            // The position id follows the ConfigurationEntry number of the field:
                            // 0 for the direct name, 1 for the expression, 2 for the index.
                            i = 1;
                            blocks[0] = new SearchableTextBlock();
                            blocks[0].Text = _globalSelection.stAssignExpression.Length > 0 ? _globalSelection.stAssignExpression : " ";
                            blocks[0].PositionIds = new long[] { -1, i };
                            blocks[0].PositionOffsets = new int[2];
                        }
                        break;
                }

                // blocks[0] stays null when assignType is neither Directly nor Expression; only
                // blocks[1] is always filled.
                i = 2;
                string stIndex = _globalSelection.stIndexExpression;
                blocks[1] = new SearchableTextBlock();
                blocks[1].Text = stIndex.Length > 0 ? stIndex : " ";
                blocks[1].PositionIds = new long[] { -1, i };
                blocks[1].PositionOffsets = new int[2];

                return blocks;
            }

            // A local selection has no free text to search or replace.
            return new SearchableTextBlock[0];
        }

        /// <summary>
        /// Replaces if possible. 
        /// </summary>
        /// <param name="nPosition">replaces if possible. If snippet is replaced this will be changed.</param>
        /// <param name="nLength">Length of selected text.</param>
        /// <param name="stReplacement">The new text.</param>
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            long localPos;
            short charPos;
            PositionHelper.SplitPosition(nPosition, out localPos, out charPos);

            // The low 6 bits of the local position select the field (mask 63); the numbers match
            // ConfigurationEntry and the PositionIds written by GetSearchableTextBlocks, so
            // position 2 maps to the index expression.
            ConfigurationEntry type = (ConfigurationEntry)(int)(localPos & 63L);
            string text = String.Empty;
            ConfigurationEntry confEntry = type;
            switch(confEntry)
            {
                case ConfigurationEntry.AssignDirectly:
                    text = _globalSelection.stAssignDirectly;
                    break;
                case ConfigurationEntry.AssignExpression:
                    text = _globalSelection.stAssignExpression;
                    break;
                case ConfigurationEntry.AssignIndex:
                    text = _globalSelection.stIndexExpression;
                    break;
            }
            // charPos is an offset into the text of the field picked above; an unknown entry
            // leaves text empty, so Remove throws unless charPos and nLength are both zero.
            text = text.Remove(charPos, nLength);
            text = text.Insert(charPos, stReplacement);
            // The same entry decides where the edited text goes, so a replace always writes back
            // to the field it was read from.
            ConfigurationEntry targetEntry = type;
            switch(targetEntry)
            {
                case ConfigurationEntry.AssignDirectly:
                    _globalSelection.stAssignDirectly = text;
                    break;
                case ConfigurationEntry.AssignExpression:
                    _globalSelection.stAssignExpression = text;
                    break;
                case ConfigurationEntry.AssignIndex:
                    _globalSelection.stIndexExpression = text;
                    break;
            }
        }

        #endregion IFindReplace Member

        #region custom code generation methods

        /// <summary>
        /// Creates the local selection code
        /// </summary>
        /// <param name="gdOwningObject">guid of the owning object</param>
        /// <param name="data">the code generation data</param>
        /// <returns>the generated code</returns>
        private string GetLocalSelectionCode(Guid gdOwningObject, IInputCodeGenerationData2 data)
        {
            if (_selection != null && _selection.Valid)
            {
                ILibraryIdentifiers libIdentifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                System.Diagnostics.Debug.Assert(libIdentifiers != null);

                // find element in element list 
                IVisualElem deElem = FindFrameElementByGuid(_selection.guidFrameElement, gdOwningObject);
                if (deElem != null)
                {
                    string parentVisuVarname = VISUPARENTVAR;
                    string parentVisuName = VISUMEMBERVAR;
                    string clientDataVarStr = "pClientData";

                    // Without IInputCodeGenerationData2 the fixed names from the declaration
                    // snippet are used.
                    if (data != null)
                    {
                        // Declared through GetVariablesToDeclare, which always returns exactly one
                        // variable, so the first name is the parent pointer.
                        System.Diagnostics.Debug.Assert(data.DeclaredVariables.Length == 1);
                        System.Diagnostics.Debug.Assert(data.DeclaredVariables[0].Count == 1);
                        parentVisuVarname = data.DeclaredVariables[0].VariableNames[0];
                        parentVisuName = data.SpecialVariables.ParentVisuVariable;
                        clientDataVarStr = data.SpecialVariables.ClientDataVariable;
                    }

                    StringBuilder snippet = new StringBuilder(400);
                    bool generateSingletonCode = !(data is IInputCodeGenerationData3) || ((IInputCodeGenerationData3)data).GenerateSingletonCode;
                    if (generateSingletonCode)
                    {
                        snippet.AppendLine(String.Format("{{IF NOT defined(variable:{0})}}", libIdentifiers.VersionIdentifiers.VisuElemFct_3_0_2_1));
                        string warningStr = Strings.OldLibraryVersionWithVersion_Pattern;
                        warningStr = String.Format(warningStr, "VisuElems.library", "3.0.2.1");
                        snippet.AppendLine(String.Format("{{warning '{0}' show_compile}}", warningStr));
                        snippet.AppendLine("{ELSE}");
                    }

                    // The parent pointer must be assigned before it is dereferenced in the next
                    // statement.
                    snippet.AppendFormat("{0} := {1};\r\n",
                         parentVisuVarname,
                        parentVisuName);
                    snippet.AppendFormat("{0}^.{1}.{2}({3}, {4});\r\n",
                        parentVisuVarname,
                        deElem.InstanceName,
                        "SETVISUINDEX",
                        clientDataVarStr,
                        _selection.selectedindex);

                    if (generateSingletonCode)
                        snippet.AppendLine("{END_IF}");

                    return snippet.ToString();
                }
                else return String.Format("{{warning '{0}'}}", Strings.InvalidFrameElementSelected_Warning);
            }
            // Nothing is generated for a missing or invalid local selection.
            return String.Empty;
        }

        /// <summary>
        /// Creates the global selection code
        /// </summary>
        /// <param name="data">the code generation data</param>
        /// <returns>the generated code</returns>
        private string GetGlobalSelectionCode(IInputCodeGenerationData data)
        {
            StringBuilder snippet = new StringBuilder(400);
            // The direct name is chosen by compiler version before the checks, so the blank test
            // below applies to the value actually emitted.
            string assignDirectly = CompilerVersionDependentGlobalAssignDirectly;
            // Code is only generated when the index and the active assignment are non-blank;
            // otherwise a compile warning takes its place so the build still reports the faulty
            // configuration.
            if (    // Index
                    (_globalSelection.stIndexExpression == null || _globalSelection.stIndexExpression.Trim().Length == 0)
                    // Assign directly
                    || (_globalSelection.assignType == AssignType.Directly && (assignDirectly == null || assignDirectly.Trim().Length == 0))
                    // Assign expression
                    || (_globalSelection.assignType == AssignType.Expression && (_globalSelection.stAssignExpression == null || _globalSelection.stAssignExpression.Trim().Length == 0)))
            {
                snippet.AppendFormat("{{warning '{0}'}}", Strings.InvalidFrameSelectionConfig_Warning);
            }
            else
            {
                string frameManVarStr = FRAMEMANTEMPVAR;
                string clientDataVarStr = "pClientData";

                ILibraryIdentifiers libIdentifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                System.Diagnostics.Debug.Assert(libIdentifiers != null);

                if (data is IInputCodeGenerationData2)
                {
                    IInputCodeGenerationData2 data2 = (IInputCodeGenerationData2)data;
                    // One declared variable, the frame manager interface returned by
                    // GetVariablesToDeclare.
                    System.Diagnostics.Debug.Assert(data2.DeclaredVariables.Length == 1);
                    System.Diagnostics.Debug.Assert(data2.DeclaredVariables[0].Count == 1);
                    frameManVarStr = data2.DeclaredVariables[0].VariableNames[0];
                    clientDataVarStr = data2.SpecialVariables.ClientDataVariable;
                }

                snippet.AppendFormat("{0} := {1}.GetFrameManager();\r\n",
                    frameManVarStr,
                    libIdentifiers.VisuManagerItf);

                string assignStr = String.Empty;
                switch (_globalSelection.assignType)
                {
                    case AssignType.Directly:
                        {
                            assignStr = String.Format("'{0}'", assignDirectly);
                        }
                        break;
                    case AssignType.Expression:
                        {
                            assignStr = String.Format("{{p {0}}}{1}",
                            data.BasePosition + (long)ConfigurationEntry.AssignExpression, _globalSelection.stAssignExpression);
                        }
                        break;
                }

                // The index expression is tagged with entry 2, matching the position ids used by
                // search, replace and refactoring.
                snippet.AppendFormat("{0}.SwitchToVisu({1}, {2}, {{p {3}}}{4});\r\n",
                    frameManVarStr,
                    assignStr,
                    clientDataVarStr,
                    data.BasePosition + (long)ConfigurationEntry.AssignIndex,
                    _globalSelection.stIndexExpression);
            }
            return snippet.ToString();
        }

        private string CompilerVersionDependentGlobalAssignDirectly
        {
            get
            {
                // < 3.3.0.0, or only the old value is set
                if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0) ||
                    (_globalSelection.stAssignDirectly == String.Empty && !String.IsNullOrEmpty(_globalSelection.stAssignDirectlyOld)))
                {
                    // Never returns null on this path, so the Trim call in GetGlobalSelectionCode
                    // cannot fail here.
                    return _globalSelection.stAssignDirectlyOld == null ? String.Empty : _globalSelection.stAssignDirectlyOld;
                }
                // >= 3.3.0.0
                else
                {
                    return _globalSelection.stAssignDirectly;
                }
            }
        }
        #endregion custom code generation methods

        #region IInputActionHasCodeOncePerVisualization Member

        /// <summary>
        /// Generates code which must be inserted once per visualization.
        /// </summary>
        /// <returns>The code snippet.</returns>
        public string GenerateSTCodeOncePerVisu()
        {
            ILibraryIdentifiers libIdentifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
            System.Diagnostics.Debug.Assert(libIdentifiers != null);

            StringBuilder builder = new StringBuilder(200);
            builder.AppendLine(String.Format("{{IF NOT defined(variable:{0})}}", libIdentifiers.VersionIdentifiers.VisuElemFct_3_0_2_1));
            string warningStr = Strings.OldLibraryVersionWithVersion_Pattern;
            warningStr = String.Format(warningStr, "VisuElems.library", "3.0.2.1");
            builder.AppendLine(String.Format("{{warning '{0}' show_compile}}", warningStr));
            builder.AppendLine("{END_IF}");
            return builder.ToString();
        }

        #endregion IInputActionHasCodeOncePerVisualization Member

        #region IIntegratedVisuInputAction Member

        /// <summary>
        /// Initializes the input action with the given context.
        /// </summary>
        /// <param name="visualElem">The visualElem instance.</param>
        /// <param name="variablePreprocessor">The variable preprocessor to use to convert the variable names in IEC format to the requested visualisation language.</param>
        /// <param name="guidApplication">The id of the application.</param>
        public void Initialize(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
        {
            // no initialization necessary
        }

        /// <summary>
        /// Gets the current availability status of the action.
        /// </summary>
        public IIntegratedVisuInputActionAvailability Available
        {
            get
            {
                return IIntegratedVisuInputActionAvailability.Available;
            }
        }

        /// <summary>
        /// Returns an error message specifying why the Available status is NotAvailable, IfPreconditionCode or IfCommandCode
        /// </summary>
        /// <returns>Error message or empty string if status is Available.</returns>
        public string Message
        {
            get
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Returns all (I/O) Variables for the action.
        /// </summary>
        /// <param name="visualElem">The visualElem instance.</param>
        /// <param name="variablePreprocessor">The variable preprocessor to use to convert the variable names in IEC format to the requested visualisation language.</param>
        /// <param name="guidApplication">The id of the application.</param>
        /// <returns></returns>
        public IInputVariable[] GetVariables(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
        {
            // Returns null for a local selection, which has no input variables.
            IInputVariable[] variables = null;
            if (FrameSelectionConfigurationType.Globally == _type)
            {
                variables = new IInputVariable[2];

                // assign variable
                string assignVariableName = null;
                if (_globalSelection.assignType == AssignType.Directly)
                {
                    // A direct name is quoted so it is read as a string literal; the expression is
                    // used as written.
                    assignVariableName = String.Format("'{0}'", _globalSelection.stAssignDirectly);
                }
                else // AssignType.Expression
                {
                    assignVariableName = _globalSelection.stAssignExpression;
                }
                // The array slots INDEX_ASSIGN and INDEX_INDEX are read back by position in
                // Execute.
                variables[INDEX_ASSIGN] = new InputVariable(assignVariableName, InputVariableType.StdLengthStringType, variablePreprocessor);

                // index variable
                variables[INDEX_INDEX] = new InputVariable(_globalSelection.stIndexExpression, InputVariableType.AnyIntType, variablePreprocessor);
            }
            return variables;
        }

        /// <summary>
        /// Called before the code generation to detect errors caused by action settings.
        /// </summary>
        /// <param name="variables">Access to all variables of the action (contains only the Input Variables).</param>
        /// <param name="variablePreprocessor">The variable preprocessor to convert generated errors to IntegratedVisualization environment.</param>
        /// <returns>True, when the preCheck contains errors, else false.</returns>
        public bool FinalCheckHasErrors(IInputVariable[] variables, IVariablePreprocessor variablePreprocessor)
        {
            return false;
        }

        /// <summary>
        /// Executes the action in integrated visualization
        /// </summary>
        /// <param name="arguments">Access to the parameter values of the Execute method.</param>
        /// <param name="variables">Access to all variables of the action.</param>
        /// <param name="variablePreprocessor">The variable preprocessor to convert generated errors to IntegratedVisualization environmentand back.</param>
        /// <param name="onlineManager">EibInput online callback handling. Can be used to cancel or start subsequent EibInput calls.</param>
        public void Execute(IIntegratedVisuInputActionExecuteArguments arguments, IInputVariable[] variables, IVariablePreprocessor variablePreprocessor, IIntegratedVisuOnlineManager onlineManager)
        {
            if (_type == FrameSelectionConfigurationType.Locally)
            {
                if (arguments.Visualisation is IVisualisationIECFrameAccess)
                {
                    IVisualisationIECFrameAccess vis = (IVisualisationIECFrameAccess)arguments.Visualisation;
                    IFrameElementBase frameElement = vis.FindFrameInstance(_selection.guidFrameElement);
                    if (frameElement == null)
                    {
                        throw new IntegratedVisuInputActionException(Strings.FrameNotFound_Error);
                    }
                    // The stored index is narrowed to short; larger values are truncated by the
                    // cast.
                    frameElement.SetVisuIndex(arguments.ClientData, (short)_selection.selectedindex, arguments.GeneratedVisualizationInstance.GlobalContext);
                }
                else
                {
                    throw new IntegratedVisuInputActionException(Strings.NoIVisualisationIECFrameAccess_Error);
                }
            }
            else
            {
                IGlobalContext context = arguments.GeneratedVisualizationInstance.GlobalContext;
                IFrameManagerBase manager = arguments.GeneratedVisualizationInstance.VisuManager.GetFrameManagerBase(context);

                // Relies on GetVariables order: slot 0 holds the visualization name, slot 1 the
                // index.
                string visuAssigment = (string)variables[INDEX_ASSIGN].OnlineVarRef.Value;
                // Convert.ToInt16 throws OverflowException for index values outside the short
                // range.
                short index = Convert.ToInt16(variables[INDEX_INDEX].OnlineVarRef.Value);

                manager.SwitchToVisu(visuAssigment, arguments.ClientData, index, context);
            }
        }

        #endregion IIntegratedVisuInputAction Member

        #region IInputActionHasDeclaration3 Member

        /// <summary>
        /// Loads the values for the configuration dialog into the given control. In contrast to IInputActionHasConfiguration, this overload is used when the visual element instance is not known, for example when the parameters of an inline replacement are defined.
        /// </summary>
        /// <param name="control">The control where the values should be written in, e.g. an instance of TextActionConfigurationControl. The dialog is passed again to Save.</param>
        /// <param name="nProjectHandle">The handle to the project of the visual object.</param>
        /// <param name="gdOwningObject">Guid of the ElreVia visual object where this object is placed in.</param>
        /// <param name="elem">If available, the visual element containing this action. Otherwise null.</param>
        /// <exception cref="ArgumentNullException">If control is null</exception>
        /// <exception cref="ArgumentException">If control is not a FrameSelectionControl</exception>
        public void Load(Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem)
        {
            if (control == null) throw new ArgumentNullException("control");
            if (!(control is FrameSelectionControl)) throw new ArgumentException("control");

            FrameSelectionControl fsctrl = (FrameSelectionControl)control;

            // get all frame elements
            System.Collections.IEnumerable elements = GetElementsByObjectGuid(gdOwningObject);
            List<IVisualElem> frameElements = new List<IVisualElem>();
            // Only frame elements are offered in the local selection list.
            foreach (IVisualElem elem2 in elements)
                if (elem2.IsFrame)
                    frameElements.Add(elem2);

            // Parametrize Local Group
            fsctrl.LocalSelection.FrameElements = frameElements.ToArray();
            fsctrl.LocalSelection.Selection = _selection;

            // Parametrize Global Group
            fsctrl.GlobalSelection.AssignDirectlyValue = _globalSelection.stAssignDirectly;
            fsctrl.GlobalSelection.AssignExpressionValue = _globalSelection.stAssignExpression;
            fsctrl.GlobalSelection.AssignIndexValue = _globalSelection.stIndexExpression;
            fsctrl.GlobalSelection.AssignType = _globalSelection.assignType;

            // general
            fsctrl.ConfigurationType = _type;
            fsctrl.CallingObject = gdOwningObject;

            // Intellisense
            fsctrl.InitializeIntellisense(nProjectHandle, gdOwningObject);
        }
        #endregion IInputActionHasDeclaration3 Member

        #region IInputAction2 Member

        /// <summary>
        /// Gets a value indicating whether the action is only executed on instances of the visual element. 
        /// This is always the case for visualization elements. 
        /// It might be false for other inputaction3 configurations and InputActions.xml entries.
        /// In this case all positional arguments require an element instance to generate the call code.
        /// </summary>
        public bool RequiresElementInstance
        {
            get
            {
                // Code can be generated without an element instance, from the owning object alone.
                return false;
            }
        }

        /// <summary>
        /// returns the localized name for that type of actions
        /// </summary>
        public string LocalizedName
        {
            get { return Strings.FrameSelectionInput_Name; }
        }

        /// <summary>
        /// Gets the variables declared by this action.
        /// </summary>
        /// <param name="nProjectHandle">The handle to the project of the visual object.</param>
        /// <param name="gdOwningObject">Guid of the ElreVia visual object where this object is placed in.</param>
        /// <param name="optionalElem">If available, the visual element containing this action. Otherwise null.</param>
        /// <returns>The variables.</returns>
        public IVariableToDeclare[] GetVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem)
        {
            if (_type == FrameSelectionConfigurationType.Locally)
            {
                IMetaObjectStub metaVisu = Utilities.FindMetaObjectStubInAllProjects(gdOwningObject);
                return new IVariableToDeclare[]
			    {   // search parent visualization element          
                    new InputVariableToDeclare(String.Format("POINTER TO {0}", metaVisu != null ? metaVisu.Name + Constants.VISU_FB_EXTENSION : "BYTE"))
                };
            }
            else
            {
                ILibraryIdentifiers libIdentifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                System.Diagnostics.Debug.Assert(libIdentifiers != null);

                return new IVariableToDeclare[1]
                {
                    new InputVariableToDeclare(libIdentifiers.IFrameManager)
                };
            }
        }

        #endregion IInputAction2 Member

        #region IInputActionSupportsWebVisualization Member

        /// <summary>
        /// Adds Configuration for Web Visu
        /// </summary>
        /// <param name="visualElem"></param>
        /// <param name="xmlGenerator"></param>
        /// <param name="xmlwriter"></param>
        /// <returns></returns>
        public System.Collections.Generic.ICollection<String> AppendConfigurationXmlSnippet(IVisualElem visualElem, IWebVisualizationXmlGenerator xmlGenerator, XmlTextWriter xmlwriter)
        {
            // The configuration type is always written first, so a reader can pick the local or
            // global layout.
            xmlwriter.WriteElementString("ConfigurationType", _type.ToString());
            if (FrameSelectionConfigurationType.Globally == _type) // global
            {
                // Assign Type
                string assignStr = null;
                if (_globalSelection.assignType == AssignType.Directly)
                {
                    assignStr = String.Format("'{0}'", _globalSelection.stAssignDirectly);
                }
                else // AssignType.Expression
                {
                    assignStr = _globalSelection.stAssignExpression;
                    IWebVisualizationXmlGenerator2 xmlGenerator2 = xmlGenerator as IWebVisualizationXmlGenerator2;
                    if (xmlGenerator2 != null)
                    {
                        // Generators implementing IWebVisualizationXmlGenerator2 get a normalized
                        // form of the expression.
                        assignStr = xmlGenerator2.AddNormalizedComplexVariable(assignStr);
                    }
                }
                AppendRpn(xmlGenerator, xmlwriter, "Assign", assignStr);

                // Index Expression
                AppendRpn(xmlGenerator, xmlwriter, "Index", _globalSelection.stIndexExpression);
            }
            else // local
            {
                // The local branch assumes _selection is set.
                xmlwriter.WriteElementString("FrameElement", _selection.guidFrameElement.ToString());
                xmlwriter.WriteElementString("Index", System.Xml.XmlConvert.ToString(_selection.selectedindex));
            }
            return null;
        }

        private void AppendRpn(IWebVisualizationXmlGenerator xmlGenerator, XmlTextWriter xmlwriter, string stTag, string stExpression)
        {
            // Empty expressions write no element at all, not an empty tag.
            if (!String.IsNullOrEmpty(stExpression))
            {
                xmlwriter.WriteStartElement(stTag);
                System.Collections.Generic.ICollection<IXmlSnippet> snippets = xmlGenerator.GetRPN(stExpression);
                foreach (IXmlSnippet xmlSnippet in snippets)
                {
                    xmlSnippet.AppendXmlSnippet(xmlwriter);
                }
                xmlwriter.WriteEndElement();
            }
        }

        #endregion IInputActionSupportsWebVisualization Member

        #region IInputAction3 Member

        public IEnumerable<IInputCodeSnippet> STSnippets
        {
            get
            {
                // Tags 1 and 2 are the ConfigurationEntry numbers that SetSnippetValue expects
                // back.
                if (_type == FrameSelectionConfigurationType.Globally) 
                    return new IInputCodeSnippet[] { new InputCodeSnippet(_globalSelection.AssignExpression, 1, false), new InputCodeSnippet(_globalSelection.IndexExpression, 2, false)};
                return new IInputCodeSnippet[0];
            }
        }

        public bool SetSnippetValue(string stSnippet, byte btTag)
        {
            if (_type == FrameSelectionConfigurationType.Globally) 
            {
                // Only tags 1 and 2 are accepted; tag 0, the direct name, is not an expression
                // snippet and returns false.
                ConfigurationEntry confEntry = (ConfigurationEntry)btTag;
                switch (confEntry)
                {
                    case ConfigurationEntry.AssignExpression:
                        _globalSelection.AssignExpression = stSnippet;
                        return true;
                    case ConfigurationEntry.AssignIndex:
                        _globalSelection.IndexExpression = stSnippet;
                        return true;
                }
            }
            return false;
        }
        #endregion IInputAction3 Member

        #region IInputActionSupportsRefactoring Member

        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            bool ret = false;

            // Renaming only applies to global configurations using an expression; a direct name
            // holds no identifiers.
            if ((FrameSelectionConfigurationType.Globally == _type) && (_globalSelection.Type == GlobalAssignType.Expression))
            {
                ConfigurationEntry confEntry = (ConfigurationEntry)(node.Position & 63L);
                switch(confEntry)
                {
                    case ConfigurationEntry.AssignExpression:
                        _globalSelection.AssignExpression = Utilities.Replace(_globalSelection.AssignExpression, renameOperation, node, out ret);
                        break;
                    case ConfigurationEntry.AssignIndex:
                        _globalSelection.IndexExpression = Utilities.Replace(_globalSelection.IndexExpression, renameOperation, node, out ret);
                        break;
                }
            }
            return ret;
        }

        #endregion IInputActionSupportsRefactoring Member

        #region IInputActionSupportsGenericRefactoring Member

        public bool Refactor(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node)
        {
            bool ret = false;
            if ((FrameSelectionConfigurationType.Globally == _type) && (_globalSelection.Type == GlobalAssignType.Expression))
            {
                ConfigurationEntry confEntry = (ConfigurationEntry)(node.Position & 63L);
                string refactoredText = null;
                switch ( confEntry)
                {
                    case ConfigurationEntry.AssignExpression:
                        // Empty fields are skipped, and the field is only overwritten when the
                        // helper reports a change.
                        if (!String.IsNullOrEmpty(_globalSelection.AssignExpression))
                        {
                            refactoredText = _globalSelection.AssignExpression;
                            ret = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref refactoredText);
                            if (ret)
                            {
                                _globalSelection.AssignExpression = refactoredText;
                            }
                        }
                        break;
                    case ConfigurationEntry.AssignIndex:
                        if (!String.IsNullOrEmpty(_globalSelection.IndexExpression))
                        {
                            refactoredText = _globalSelection.IndexExpression;
                            ret = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref refactoredText);
                            if (ret)
                            {
                                _globalSelection.IndexExpression = refactoredText;
                            }
                        }
                        break;
                }
            }
            return ret;
        }

        #endregion IInputActionSupportsGenericRefactoring Member

        /// <summary>
        /// Defines for which field of _globalSelection we can specify a position
        /// </summary>
        private enum ConfigurationEntry : long
        {
            AssignDirectly = 0,
            AssignExpression = 1,
            AssignIndex = 2
        }
    }
}

using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualElem {
    /// <summary/>
    [StorageVersion("3.3.0.0")]
    [TypeGuid("{C01CD804-0A56-4714-BA1B-1040CFC48B6B}")]
    public class InputOpenDialogAction : GenericObject2, IInputAction, 
        IInputActionReferencesVisualizations, IInputActionHasDeclaration, IInputActionHasDeclaration2, 
        IFindReplace, IInputActionSupportsRefactoring, IInputActionUsesCodeLiteral, IInputActionHasDeclaration3,
        IInputActionSupportsGenericRefactoring, IIntegratedVisuInputAction, IIntegratedVisuInputAction2, IInputAction2,
        IInputActionHasCodeOncePerVisualization, IInputActionHasDeclaration4, IValidatableInputAction, IInputAction3,
        IInputAction4 {

        /// <summary/>
        [StorageVersion("3.3.0.0")]
        [DefaultSerialization("Dialog")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string _stDialogOld;

        /// <summary/>
        [StorageVersion("3.3.0.0")]
        [DefaultSerialization("Dialog33")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string _stDialog;

        /// <summary/>
        private DeclaredVariables _declaredVariables;

        /// <summary>
        /// Snippet tag and position index that stand for the dialog name itself. Rename and
        /// Refactor mask a position down to its low six bits (0 to 63), so this is the highest
        /// index they can see. STCodeObjects tags the dialog snippet with this value.
        /// </summary>
        private const byte POSITION_TAG_DIALOG_TO_OPEN = 63;
        /// <summary>
        /// Fallback variable names returned by DeclaredVariables while no code generation data is
        /// attached, that is, while declarations are being collected rather than code emitted.
        /// </summary>
        private const string DIALOGMANAGER = "dialogManager";
        private const string DIALOG = "dialog";
        private const string DIALOG_INST = "pDialog";
        private const string EDIT_RESULT = "nEditResult";

        /// <summary/>
        [DefaultSerialization("Parameters")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        [StorageVersion("3.3.2.0")]
        [StorageDefaultValueEmptyCollection]
        private Hashtable _htParameters = new Hashtable();

        /// <summary/>
        [DefaultSerialization("Selected")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        [StorageVersion("3.3.2.0")]
        [StorageDefaultValueEmptyCollection]
        private Hashtable _htResultValues = new Hashtable();

        /// <summary/>
        [DefaultSerialization("OpenModal")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        [StorageVersion("3.5.5.0")]
        [StorageDefaultValue(true)]
        private bool _bOpenModal = true;

        /// <summary/>
        [DefaultSerialization("OpenCentered")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        [StorageVersion("3.5.5.0")]
        [StorageDefaultValue(true)]
        private bool _bOpenCentered = true;

        /// <summary/>
        [DefaultSerialization("PositionX")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        [StorageVersion("3.5.5.0")]
        [StorageDefaultValue(null)]
        private string _stPositionX = null;

        /// <summary/>
        [DefaultSerialization("PositionY")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        [StorageVersion("3.5.5.0")]
        [StorageDefaultValue(null)]
        private string _stPositionY = null;

        /// <summary/>
        public InputOpenDialogAction() {
        }

        /// <summary/>
        public override string ToString() {
            // Formats with the current name only, so an action whose name is still held only in
            // the old field prints an empty name.
            return string.Format("Open Dialog : {0}", _stDialog);
        }

        /// <summary>
        /// </summary>
        public override void AfterDeserialize() {
            // The base class restores the stored fields first, so the old and new dialog names are
            // both populated before the conversion runs.
            base.AfterDeserialize();
            // Converts a dialog reference stored in the older format into _stDialog, passing the
            // new field by ref so the helper can overwrite it.
            InputUtilities.ConvertOldReferencesDuringLoad(_stDialogOld, ref _stDialog);
        }

        /// <summary>
        /// </summary>
        internal string Dialog {
            get {
                return _stDialog;
            }
            set {
                _stDialog = value;
            }
        }

        /// <summary>
        /// </summary>
        internal IEnumerable<int> ResultValues {
            get {
                // Only the keys carry meaning; the setter stores null as every value. Hashtable
                // order is not defined, so callers must not depend on the order of results.
                foreach(int iResultValue in _htResultValues.Keys) {
                    yield return iResultValue;
                }
            }
            set {
                if(value == null)
                    throw new ArgumentNullException("ResultValues");
                // The setter replaces the whole set. Storing each value as a key collapses
                // duplicates, so the input 2, 2, 5 leaves two entries.
                _htResultValues.Clear();

                foreach(int iResultValue in value) {
                    _htResultValues[iResultValue] = null;
                }
            }
        }

        /// <summary>
        /// </summary>
        internal IEnumerable<KeyValuePair<string, string> > Parameters {
            get {
                // Yields only entries whose key and value are both non-empty strings. A parameter
                // that exists in the table but has no expression is skipped, so this getter can
                // return fewer pairs than _htParameters holds.
                foreach(DictionaryEntry entry in _htParameters) {
                    string stVariable = entry.Key as string;
                    string stValue = entry.Value as string;
                    if(string.IsNullOrEmpty(stVariable) == false && string.IsNullOrEmpty(stValue) == false) {
                        yield return new KeyValuePair<string, string>(stVariable, stValue);
                    }
                }
            }
            set {
                if(value == null)
                    throw new ArgumentNullException("Parameters");
                // The setter replaces the whole table. A later pair with the same key overwrites
                // an earlier one, and Hashtable throws on a null key.
                _htParameters.Clear();

                foreach(KeyValuePair<string, string> kvp in value) {
                    _htParameters[kvp.Key] = kvp.Value;
                }
            }
        }

        /// <summary>
        /// </summary>
        internal bool OpenCentered {
            get {
                return _bOpenCentered;
            }
            set {
                _bOpenCentered = value;
            }
        }

        /// <summary>
        /// </summary>
        public bool OpenModal {
            get {
                return _bOpenModal;
            }
            set {
                _bOpenModal = value;
            }
        }

        /// <summary>
        /// </summary>
        public string PositionX {
            get {
                return _stPositionX;
            }
            set {
                _stPositionX = value;
            }
        }
        /// <summary>
        /// </summary>
        public string PositionY {
            get {
                return _stPositionY;
            }
            set {
                _stPositionY = value;
            }
        }

        /// <summary>
        /// </summary>
        public string GenerateSTCode(IInputCodeGenerationData data) {
            // Reads the name through the version-dependent property, so on compilers before 3.3
            // the old field is used and an empty result yields only a warning.
            string stDialog = CompilerVersionDependentDialog;

            if(string.IsNullOrEmpty(stDialog) == false) {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                System.Diagnostics.Debug.Assert(idents != null);

                // _declaredVariables is normally created by GetVariablesToDeclareRecent with
                // bFbVariables false. The older declaration path does not create it, so a fresh
                // instance is used in that case.
                if(_declaredVariables == null)
                    _declaredVariables = new DeclaredVariables();
                // Attaching the data switches the DeclaredVariables getters from fixed fallback
                // names to the names actually declared for this element.
                _declaredVariables.InputCodeGenerationData = data;

                // Die generierten Variablen
                string stDialogManager = _declaredVariables.IDialogManager;
                string stIVisualisationDialog = _declaredVariables.IVisualisationDialog;
                string stClientDataVariable = _declaredVariables.ClientDataVariable;
                string stDialogManager5 = _declaredVariables.IDialogManager5;

                System.Text.StringBuilder sb = new System.Text.StringBuilder(400);

                // The version guard is emitted unless the data says singleton code is not wanted.
                // Data that does not implement IInputCodeGenerationData3 is always wrapped.
                bool bWrapWithCondition = !(data is IInputCodeGenerationData3) ||
                    ((IInputCodeGenerationData3)data).GenerateSingletonCode;
                if(bWrapWithCondition) 
                    sb.AppendLine(string.Format("{{IF defined(variable:{0})}}", idents.VersionIdentifiers.VisuElemBase_3_1_2_0));
                sb.AppendLine(GenerateSTRecentLibrarySetInputCode(stClientDataVariable, stDialogManager, stIVisualisationDialog, stDialogManager5, data as IInputCodeGenerationData6, _declaredVariables));
                if(bWrapWithCondition) {
                    sb.AppendLine("{ELSE}");
                    string stError = string.Format(Strings.OldLibraryVersionWithVersion_Pattern, "VisuElems.library", "3.1.2.0");
                    sb.AppendLine(string.Format("{{error '{0}' show_compile}}", stError));
                    sb.AppendLine("{END_IF}");
                }
                return sb.ToString();
            } else {
                // Without a dialog name no call is generated; the compiler shows a warning.
                string stWarning = Strings.NoDialogConfigured;
                return string.Format("{{warning '{0}' show_compile}}", stWarning);
            }
        }

        #region Load and save
        

        /// <summary>
        /// Loads an action with configuration from an existing instance. 
        /// </summary>
        /// <param name="control">The control to load action to</param>
        /// <param name="elem">The element containing this action</param>
        public void Load(Control control, IVisualElem elem) {
            // This overload asks for the element only to take its owning object's GUID. The
            // project handle always comes from the primary project, and the overload with explicit
            // arguments does the real work.
            if(elem == null)
                throw new ArgumentNullException("Argument must not be null for a call to Load(Control, IVisualElem)", "elem");
            Load(control, APEnvironment.Engine.Projects.PrimaryProject.Handle, elem.OwningObjectGuid, elem);
        }

        /// <summary>
        /// Saves an action.
        /// </summary>
        /// <param name="control">The control storing the newly configured action</param>
        public void Save(Control control) {
            // The control must be the matching InputOpenDialogControl; any other control type is
            // rejected before a field is touched.
            if(control == null)
                throw new ArgumentNullException("control");
            if(!(control is InputOpenDialogControl))
                throw new ArgumentException("control");
            InputOpenDialogControl generic = (InputOpenDialogControl)control;

            _stDialog = generic.Dialog;
            // Clearing the legacy name makes CompilerVersionDependentDialog prefer _stDialog from
            // now on, even when _stDialog is null, because the fallback needs the old field to be
            // non-null.
            _stDialogOld = null;
            // The tables are taken from whatever the control's properties return rather than
            // filled entry by entry, so their contents follow the control's own rules.
            _htParameters = generic.Parameters;
            _htResultValues = generic.ResultValues;
            _bOpenCentered = generic.OpenCentered;
            _bOpenModal = generic.OpenModal;
            _stPositionX = generic.PositionX;
            _stPositionY = generic.PositionY;
        }
        #endregion

        #region IFindReplace Members

        /// <summary/>
        public SearchableTextBlock[] GetSearchableTextBlocks() {
            // Exposes exactly one searchable block, the dialog name, with two position ids and
            // zero offsets. Replace below edits only _stDialog, so search hits in parameter
            // expressions are not offered through this interface.
            SearchableTextBlock[] arrBlocks = new SearchableTextBlock[1];
            arrBlocks[0] = new SearchableTextBlock();
            arrBlocks[0].Text = _stDialog;
            arrBlocks[0].PositionIds = new long[] { -1, 0 };
            arrBlocks[0].PositionOffsets = new int[2];
            return arrBlocks;
        }

        /// <summary/>
        public void Replace(long nPosition, int nLength, string stReplacement) {
            long lPositionId;
            short nOffset;
            // The combined position encodes a block id and a character offset. Only the offset is
            // used, because there is a single block.
            PositionHelper.SplitPosition(nPosition, out lPositionId, out nOffset);
            string stText = _stDialog;
            // String.Remove and Insert throw ArgumentOutOfRangeException if the offset and length
            // do not fall inside the current name. For example, offset 4, length 3 and replacement
            // "X" turn "MainDlg" into "MainX".
            stText = stText.Remove(nOffset, nLength);
            stText = stText.Insert(nOffset, stReplacement);
            _stDialog = stText;
        }
        #endregion

        #region IInputAction (Fields and Methods), IInputAction2, IIntegratedVisuInputAction, (IInputAction3, IInputAction4)

        /// <summary/>
        private string GenerateSTRecentLibrarySetInputCode(string stClientDataVar, string stDialogManager, 
            string stDialog, string stDialogManager5, IInputCodeGenerationData6 data, DeclaredVariables declaredVariables) {
            if(CompilerVersions.GE_34) 
                return GenerateSTRecentLibrarySetInputCodeRecent(stClientDataVar, stDialogManager, stDialog, stDialogManager5, data, declaredVariables);
            else 
                return GenerateSTRecentLibrarySetInputCodeOld(stClientDataVar, stDialogManager, stDialog, data);
        }

        /// <summary/>
        private string GenerateSTRecentLibrarySetInputCodeOld(string stClientDataVar, string stDialogManager, string stDialog, IInputCodeGenerationData6 data) {
            // Generator for compilers before 3.4. It declares no rectangle or pointer variables,
            // so the dialog always opens modal with no position.
            System.Text.StringBuilder sb = new System.Text.StringBuilder(200);

            // The name is re-read here, so it may differ from the name used for parameter lookup,
            // which uses _stDialog directly.
            string stDialogName = CompilerVersionDependentDialog;
            if(stDialogName != null) {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                System.Diagnostics.Debug.Assert(idents != null);

                sb.AppendLine(string.Format("{0} := {1}.GetDialogManager();", stDialogManager, idents.VisuManagerItf));
                sb.AppendLine(string.Format("{0} := {1}.GetDialog('{2}');", stDialog, stDialogManager, stDialogName));
                // All following code runs only when the dialog manager returned a dialog; the
                // closing END_IF is appended on both branches below.
                sb.AppendLine(string.Format("IF {0} <> 0 THEN", stDialog));

                // The detailed path needs exactly three function block variables, in the order
                // returned by GetVariablesToDeclareOld: the client interface pointer, the output
                // info array and the output info list.
                if(_htParameters != null && 0 < _htParameters.Count && data != null && data.DeclaredFbVariables.Length == 3) {
                    int nCount = 0;
                    int nReferenceCount = 0;

                    string stClientInterface = data.DeclaredFbVariables[0].VariableNames[0];
                    string stInputInfoArray = data.DeclaredFbVariables[1].VariableNames[0];
                    string stInputInfoList = data.DeclaredFbVariables[2].VariableNames[0];

                    // Prepare hash table
                    Hashtable htResult = new Hashtable();
                    // Hashtable.Add throws on a duplicate parameter name. The lookup below
                    // upper-cases the configured key, so a match happens only when the dialog
                    // reports the parameter name in upper case.
                    IVisualInterfaceVariable[] parameters = Utilities.DetermineDialogParametersObsolete(_stDialog);
                    System.Diagnostics.Debug.Assert(parameters != null);
                    foreach(IVisualInterfaceVariable para in parameters)
                        htResult.Add(para.Name, para);

                    sb.AppendLine(string.Format("\t{0} := {1}.GetClientInterface({2}, {3});", stClientInterface, stDialogManager, stDialog, stClientDataVar));
                    sb.AppendLine(string.Format("\tIF {0} <> 0 THEN", stClientInterface));

                    // Perform the references first. This piece of code has to be upwards compatible
                    // and therefore hvae to be in the very same order as before.
                    foreach(object o in _htParameters.Keys) {
                        object oValue = _htParameters[o];
                        if(!(oValue is string))
                            continue;
                        string stValue = (string)oValue;
                        if(string.IsNullOrEmpty(stValue))
                            continue;

                        string stKey = o.ToString().ToUpper();
                        IVisualInterfaceVariable para = (IVisualInterfaceVariable)htResult[stKey];
                        if(para == null)
                            continue;

                        if(Operator.ADR == para.VariableType || Operator.REF == para.VariableType) {
                            sb.AppendLine(string.Format("\t\t{0}^.{1} := {2};", 
                                stClientInterface, para.Name, stValue));
                            nReferenceCount++;
                        }
                    }

                    // Now the output parameters
                    foreach(object o in _htParameters.Keys) {
                        object oValue = _htParameters[o];
                        if(!(oValue is string))
                            continue;
                        string stValue = (string)oValue;
                        if(string.IsNullOrEmpty(stValue))
                            continue;

                        string stKey = o.ToString().ToUpper();
                        IVisualInterfaceVariable para = (IVisualInterfaceVariable)htResult[stKey];
                        if(para == null)
                            continue;

                        if(Operator.REF == para.VariableType || Operator.REF_TO == para.VariableType) {
                            sb.AppendLine(string.Format("\t\t{0}[{1}].pDialogValueOffset := ADR({2}^.{3}) - ADR({2}^);",
                                stInputInfoArray, nCount, stClientInterface, para.Name));
                            sb.AppendLine(string.Format("\t\t{0}[{1}].nSizeDialogValue := SIZEOF({2}^.{3});",
                                stInputInfoArray, nCount, stClientInterface, para.Name));
                            sb.AppendLine(string.Format("\t\t{0}[{1}].pIECValue := ADR({2});", stInputInfoArray, nCount, stValue));
                            sb.AppendLine(string.Format("\t\t{0}[{1}].nSizeIECValue := SIZEOF({2});", stInputInfoArray, nCount, stValue));
                            nCount++;
                        }
                    }
                    sb.AppendLine(string.Format("\t{0}.arrInfo := ADR({1});", stInputInfoList, stInputInfoArray));
                    sb.AppendLine(string.Format("\t{0}.nCount := {1};", stInputInfoList, nCount));

                    // Builds a bit mask with bit n set for each result value n by shifting 1 left
                    // n times. For example, result values 1 and 3 give 2 | 8 = 10. Values of 0 or
                    // below set bit 0, and values of 64 or more shift the bit out and add nothing.
                    long lResultFlags = 0;
                    foreach(int iResultValue in _htResultValues.Keys) {
                        int iPos = iResultValue;
                        long lValue = 1;
                        while(iPos > 0) {
                            lValue = lValue << 1;
                            iPos--;
                        }
                        lResultFlags |= lValue;
                    }
                    sb.AppendLine(string.Format("\t{0}.dwWriteOutputFlags := {1};", stInputInfoList, lResultFlags));

                    // OpenDialog2 takes the output info list as its last argument; the path
                    // without parameters calls the plain OpenDialog instead.
                    sb.AppendLine(string.Format("\t{0}.OpenDialog2({1}, {2}, TRUE, 0, ADR({3}));", 
                        stDialogManager, stDialog, stClientDataVar, stInputInfoList));

                    sb.AppendLine("\tEND_IF");
                    sb.AppendLine("END_IF");
                } else
                    sb.AppendLine(string.Format("{0}.OpenDialog({1}, {2}, TRUE, 0);\r\nEND_IF", stDialogManager, stDialog, stClientDataVar));
            }

            return sb.ToString();
        }

        /// <summary/>
        private IVariableToDeclare[] GetVariablesToDeclareOld(IVisualElem elem, bool bFbVariables) {
            // Declaration list for compilers before 3.4. With bFbVariables set it returns the
            // three function block variables that GenerateSTRecentLibrarySetInputCodeOld reads by
            // index.
            ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
            System.Diagnostics.Debug.Assert(idents != null);

            int nCount = 0;
            bool bOutput = false;

            // Prepare hash table
            Hashtable htResult = new Hashtable();
            IVisualInterfaceVariable[] parameters = Utilities.DetermineDialogParametersObsolete(_stDialog);
            System.Diagnostics.Debug.Assert(parameters != null);
            foreach(IVisualInterfaceVariable para in parameters)
                htResult.Add(para.Name, para);

            // nCount counts REF and REF_TO parameters, which matches the output entries the
            // generator writes. bOutput becomes true for any non-empty expression, even when no
            // dialog parameter matches its key.
            foreach(object o in _htParameters.Keys) {
                object oValue = _htParameters[o];
                if(!(oValue is string))
                    continue;
                string stValue = (string)oValue;
                if(string.IsNullOrEmpty(stValue))
                    continue;

                string stKey = o.ToString().ToUpper();
                IVisualInterfaceVariable para = (IVisualInterfaceVariable)htResult[stKey];
                if(para != null) {
                    if(Operator.REF == para.VariableType || Operator.REF_TO == para.VariableType)
                        nCount++;
                }
                bOutput = true;
            }

            // The non-short-circuit & evaluates both flags. The array is sized 0..nCount-1, so
            // three REF parameters declare ARRAY[0..2].
            if(bFbVariables & bOutput)                           
                return new IVariableToDeclare[] {new InputVariableToDeclare(string.Format("POINTER TO {0}_VISU_STRUCT", _stDialog)),
                new InputVariableToDeclare(string.Format("ARRAY[0..{0}] OF VisuElems.VisuStructDialogOutputInfo", nCount - 1)),
                new InputVariableToDeclare("VisuElems.VisuStructDialogOutputInfoList")
                };
            else
                return new IVariableToDeclare[] {new InputVariableToDeclare(idents.IDialogManager), new InputVariableToDeclare(idents.IVisualisationDialog)          
                };
        }

        /// <summary/>
        private string GenerateSTRecentLibrarySetInputCodeRecent(string stClientDataVar, string stDialogManager,
            string stDialog, string stDialogManager5, IInputCodeGenerationData6 data, DeclaredVariables declaredVariables) {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(200);

            SortedList parameterList = new SortedList(_htParameters);
            string stDialogName = CompilerVersionDependentDialog;
            if(stDialogName != null) {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                System.Diagnostics.Debug.Assert(idents != null);

                // The caller already selects this method only for 3.4 and later, so the
                // undefined-instance warning is always emitted on this path.
                if(CompilerVersions.GE_34)  {
                    // checks if the instantiation of the dialog we want open was assigned
                    // check this in the resulting code
                    sb.AppendLine(string.Format("{{IF NOT defined (variable:{0})}}\r\n{{warning '{1}' show_compile}}\r\n{{END_IF}}", 
                        VisuInstanceNameBuilder.BuildInstanceName(data, stDialogName), 
                        string.Format(Strings.DialogNotInstantiatedOnPlcPattern, stDialogName)));
                }

                sb.AppendLine(string.Format("{0} := {1}.GetDialogManager();", stDialogManager, idents.VisuManagerItf));
                // Newer visualization profiles fetch the dialog through the IDialogManager5
                // interface, queried at run time. If the query fails the dialog variable is not
                // assigned here and the IF below decides.
                if(VisualizationProfileVersions.GE_V35_10) {
                    sb.AppendLine(string.Format("IF __QUERYINTERFACE({0}, {1}) THEN", stDialogManager, stDialogManager5));
                    sb.AppendLine(string.Format("{0} := {1}.GetDialogToOpen('{2}');", stDialog, stDialogManager5, stDialogName));
                    sb.AppendLine("END_IF");
                } else
                    sb.AppendLine(string.Format("{0} := {1}.GetDialog('{2}');", stDialog, stDialogManager, stDialogName));
                sb.AppendLine(string.Format("IF {0} <> 0 THEN", stDialog));

                Hashtable htResult = new Hashtable();
                bool bReferencesConfigured;
                // Besides the parameters, this reports whether the dialog's references were found.
                // From compiler 3.5.4 a false result adds a compile warning naming the dialog, and
                // generation carries on.
                IVisualInterfaceVariable[] parameters = Utilities.DetermineDialogParameters(_stDialog, data.ProjectHandle, data.OwningObject, out bReferencesConfigured);
                System.Diagnostics.Debug.Assert(parameters != null);
                if(CompilerVersions.GE_V35_4 && bReferencesConfigured == false) {
                    string stWarning = string.Format(Strings.DialogToOpenNotFound_Error, _stDialog);
                    sb.AppendLine(string.Format("{{warning '{0}' show_compile}}", stWarning));
                }
                foreach(IVisualInterfaceVariable para in parameters)
                    htResult.Add(para.Name, para);


                // Consume dialog parameter IN_OUT variable pointers
                string stDialogPointer = declaredVariables.DialogPointer;
                if(!string.IsNullOrEmpty(stDialogPointer)) {
                    foreach(object o in ParameterEnumeration()) {
                        object oValue = _htParameters[o];
                        if(!(oValue is string))
                            continue;
                        string stValue = (string)oValue;
                        if(string.IsNullOrEmpty(stValue))
                            continue;

                        string stKey = o.ToString().ToUpper();
                        IVisualInterfaceVariable para = (IVisualInterfaceVariable)htResult[stKey];
                        if(para == null)
                            continue;

                        if(Operator.REF_ASSIGN == para.VariableType)
                            sb.AppendLine(string.Format("{{implicit on}}\rIF __QUERYPOINTER({0}, {3}) THEN\r\t\t{3}^.{1} REF= {2};\r\t\t{3}^.GenInp.{1} REF= {2};\rEND_IF\r{{implicit off}}",
                                stDialog, para.Name, stValue, stDialogPointer));
                    }
                }


                // Now consume the references
                string stVisuvar = string.Empty;
                // From 3.5.6 the parent visualization pointer is set, and its element instance
                // becomes the calling element passed to OpenDialog4. An empty stVisuvar makes
                // AppendOpenDialogCall use the plain call.
                if(CompilerVersions.GE_V35_6) {
                    string stIVisualisationVariable = declaredVariables.IVisualisation;
                    if(string.IsNullOrEmpty(stIVisualisationVariable) == false) {
                        sb.AppendLine(string.Format("{0} := m_pParentVisu;", stIVisualisationVariable));
                        if (CompilerVersions.GE_V35_8)
                        {
                            if (data.Element != null)
                                stVisuvar = string.Format("{0}^.{1}", stIVisualisationVariable, data.Element.InstanceName);
                        }
                        else
                            stVisuvar = string.Format("{0}^.{1}", stIVisualisationVariable, data.Element.InstanceName);
                    }
                }

                // Resolved from the declared-variable slots. An empty result later makes
                // AppendOpenDialogCall pass 0 instead of a rectangle.
                string stSimpleRect = declaredVariables.VisuStructSimpleRectangle;
                // Needs at least three function block variables in the order produced by
                // GetVariablesToDeclareRecent with bFbVariables set. Otherwise the dialog opens
                // without an output list.
                if(_htParameters != null && 0 < _htParameters.Count && data != null && 3 <= data.DeclaredFbVariables.Length) {
                    int nCount = 0;
                    int nReferenceCount = 0;

                    string stClientInterface = data.DeclaredFbVariables[0].VariableNames[0];
                    string stInputInfoArray = data.DeclaredFbVariables[1].VariableNames[0];
                    string stInputInfoList = data.DeclaredFbVariables[2].VariableNames[0];
                    

                    sb.AppendLine(string.Format("\t{0} := {1}.GetClientInterface({2}, {3});", stClientInterface, stDialogManager, stDialog, stClientDataVar));
                    sb.AppendLine(string.Format("\tIF {0} <> 0 THEN", stClientInterface));

                    string stPosPragma;

                    // Perform the references first. This piece of code has to be upwards compatible
                    // and therefore hvae to be in the very same order as before.
                    foreach(object o in ParameterEnumeration()) {
                        object oValue = _htParameters[o];
                        if(!(oValue is string))
                            continue;
                        string stValue = (string)oValue;
                        if(string.IsNullOrEmpty(stValue))
                            continue;

                        string stKey = o.ToString().ToUpper();
                        IVisualInterfaceVariable para = (IVisualInterfaceVariable)htResult[stKey];
                        if(para == null)
                            continue;

                        if(Operator.ADR == para.VariableType || Operator.REF == para.VariableType) {

                            stPosPragma = string.Empty;

                            // Bei IN_OUTs wird nur nach Parametern, nicht nach Logikadressen gesucht
                            int iParamIndex = parameterList.IndexOfKey(o.ToString());
                            if(0 <= iParamIndex) {
                                // determine the start position of the desired pragma, indexed by the found position
                                stPosPragma = string.Format("{{p {0}}}",data.BasePosition + iParamIndex);
                            } /* else nIndex is -1 if the language model node is not found in the parameter list
                                 We can have DYNAMIC references, too, (addresses FOLDER.NAME)
                                 The parameter is not configured in this case.
                              */

                            sb.AppendLine(string.Format("\t\t{0}^.{1} := {2}{3};",
                                stClientInterface, para.Name, stPosPragma, stValue));
                            nReferenceCount++;
                        }
                    }

                    

                    // Now the output parameters
                    foreach(object o in ParameterEnumeration()) {
                        object oValue = _htParameters[o];
                        if(!(oValue is string))
                            continue;
                        string stValue = (string)oValue;
                        if(string.IsNullOrEmpty(stValue))
                            continue;

                        string stKey = o.ToString().ToUpper();
                        IVisualInterfaceVariable para = (IVisualInterfaceVariable)htResult[stKey];
                        if(para == null)
                            continue;

                        if(Operator.REF_TO == para.VariableType || Operator.REF == para.VariableType) {
                            stPosPragma = string.Empty;

                            // Bei IN_OUTs wird nur nach Parametern, nicht nach Logikadressen gesucht
                            int iParamIndex = parameterList.IndexOfKey(o.ToString());
                            if(0 <= iParamIndex) {
                                // determine the start position of the desired pragma, indexed by the found position
                                stPosPragma = string.Format("{{p {0}}}",data.BasePosition + iParamIndex);
                            } /* else nIndex is -1 if the language model node is not found in the parameter list
                                 We can have DYNAMIC references, too, (addresses FOLDER.NAME)
                                 The parameter is not configured in this case.
                              */

                            sb.AppendLine(string.Format("\t\t{0}[{1}].pDialogValueOffset := ADR({2}^.{3}) - ADR({2}^);",
                                stInputInfoArray, nCount, stClientInterface, para.Name));
                            sb.AppendLine(string.Format("\t\t{0}[{1}].nSizeDialogValue := SIZEOF({2}^.{3});",
                                stInputInfoArray, nCount, stClientInterface, para.Name));
                            sb.AppendLine(string.Format("\t\t{0}[{1}].pIECValue := ADR({2}{3});", stInputInfoArray, nCount, stPosPragma, stValue));
                            sb.AppendLine(string.Format("\t\t{0}[{1}].nSizeIECValue := SIZEOF({2}{3});", stInputInfoArray, nCount, stPosPragma, stValue));
                            nCount++;
                        }
                    }
                    sb.AppendLine(string.Format("\t{0}.arrInfo := ADR({1});", stInputInfoList, stInputInfoArray));
                    sb.AppendLine(string.Format("\t{0}.nCount := {1};", stInputInfoList, nCount));

                    // Same bit mask as the old generator: result values 0 and 2 give 1 | 4 = 5 in
                    // dwWriteOutputFlags.
                    long lResultFlags = 0;
                    foreach(int iResultValue in _htResultValues.Keys) {
                        int iPos = iResultValue;
                        long lValue = 1;
                        while(iPos > 0) {
                            lValue = lValue << 1;
                            iPos--;
                        }
                        lResultFlags |= lValue;
                    }
                    sb.AppendLine(string.Format("\t{0}.dwWriteOutputFlags := {1};", stInputInfoList, lResultFlags));

                    // Version 2 adds the output list argument and selects OpenDialog2. The
                    // one-argument form below, used when no parameters are configured, selects
                    // plain OpenDialog.
                    AppendOpenDialogCall(sb, 2, stSimpleRect, data, stDialogManager, 
                        stDialog, stClientDataVar, stInputInfoList, stVisuvar, declaredVariables, idents); 

                    sb.AppendLine("\tEND_IF");
                }
                else {
                    AppendOpenDialogCall(sb, 1, stSimpleRect, data, stDialogManager, 
                        stDialog, stClientDataVar, null, stVisuvar, declaredVariables, idents);
                }

                // Closes the IF on the dialog being non-zero opened before the parameter handling.
                sb.AppendLine("END_IF");
            }

            return sb.ToString();
        }

        private void AppendOpenDialogCall(System.Text.StringBuilder sb, int iWhichVersionOfFunction, string stSimpleRect, IInputCodeGenerationData6 data, string stDialogManager, 
            string stDialog, string stClientDataVar, string stOutputInfoList, string stElementInstanceName, DeclaredVariables declaredVariables, ILibraryIdentifiers idents) {

            // iWhichVersionOfFunction selects the call: 1 emits OpenDialog without an output list
            // and 2 emits OpenDialog2 with ADR of the list.
            string stModal = _bOpenModal ? "TRUE" : "FALSE";

            string stOutputInfoListCall = string.Empty;
            if(2 == iWhichVersionOfFunction) {
                stOutputInfoListCall = string.Format(", ADR({0})", stOutputInfoList);
            }

            // The rectangle is filled and passed by address only from 3.5.5, when not centered,
            // with both coordinates set and a rectangle variable declared. Otherwise the argument
            // is the literal 0.
            if(CompilerVersions.GE_V35_5 && _bOpenCentered == false &&
                false == string.IsNullOrEmpty(_stPositionX) && false == string.IsNullOrEmpty(_stPositionY) && false == string.IsNullOrEmpty(stSimpleRect)) {
                AppendPositionStatements(sb, stSimpleRect, data);
                stSimpleRect = string.Format("ADR({0})", stSimpleRect);
            } else {
                stSimpleRect = "0";
            }

            string stVersion = string.Empty;
            // Version 1 leaves the suffix empty, giving OpenDialog, and version 2 gives
            // OpenDialog2.
            if(1 < iWhichVersionOfFunction) {
                stVersion = iWhichVersionOfFunction.ToString();
            }

            // When a calling element is known, the manager is queried for the calling-element
            // interface at run time and the older call becomes the ELSE fallback. For example, a
            // modal, centered call without parameters emits OpenDialog4(dialog, pClientData, TRUE,
            // 0, 0, Visu_InputFlags.None, element) or else OpenDialog(dialog, pClientData, TRUE,
            // 0).
            if(CompilerVersions.GE_V35_6 && false == string.IsNullOrEmpty(stElementInstanceName)) {                  

                string stIDialogManagerSupportsCallingElement = declaredVariables.IDialogManagerSupportsCallingElement;
                sb.AppendLine(string.Format("IF __QUERYINTERFACE({0}, {1}) THEN", stDialogManager, stIDialogManagerSupportsCallingElement));
                
                string stOutputInfoListForCall = stOutputInfoListCall;
                if(string.IsNullOrEmpty(stOutputInfoListForCall)) {
                    // OpenDialog4 always takes an output list argument, so 0 is used when no list
                    // exists.
                    stOutputInfoListForCall = ", 0";
                }
                
                sb.AppendLine(string.Format("\t{0}.OpenDialog4({1}, {2}, {3}, {4}{5}, {6}.None, {7});", 
                    stIDialogManagerSupportsCallingElement, 
                    stDialog, 
                    stClientDataVar, 
                    stModal, 
                    stSimpleRect, 
                    stOutputInfoListForCall, 
                    idents.Visu_InputFlags, 
                    stElementInstanceName));
                sb.AppendLine("ELSE");
                sb.AppendLine(string.Format("\t{0}.OpenDialog{1}({2}, {3}, {4}, {5}{6});", 
                    stDialogManager, 
                    stVersion, 
                    stDialog, 
                    stClientDataVar, 
                    stModal, 
                    stSimpleRect, 
                    stOutputInfoListCall));
                sb.AppendLine("END_IF");
            } else {
                sb.AppendLine(string.Format("\t{0}.OpenDialog{1}({2}, {3}, {4}, {5}{6});", 
                    stDialogManager, 
                    stVersion, 
                    stDialog, 
                    stClientDataVar, 
                    stModal, 
                    stSimpleRect, 
                    stOutputInfoListCall));
            }
        }

        private void AppendPositionStatements(System.Text.StringBuilder sb, string stSimpleRect, IInputCodeGenerationData6 data) {
            string stIndex;

            stIndex = string.Format("{{p {0}}}",data.BasePosition + _htParameters.Count);
            sb.AppendLine(string.Format("{0}.ptTopLeft.iX := ANY_TO_INT({2}{1});", stSimpleRect, _stPositionX, stIndex));
            stIndex = string.Format("{{p {0}}}",data.BasePosition + _htParameters.Count + 1);
            sb.AppendLine(string.Format("{0}.ptTopLeft.iY := ANY_TO_INT({2}{1});", stSimpleRect, _stPositionY, stIndex));

            sb.AppendLine(string.Format("{0}.ptBottomRight.iX := ANY_TO_INT({1});", stSimpleRect, 10));
            sb.AppendLine(string.Format("{0}.ptBottomRight.iY := ANY_TO_INT({1});", stSimpleRect, 10));
        }

        private IEnumerable<object> ParameterEnumeration() {
            // From 3.5.1 keys are yielded sorted by string.Compare. Keys that are not strings
            // compare as null. Earlier versions keep the hashtable's own order.
            if(CompilerVersions.GE_V35_1) {
                List<object> list = new List<object>();
                foreach(object key in _htParameters.Keys) {
                    list.Add(key);
                }
                list.Sort(delegate(object l, object r) {
                        return string.Compare(l as string, r as string);
                    });

                foreach(object key in list)
                    yield return key;
            } else {
                foreach(object key in _htParameters.Keys)
                    yield return key;
            }
        }

        private IVariableToDeclare[] GetVariablesToDeclare(IVisualElem elem, int projectHandle, Guid objectGuid, bool bFbVariables) {
            // The non-FB call on the recent path also replaces _declaredVariables, so it must run
            // before GenerateSTCode for the slot indexes to be valid.
            if(CompilerVersions.GE_34) 
                return GetVariablesToDeclareRecent(elem, projectHandle, objectGuid, bFbVariables);
            else 
                return GetVariablesToDeclareOld(elem, bFbVariables);
        }

        private IVariableToDeclare[] GetVariablesToDeclareRecent(IVisualElem elem, int projectHandle, Guid objectGuid, bool bFbVariables) {
            ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
            System.Diagnostics.Debug.Assert(idents != null);
            int nCount = 0;
            bool bOutput = false, bConfiguredReference = false;
            Hashtable htResult = new Hashtable();
            // Parameters come from the visualization project given by handle and GUID. The public
            // overload without them passes -1 and Guid.Empty.
            IVisualInterfaceVariable[] parameters = Utilities.DetermineDialogParameters(_stDialog, projectHandle, objectGuid);
            System.Diagnostics.Debug.Assert(parameters != null);
            foreach(IVisualInterfaceVariable para in parameters)
                htResult.Add(para.Name, para);
            foreach(object o in ParameterEnumeration()) {
                object oValue = _htParameters[o];
                if(!(oValue is string))
                    continue;
                string stValue = (string)oValue;
                if(string.IsNullOrEmpty(stValue))
                    continue;

                string stKey = o.ToString().ToUpper();
                IVisualInterfaceVariable para = (IVisualInterfaceVariable)htResult[stKey];
                // Counts REF and REF_TO parameters for the output array size. REF_ASSIGN
                // parameters do not create output entries; they only demand the dialog pointer
                // declared by DeclaredVariables.
                if(para != null) {
                    if(Operator.REF_TO == para.VariableType || Operator.REF == para.VariableType)
                        nCount++;
                    if(Operator.REF_ASSIGN != para.VariableType)
                        bOutput = true;
                    else
                        bConfiguredReference = true;
                }
            }

            if(bFbVariables) {
                List<IVariableToDeclare> variablesToDeclare = new List<IVariableToDeclare>();
                // With only REF_ASSIGN parameters or none at all, an empty array is returned. The
                // code generator then sees fewer than three function block variables and skips the
                // output list.
                if(bOutput) {
                    variablesToDeclare.Add(new InputVariableToDeclare(string.Format("POINTER TO {0}_VISU_STRUCT", _stDialog)));
                    variablesToDeclare.Add(new InputVariableToDeclare(string.Format("ARRAY[0..{0}] OF VisuElems.VisuStructDialogOutputInfo", (nCount - 1))));
                    variablesToDeclare.Add(new InputVariableToDeclare("VisuElems.VisuStructDialogOutputInfoList"));
                }

                return variablesToDeclare.ToArray();
            } else {
                string stInstanceName = null;
                // The instance name is known only when the owning object is a visualization. A
                // null name leaves out the parent visualization pointer and the calling-element
                // variable.
                IMetaObjectStub objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                if(typeof(IVisualObject).IsAssignableFrom(objectStub.ObjectType)) {
                    stInstanceName = objectStub.Name;
                }

                // A fresh instance is stored here, and GenerateSTCode reuses it, so its recorded
                // slot indexes come from this call.
                _declaredVariables = new DeclaredVariables();
                return _declaredVariables.GetVariablesToDeclare(bConfiguredReference, idents, _stDialog, stInstanceName);
            }
        }

        private string CompilerVersionDependentDialog {
            get {
                if(!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0)
                    || (_stDialog == null && _stDialogOld != null)) {
                    return _stDialogOld;
                }

                return _stDialog;
            }
        }        


        /// <summary>
        /// </summary>
        public string GenerateDeclarationSnippet(IVisualElem elem) {
            // No declaration snippet is produced; variables are reported only through
            // GetVariablesToDeclare.
            return string.Empty;
        }

        /// <summary>
        /// </summary>
        public IVariableToDeclare[] GetVariablesToDeclare(IVisualElem elem) {
            // Uses the non-FB path with no project handle or object GUID, which also resets
            // _declaredVariables.
            return GetVariablesToDeclare(elem, -1, Guid.Empty, false);
        }

        /// <summary>
        /// </summary>
        public string[] ReferencedVisuNames {
            get {
                // Returns the single referenced dialog, or an empty array when no name is set.
                if(_stDialog != null && 0 < _stDialog.Length) {
                    return new string[1] {_stDialog};
                } else
                    return new string[0];
            }
        }

        /// <summary/>
        public string GenerateSTCodeOncePerVisu() {
            ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
            System.Diagnostics.Debug.Assert(idents != null);

            System.Text.StringBuilder sb = new System.Text.StringBuilder(200);
            // Emits a compile error once per visualization when the required library version
            // identifier is undefined; it emits nothing for a valid library.
            sb.AppendLine(string.Format("{{IF NOT defined(variable:{0})}}",
                idents.VersionIdentifiers.VisuElemBase_3_1_2_0));
            string stError = string.Format(Strings.OldLibraryVersionWithVersion_Pattern, "VisuElems.library", "3.1.2.0");
            sb.AppendLine(string.Format("{{error '{0}' show_compile}}", stError));
            sb.AppendLine("{END_IF}");
            return sb.ToString();
        }

        public void Initialize(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication) {
        }

        /// <summary>
        /// Always reports the action as supported for the integrated visualization, with no message
        /// and no final-check errors.
        /// </summary>
        public IIntegratedVisuInputActionAvailability Available {
            get {
                return IIntegratedVisuInputActionAvailability.Supported;
            }
        }

        public string Message {
            get {
                return string.Empty;
            }
        }

        public IInputVariable[] GetVariables(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication) {
            return GetVariables(visualElem, variablePreprocessor, -1, Guid.Empty, guidApplication);
        }

        public bool FinalCheckHasErrors(IInputVariable[] variables, IVariablePreprocessor variablePreprocessor) {
            return false;
        }

        private bool IsReferenceVariable(IVisualInterfaceVariable[] parameters, IInputVariable variable) {
            // Matches the variable's tag against dialog parameter names case-insensitively, and is
            // true only for a REF_ASSIGN parameter. For those, Execute passes the variable name
            // instead of its value.
            for(int i = 0; i < parameters.Length; i++) {
                if(parameters[i].Name.ToUpperInvariant().Equals(variable.Tag.ToString().ToUpperInvariant()) &&
                    Operator.REF_ASSIGN == parameters[i].VariableType) {
                    return true;
                }
            }
            return false;
        }

        public void Execute(IIntegratedVisuInputActionExecuteArguments arguments, IInputVariable[] variables, IVariablePreprocessor variablePreprocessor, IIntegratedVisuOnlineManager onlineManager) {
            IGlobalContext context = arguments.GeneratedVisualizationInstance.GlobalContext;
            // Execute mirrors the generated code in-process: it looks up the dialog, fills its
            // interface, builds the output list and rectangle, then opens it.
            IDialogManagerBase idm = arguments.GeneratedVisualizationInstance.VisuManager.GetDialogManagerBase(context);

            IVisualisationDialogIEC vis = idm.GetDialog(_stDialog, context);
            if(vis == null) {
                string text = string.Format(Strings.DialogToOpenNotFound_Error, _stDialog);
                throw new IntegratedVisuInputActionException(text);
            }

            CaseInsensitiveHashtable htVariables = new CaseInsensitiveHashtable();

            IDialogInterface di = idm.GetClientInterface(vis, arguments.ClientData, context);
            IVisualInterfaceVariable[] parameters;

            IIntegratedVisuInputActionExecuteArguments2 args2 = arguments as IIntegratedVisuInputActionExecuteArguments2;
            if(args2 != null) {
                // Newer argument objects carry the visualization project and object, so the
                // project-aware lookup is used; otherwise the obsolete lookup by name alone is
                // used.
                parameters = Utilities.DetermineDialogParameters(_stDialog, args2.VisuProjectHandle, args2.VisuObjectGuid);
            } else {
                parameters = Utilities.DetermineDialogParametersObsolete(_stDialog);
            }

            IInputVariable variablePositionX = null;
            IInputVariable variablePositionY = null;
            // Position variables are tagged with their own expression text by GetVariables, so
            // they are split off here by comparing tags. The remaining variables are the parameter
            // values.
            if(variables != null && variables.Length > 0) {
                List<IInputVariable> list = new List<IInputVariable>();
                for(int i = 0; i < variables.Length; i++) {
                    if((!string.IsNullOrEmpty(_stPositionX) && variables[i].Tag is string && ((string)variables[i].Tag) == _stPositionX) ||
                        (!string.IsNullOrEmpty(_stPositionY) && variables[i].Tag is string && ((string)variables[i].Tag) == _stPositionY)) {
                        if(!string.IsNullOrEmpty(_stPositionX) && variables[i].Tag is string && ((string)variables[i].Tag) == _stPositionX)
                            variablePositionX = variables[i];
                        if(!string.IsNullOrEmpty(_stPositionY) && variables[i].Tag is string && ((string)variables[i].Tag) == _stPositionY)
                            variablePositionY = variables[i];
                    } else {
                        list.Add(variables[i]);
                    }
                }
                if(list.Count != variables.Length)
                    variables = list.ToArray();
            }

            System.Diagnostics.Debug.Assert(parameters != null);

            if(di != null) {
                if(variables != null && variables.Length > 0) {
                    for(int i = 0; i < variables.Length; i++) {
                        // Every variable is indexed by tag case-insensitively, so the output list
                        // below can find parameter values by dialog parameter name.
                        htVariables.Add(variables[i].Tag, variables[i]);
                        if(variables[i].Tag is string) {
                            string stLabel = (string)variables[i].Tag;
                            object variable = null;

                            // The value comes from the online variable reference if present,
                            // otherwise from the online expression, and stays null when neither
                            // exists.
                            if(variables[i].OnlineVarRef != null) {
                                variable = variables[i].OnlineVarRef.Value;
                            } else if(variables[i].OnlineExpression != null) {
                                variable = variables[i].OnlineExpression.Value;
                            }
                            if(IsReferenceVariable(parameters, variables[i])) {
                                variable = variables[i].Name;
                            }

                            di.SetValue(stLabel, variable);
                        }
                    }
                }
                // The filled interface is attached to the dialog only when the manager returned a
                // client interface. Without it, the table stays empty and the output entries below
                // get null values.
                vis.SetDialogInterface(di, context);
            }

            IVisuStructDialogOutputInfoList outputList = null;
            if(arguments.ObjectFactory is IVisuGeneratedAssemblyObjectFactory) {
                IVisuGeneratedAssemblyObjectFactory factory = (IVisuGeneratedAssemblyObjectFactory) arguments.ObjectFactory;
                outputList = factory.CreateIVisuStructDialogOutputInfoList(context);

                // Each REF or REF_TO parameter gets one output entry, in the dialog's parameter
                // order, built from the matching configured variable or null.
                if(parameters.Length > 0) {
                    List<IVisuStructDialogOutputInfo> list = new List<IVisuStructDialogOutputInfo>();
                    for(int i = 0; i < parameters.Length; i++) {
                        if(Operator.REF_TO == parameters[i].VariableType || Operator.REF == parameters[i].VariableType) {
                            object param = htVariables[parameters[i].Name];
                            list.Add(factory.CreateIVisuStructDialogOutputInfo(param, context));
                        }
                    }
                    IVisuStructDialogOutputInfo[] infos = (IVisuStructDialogOutputInfo[]) arguments.ObjectFactory.CreateArray("VisuStructDialogOutputInfo", list.Count, context);
                    list.CopyTo(infos);
                    outputList.Set_arrinfo(infos);

                    long lResultFlags = 0;
                    // Same bit mask as the generated code: result values 1 and 4 give 2 | 16 = 18.
                    foreach(int iResultValue in _htResultValues.Keys) {
                        int iPos = iResultValue;
                        long lValue = 1;
                        while(iPos > 0) {
                            lValue = lValue << 1;
                            iPos--;
                        }
                        lResultFlags |= lValue;
                    }
                    outputList.Set_dwwriteoutputflags(lResultFlags);
                }
            } else {
                throw new IntegratedVisuInputActionException("ObjectFactory is no IVisuGeneratedAssemblyObjectFactory instance");
            }

            IVisuStructSimpleRectangle rectangle = null;
            // A rectangle is built only when not centered, with both expressions set and both
            // position variables found. The values are truncated to short, and the bottom-right
            // corner is fixed at 10, 10 as in AppendPositionStatements.
            if(!_bOpenCentered && !string.IsNullOrEmpty(_stPositionX) && !string.IsNullOrEmpty(_stPositionY) && variablePositionX != null && variablePositionY != null) {
                TypeSafeInteger x = null;
                if(variablePositionX.OnlineVarRef != null)
                    x = new TypeSafeInteger(variablePositionX.OnlineVarRef.Value);
                else if(variablePositionX.OnlineExpression != null)
                    x = new TypeSafeInteger(variablePositionX.OnlineExpression.Value);

                TypeSafeInteger y = null;
                if(variablePositionY.OnlineVarRef != null)
                    y = new TypeSafeInteger(variablePositionY.OnlineVarRef.Value);
                else if(variablePositionY.OnlineExpression != null)
                    y = new TypeSafeInteger(variablePositionY.OnlineExpression.Value);

                IVisuStructPoint pointTopLeft = ((IVisuGeneratedAssemblyObjectFactory) arguments.ObjectFactory).CreateIVisuStructPoint((short)(x.AsInt), (short)(y.AsInt), context);
                IVisuStructPoint pointBottomRight = ((IVisuGeneratedAssemblyObjectFactory) arguments.ObjectFactory).CreateIVisuStructPoint(10, 10, context);
                rectangle = ((IVisuGeneratedAssemblyObjectFactory)arguments.ObjectFactory).CreateIVisuStructSimpleRectangle(pointTopLeft, pointBottomRight, context);
            }

            // Managers that support a calling element get OpenDialog4 with the element and the
            // None input flag, resolved through the enum lookup and converted to Int64. Other
            // managers get OpenDialog2.
            IDialogManagerSupportsCallingElement idm4 = idm as IDialogManagerSupportsCallingElement;
            if(idm4 == null) {
                idm.OpenDialog2(vis, arguments.ClientData, _bOpenModal, rectangle, outputList, context);
            } else {
                object oTypedNoneValue = arguments.EnumValueLookup.GetEnumValue("Visu_InputFlags", "None");
                Int64 lNoneValue = Convert.ToInt64(oTypedNoneValue);
                idm4.OpenDialog4(vis, arguments.ClientData, _bOpenModal, rectangle, outputList, lNoneValue, arguments.VisualElementIEC, context);
            }
        }
        #endregion

        #region IVisualElemInputAction Members

        /// <summary/>
        public void Load(Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem) {
            if(control == null)
                throw new ArgumentNullException("control");
            if(!(control is InputOpenDialogControl))
                throw new ArgumentException("control");
            InputOpenDialogControl generic = (InputOpenDialogControl)control;

            // Intellisense is initialized once with the extra flag before the stored values are
            // copied into the control, and again without it afterwards.
            generic.InitializeIntellisense(nProjectHandle, gdOwningObject, true);

            // An empty dialog name is not pushed, so the control keeps whatever it already shows.
            if(!string.IsNullOrEmpty(_stDialog))
                generic.Dialog = _stDialog;
            generic.Parameters = _htParameters;
            generic.ResultValues = _htResultValues;
            generic.OpenCentered = _bOpenCentered;
            generic.OpenModal = _bOpenModal;
            generic.PositionX = _stPositionX;
            generic.PositionY = _stPositionY;

            generic.InitializeIntellisense(nProjectHandle, gdOwningObject);
        }

        /// <summary/>
        public bool RequiresElementInstance {
            get {
                return false;
            }
        }

        /// <summary/>
        public string LocalizedName {
            get { return Strings.InputOpenDialog_Name; }
        }


        /// <summary/>
        public IVariableToDeclare[] GetVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem) {
            // These two entry points differ only in bFbVariables: false yields the interface,
            // rectangle and pointer variables, and true yields the client interface, output array
            // and output list.
            return GetVariablesToDeclare(optionalElem, nProjectHandle, gdOwningObject, false);
        }

        /// <summary/>
        public IVariableToDeclare[] GetFbVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem) {
            return GetVariablesToDeclare(optionalElem, nProjectHandle, gdOwningObject, true);
        }

        public bool Validate(Control control, ref string stMessage, ref Control failedControl) {
            // Returns true unless a prompt is shown and answered with anything but Yes. The
            // default answer is No, so dismissing a prompt returns false.
            bool bIsError = true;
            InputOpenDialogControl ctrl = (InputOpenDialogControl) control;
            Hashtable results = ctrl.ResultValues;
            bool bParametersConfigured = ctrl.OutputParametersConfigured;
            bool bResultsConfigured = 0 < results.Count;

            // If there are results configurted there must have been output parameters configured
            if(bIsError && bParametersConfigured && !bResultsConfigured) {
                string text = Strings.MissingResultValues_Warning;
                bIsError = (PromptResult.Yes == APEnvironment.MessageService.Prompt(text,
                    PromptChoice.YesNo, PromptResult.No, "VisualElem_MissingResultValues_Warning"));
            }

            // There are result values configured but not output parameters
            if(bIsError && !bParametersConfigured && bResultsConfigured) {
                string text = Strings.ResultValuesOrphans_Warning;
                bIsError = (PromptResult.Yes == APEnvironment.MessageService.Prompt(text,
                    PromptChoice.YesNo, PromptResult.No, "VisualElem_ResultValuesOrphans_Warning"));
            }

            return bIsError;
        }

        #endregion

        #region IInputActionSupportsWebVisu Members

        /// <summary/>
        public System.Collections.Generic.ICollection<string> AppendConfigurationXmlSnippet(IVisualElem visualElem, IWebVisualizationXmlGenerator xmlGenerator
            , XmlTextWriter xmlwriter) {
            // Parameter types come from the obsolete name-only lookup. The dictionary ignores
            // case, and Add throws if two parameters differ only in case.
            IVisualInterfaceVariable[] arrVariables = Utilities.DetermineDialogParametersObsolete(_stDialog);
            Dictionary<string, IVisualInterfaceVariable> htVariableTypes = new Dictionary<string, IVisualInterfaceVariable>(StringComparer.OrdinalIgnoreCase);
            if(arrVariables != null) {
                for(int i = 0; i < arrVariables.Length; i++) {
                    htVariableTypes.Add(arrVariables[i].Name, arrVariables[i]);
                }
            }
            // The dialog name is written as a plain element before any parameters.
            xmlwriter.WriteElementString("Dialog", _stDialog);

            IWebVisualizationXmlGenerator2 xmlGenerator2 = xmlGenerator as IWebVisualizationXmlGenerator2;

            if(_htParameters != null && _htParameters.Count > 0) {
                xmlwriter.WriteStartElement("Parameters");
                foreach(object oKey in _htParameters.Keys) {
                    object oValue = _htParameters[oKey];
                    IVisualInterfaceVariable variable = htVariableTypes[oKey.ToString()];
                    // Entries with null values are skipped entirely, with no Parameter element
                    // written for them.
                    if(oValue != null) {
                        string stRPN = oValue.ToString();

                        // Type of expression
                        IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(
                            stRPN, false, false, false, false);
                        IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
                        IExpression expression = parser.ParseExpression();

                        // The expression is typed against the generator's online application so
                        // its result type can be written as the ParameterValue type.
                        IExpressionTypifier2 typifier = (IExpressionTypifier2)APEnvironment.LanguageModelMgr.CreateTypifier(xmlGenerator.OnlineApplication, -1, false, false);
                        typifier.TypifyExpression(expression);

                        xmlwriter.WriteStartElement("Parameter");
                        xmlwriter.WriteStartElement("IVisualInterfaceVariable");
                        xmlwriter.WriteAttributeString("Name", oKey.ToString());

                        string stIECType = variable.Type;
                        string stJavaType = xmlGenerator.GetJavaTypeForIECType(stIECType, xmlGenerator.OnlineApplication);
                        // A null mapping keeps the IEC type name as the Java type.
                        if(stJavaType == null) {
                            // assume structures and function blocks
                            stJavaType = stIECType;
                        }
                        xmlwriter.WriteAttributeString("IECType", stIECType);
                        xmlwriter.WriteAttributeString("JavaType", stJavaType);
                        xmlwriter.WriteAttributeString("VariableType"
                            , XmlConvert.ToString((int)variable.VariableType));

                        xmlwriter.WriteEndElement();

                        ICompiledType rpnType = null;
                        if(expression != null) {
                            // An expression without a resolvable type needs the extended generator
                            // to derive one. Without it an error is recorded and the
                            // ParameterValue element is left out.
                            if(expression.Type == null) {
                                // The type could not be found in the expression (no identifier, for example a direct access)
                                if(xmlGenerator2 == null) {
                                    xmlGenerator.AddError("IWebVisualizationXmlGenerator2 necessary for creating XML files for the web visualization");
                                } else {
                                    rpnType = xmlGenerator2.DetermineResultType(stRPN);
                                }
                            } else {
                                rpnType = expression.Type;
                            }
                        }
                        if(expression != null && rpnType != null) {
                            string stOnlineFeature = rpnType.ToString();

                            xmlwriter.WriteStartElement("ParameterValue");
                            xmlwriter.WriteAttributeString("Type", stOnlineFeature);

                            // The generator turns the expression text into RPN XML snippets, which
                            // are appended inside ParameterValue.
                            ICollection<IXmlSnippet> coll = xmlGenerator.GetRPN(stRPN);
                            foreach(IXmlSnippet snippet in coll) {
                                snippet.AppendXmlSnippet(xmlwriter);
                            }
                            xmlwriter.WriteEndElement();
                        }
                        xmlwriter.WriteEndElement();
                    }
                }
                xmlwriter.WriteEndElement();
            }
            if(_htResultValues != null && _htResultValues.Count > 0) {
                xmlwriter.WriteStartElement("ResultValues");
                // Only the keys are written, each as a Value attribute, in hashtable order.
                foreach(object resultValue in _htResultValues.Keys) {
                    xmlwriter.WriteStartElement("ResultValue");
                    xmlwriter.WriteAttributeString("Value", resultValue.ToString());
                    xmlwriter.WriteEndElement();
                }
                xmlwriter.WriteEndElement();
            }
            // Always returns null; no extra collection is reported to the caller.
            return null;
        }

        #endregion

        #region Input code parameter handling - referenced by SideStripProvider

        public IEnumerable<IInputCodeSnippet> STSnippets {
            get {
                List<IInputCodeSnippet> parameterList = new List<IInputCodeSnippet>();
                // The sorted index is the snippet tag that SetSnippetValue uses to find the key
                // again. Empty values are skipped but still take up their index, so tags stay
                // aligned with the sorted positions.
                SortedList parameterListSorted = new SortedList(_htParameters);

                if(parameterListSorted.Count >= 256)
                    System.Diagnostics.Debug.Write("Too many dialog parameters configured. Some might not be converted correctly! ");
                // At most 256 entries are produced, because the index is cast to a byte tag.
                for(int i = 0; i < Math.Min(256, parameterListSorted.Count); i++) {
                    string parameter = parameterListSorted.GetByIndex(i) as string;
                    if(!string.IsNullOrEmpty(parameter))
                        parameterList.Add(new InputCodeSnippet(parameter, (byte) i, false));
                }

                return parameterList;
            }
        }

        public bool SetSnippetValue(string stSnippet, byte btTag) {
            // The tag is a sorted index. For keys "Alpha", "Beta" and "Gamma", tag 1 overwrites
            // Beta's expression, and a tag of 3 or more returns false with no change.
            SortedList parameterList = new SortedList(_htParameters);

            if(btTag >= parameterList.Count)
                return false;

            object sortedKey = parameterList.GetKey(btTag);
            _htParameters[sortedKey] = stSnippet;

            return true;
        }

        #endregion

        #region IInputAction3 Members

        public IInputVariable[] GetVariables(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, int visuProjectHandle, Guid visuObjectGuid, Guid guidApplication) {
            List<IInputVariable> listVars = new List<IInputVariable>();
            if(_htParameters != null && _htParameters.Count > 0) {
                // Parameter types are parsed from the dialog's declared type strings. Names are
                // matched case-insensitively, and a type string that does not parse drops that
                // parameter from the result.
                Dictionary<string, ICompiledType> typeLookup = new Dictionary<string, ICompiledType>(StringComparer.OrdinalIgnoreCase);
                IVisualInterfaceVariable[] variables = Utilities.DetermineDialogParameters(_stDialog, visuProjectHandle, visuObjectGuid);
                System.Diagnostics.Debug.Assert(variables != null);
                if(variables.Length > 0) {
                    for(int i = 0; i < variables.Length; i++) {
                        IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(variables[i].Type, false, false, false, false);
                        IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
                        ICompiledType type = parser.ParseTypeDeclaration();
                        if(type != null) {
                            typeLookup.Add(variables[i].Name, type);
                        }
                    }
                }

                foreach(object key in ParameterEnumeration()) {
                    object value = _htParameters[key];
                    if(value is string) {
                        string text = (string)value;
                        if(!string.IsNullOrEmpty(text)) {
                            ICompiledType compiledType;
                            // The key is cast to string, and the variable's tag is the parameter
                            // key. Execute later relies on that tag to match values to dialog
                            // parameters.
                            if(typeLookup.TryGetValue((string)key, out compiledType)) {
                                InputVariable variable = new InputVariable(text, new InputVariableType(compiledType), variablePreprocessor);
                                variable.Tag = key;
                                listVars.Add(variable);
                            }
                        }
                    }
                }
            }
            // Position expressions are added only when both are set, typed as INT, and tagged with
            // their own text so Execute can tell them apart from parameters.
            if(!string.IsNullOrEmpty(_stPositionX) && !string.IsNullOrEmpty(_stPositionY)) {
                IScanner sc = APEnvironment.LanguageModelMgr.CreateScanner("INT", false, false, false, false);
                IParser2 pr = APEnvironment.LanguageModelMgr.CreateParser(sc) as IParser2;
                ICompiledType type = pr.ParseTypeDeclaration();
                if(type != null) {
                    InputVariable var = new InputVariable(_stPositionX, new InputVariableType(type), variablePreprocessor);
                    var.Tag = _stPositionX;
                    listVars.Add(var);
                    var = new InputVariable(_stPositionY, new InputVariableType(type), variablePreprocessor);
                    var.Tag = _stPositionY;
                    listVars.Add(var);
                }
            }
            IInputVariable[] arrVars = new IInputVariable[listVars.Count];
            listVars.CopyTo(arrVars);
            return arrVars;
        }

        #endregion

        #region IInputActionSupportsRefactoring Members

        /// <summary/>
        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node) {

            bool bRenamed = false;

            // The low six bits give the index. Below the parameter count it names a sorted
            // parameter. Count and Count + 1 name position X and Y, and 63 names the dialog. The
            // parameter check runs first, so 63 reaches the dialog branch only while there are at
            // most 63 parameters.
            int index = (int)(node.Position & 63);
            if(index < _htParameters.Count) {
                // Rename parameter

                SortedList list = new SortedList(_htParameters);
                string stParameter = list.GetKey(index) as string;
                if(!string.IsNullOrEmpty(stParameter)) {

                    string stValue = null;
                    if(_htParameters.ContainsKey(stParameter)) {
                        stValue = _htParameters[stParameter] as string;
                        if(!string.IsNullOrEmpty(stValue)) {
                            stValue = Utilities.Replace(stValue, renameOperation, node, out bRenamed);

                            if(bRenamed) {
                                // Remove followed by Add replaces the value under the same key.
                                _htParameters.Remove(stParameter);
                                _htParameters.Add(stParameter, stValue);
                            }
                        }
                    }
                }
                // Rename dialog name
            } else if(POSITION_TAG_DIALOG_TO_OPEN == index) {
                // The dialog name is renamed as a referenced visualization, not as a text
                // expression.
                _stDialog = Utilities.RenameReferencedVisualization(_stDialog, renameOperation, node, out bRenamed);
            } else {
                if(index - _htParameters.Count == 0 && !string.IsNullOrEmpty(_stPositionX))
                    _stPositionX = Utilities.Replace(_stPositionX, renameOperation, node, out bRenamed);
                if(index - _htParameters.Count == 1 && !string.IsNullOrEmpty(_stPositionY))
                    _stPositionY = Utilities.Replace(_stPositionY, renameOperation, node, out bRenamed);
            }

            return bRenamed;
        }

        /// <summary/>
        public bool Refactor(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node) {

            bool bRenamed = false;
            // Uses the same index mapping as Rename. The helper edits the snippet text through the
            // ref argument and reports whether anything changed.
            int nIndex = (int)(node.Position & 63);
            if(nIndex < _htParameters.Count) {
                // Rename parameter

                SortedList listParameters = new SortedList(_htParameters);
                string stParameter = listParameters.GetKey(nIndex) as string;
                if(!string.IsNullOrEmpty(stParameter)) {
                    string stParameterValue = null;
                    if(_htParameters.ContainsKey(stParameter)) {
                        stParameterValue = _htParameters[stParameter] as string;
                        if(!string.IsNullOrEmpty(stParameterValue)) {

                            if(!string.IsNullOrEmpty(stParameterValue)) {
                                bRenamed = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref stParameterValue);
                            }
                            if(bRenamed) {
                                _htParameters.Remove(stParameter);
                                _htParameters.Add(stParameter, stParameterValue);
                            }
                        }
                    }
                }
                // Rename dialog name
            } else if(POSITION_TAG_DIALOG_TO_OPEN == nIndex) {
                // Handled via code literal - interface function STCodeObjects
            } else {
                // Passing the fields by ref lets the helper update the position expressions in
                // place.
                if(nIndex - _htParameters.Count == 0 && !string.IsNullOrEmpty(_stPositionX))
                    bRenamed = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref _stPositionX);
                if(nIndex - _htParameters.Count == 1 && !string.IsNullOrEmpty(_stPositionY))
                    bRenamed = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref _stPositionY);
            }

            return bRenamed;
        }

        public IEnumerable<IInputCodeSnippet> STCodeObjects {
            get {
                // With no dialog name there is nothing to refactor. Otherwise the single snippet
                // is the dialog's instance type name, the name plus "__vis", tagged with the
                // dialog position.
                if(string.IsNullOrEmpty(_stDialog))
                    return new IInputCodeSnippet[0];

                return new IInputCodeSnippet[] { 
                    new InputCodeSnippet(_stDialog + "__vis", POSITION_TAG_DIALOG_TO_OPEN, false) 
                };
            }
        }

        #endregion

        #region DeclaredVariables

        /// <summary/>
        private class DeclaredVariables {
            /// <summary>
            /// Null until GenerateSTCode assigns data, and also null when that data does not
            /// implement IInputCodeGenerationData2. In that state the getters return fallback
            /// names.
            /// </summary>
            private IInputCodeGenerationData2 _data2;

            /// <summary>
            /// Slot indexes recorded by GetVariablesToDeclare. They are valid only while the
            /// declared variables arrive in the same order during code generation.
            /// </summary>
            private int _iIndexIDialogManagerSupportsCallingElement;
            private int _iIndexIVisualisation;
            private int _iIndexVisuStructSimpleRectangle;
            private int _iIndexIDialogManager5;

            ///<summary/>
            internal DeclaredVariables() {
            }

            /// <summary/>
            internal IInputCodeGenerationData InputCodeGenerationData {
                set {
                    // The "as" cast leaves _data2 null for data that lacks the second interface,
                    // so the getters keep their fallback answers.
                    _data2 = value as IInputCodeGenerationData2;
                }
            }

            private int AddVariablesToDeclare(List<IVariableToDeclare> variablesToDeclare, ref int iIndex,
                InputVariableToDeclare variableToDeclare) {
                variablesToDeclare.Add(variableToDeclare);
                // Post-increment returns the slot of the entry just added and advances the
                // counter. For example, after slots 0 and 1 the next add returns 2 and leaves
                // iIndex at 3.
                return iIndex++;
            }

            internal IVariableToDeclare[] GetVariablesToDeclare(bool bReferencesConfigured, ILibraryIdentifiers idents, string stDialog, string stVisualization) {
                List<IVariableToDeclare> variablesToDeclare = new List<IVariableToDeclare>();
                int iIndex = 0;

                // Slots 0 and 1 are fixed. With a dialog pointer at 2, the rectangle,
                // visualization pointer, calling-element interface and dialog manager 5 follow as
                // their versions allow. For example, with references and every version met the
                // slots are 2, 3, 4, 5 and 6, and without references the rectangle moves to 2.
                AddVariablesToDeclare(variablesToDeclare, ref iIndex, new InputVariableToDeclare(idents.IDialogManager));
                AddVariablesToDeclare(variablesToDeclare, ref iIndex, new InputVariableToDeclare(idents.IVisualisationDialog));

                if(bReferencesConfigured) {
                    AddVariablesToDeclare(variablesToDeclare, ref iIndex, new InputVariableToDeclare(string.Format("POINTER TO {0}__vis", stDialog)));
                }

                if(CompilerVersions.GE_V35_5) {
                    _iIndexVisuStructSimpleRectangle = AddVariablesToDeclare(variablesToDeclare, ref iIndex, new InputVariableToDeclare(idents.VisuStructSimpleRectangle));
                }

                if(CompilerVersions.GE_V35_6 && stVisualization != null) {
                    _iIndexIVisualisation =
                        AddVariablesToDeclare(variablesToDeclare, ref iIndex, new InputVariableToDeclare(string.Format("POINTER TO {0}__vis", stVisualization)));

                    _iIndexIDialogManagerSupportsCallingElement = AddVariablesToDeclare(variablesToDeclare, ref iIndex, new InputVariableToDeclare(idents.IDialogManagerSupportsCallingElement));
                }

                if(VisualizationProfileVersions.GE_V35_10)
                    _iIndexIDialogManager5 = AddVariablesToDeclare(variablesToDeclare, ref iIndex, new InputVariableToDeclare(idents.IDialogManager + "5"));

                return variablesToDeclare.ToArray();
            }

            /// <summary>
            /// Returns the name only when the slot exists and its type ends with the expected
            /// suffix, and an empty string otherwise, so a wrong or missing slot reads as not
            /// declared.
            /// </summary>
            private string GetVariableName(int iPositionToCheck, string stTypeToCheckAgainst) {
                string stVariable = string.Empty;
                if(_data2.DeclaredVariables.Length >= (iPositionToCheck + 1) &&
                    _data2.DeclaredVariables[iPositionToCheck].Type.EndsWith(stTypeToCheckAgainst)) {
                    stVariable = _data2.DeclaredVariables[iPositionToCheck].VariableNames[0];
                }
                return stVariable;
            }

            /// <summary/>
            internal string IDialogManager {
                get {
                    if(_data2 == null) {
                        // Ok we are  in GetVariablesToDeclare
                        return DIALOGMANAGER;
                    } else {
                        // Code generation expects at least the two fixed slots and reads the first
                        // variable name of slot 0.
                        System.Diagnostics.Debug.Assert(_data2.DeclaredVariables.Length >= 2);
                        // Ok we are  in GenerateSTCode
                        return _data2.DeclaredVariables[0].VariableNames[0];
                    }
                }
            }

            /// <summary/>
            internal string IVisualisationDialog {
                get {
                    if(_data2 == null) {
                        // Ok we are  in GetVariablesToDeclare
                        return DIALOG;
                    } else {
                        System.Diagnostics.Debug.Assert(_data2.DeclaredVariables.Length >= 2);
                        // Ok we are  in GenerateSTCode
                        return _data2.DeclaredVariables[1].VariableNames[0];
                    }
                }
            }

            /// <summary/>
            internal string ClientDataVariable {
                get {
                    if(_data2 == null) {
                        // Ok we are  in GetVariablesToDeclare
                        return "pClientData";
                    } else
                        return _data2.SpecialVariables.ClientDataVariable;
                }
            }

            /// <summary/>
            internal string DialogPointer {
                get {
                    if(_data2 == null) {
                        // Ok we are  in GetVariablesToDeclare
                        return string.Empty;
                    } else {
                        string stDialogPointer = string.Empty;

                        // Slot 2 is the dialog pointer only when references were configured.
                        // Without them it holds the rectangle, which the type check excludes.
                        if(_data2.DeclaredVariables.Length >= 3) {
                            IVariableToDeclare variableToDeclare = _data2.DeclaredVariables[2];

                            // Ok, we are in GenerateSTCode
                            if(!variableToDeclare.Type.EndsWith("VisuStructSimpleRectangle")) {
                                stDialogPointer = variableToDeclare.VariableNames[0];
                            }
                        }

                        return stDialogPointer;
                    }
                }
            }

            /// <summary/>
            internal string VisuStructSimpleRectangle {
                get {
                    string s = string.Empty;

                    // From 3.5.6 the recorded slot is used. Earlier versions look for the
                    // rectangle type at slot 2 or 3 of the declared variables.
                    if(CompilerVersions.GE_V35_6) {
                        s = GetVariableName(_iIndexVisuStructSimpleRectangle, "VisuStructSimpleRectangle");
                    } else {
                        IInputCodeGenerationData6 data = _data2 as IInputCodeGenerationData6;
                        if(data.DeclaredVariables.Length == 3 && data.DeclaredVariables[2].Type.EndsWith("VisuStructSimpleRectangle"))
                            s = data.DeclaredVariables[2].VariableNames[0];
                        else if(data.DeclaredFbVariables.Length == 4 && data.DeclaredVariables[3].Type.EndsWith("VisuStructSimpleRectangle"))
                            s = data.DeclaredVariables[3].VariableNames[0];
                    }

                    return s;
                }
            }

            /// <summary/>
            internal string IVisualisation {
                get {
                    if(_data2 == null) {
                        // Ok we are  in GetVariablesToDeclare
                        return string.Empty;
                    } else {
                        string visuvar = string.Empty;

                        // Ok, we are in GenerateSTCode
                        if(CompilerVersions.GE_V35_6) {
                            // The visualization pointer is looked up by its recorded slot and must
                            // have a type ending in "__vis"; otherwise the result is empty and no
                            // calling element is used.
                            visuvar = GetVariableName(_iIndexIVisualisation, "__vis");
                        }

                        return visuvar;
                    }
                }
            }

            internal string IDialogManagerSupportsCallingElement {
                get {
                    if(_data2 == null) {
                        // Ok we are  in GetVariablesToDeclare
                        return string.Empty;
                    } else {
                        string s = string.Empty;

                        // Ok, we are in GenerateSTCode
                        if(CompilerVersions.GE_V35_6) {
                            s = GetVariableName(_iIndexIDialogManagerSupportsCallingElement, "IDialogManagerSupportsCallingElement");
                        }

                        return s;
                    }
                }
            }

            /// <summary>
            /// Only newer visualization profiles declare this interface, so older ones get an empty
            /// name.
            /// </summary>
            internal string IDialogManager5 {
                get {
                    // Ok, we are in GenerateSTCode
                    if(VisualizationProfileVersions.GE_V35_10)
                        return GetVariableName(_iIndexIDialogManager5, "IDialogManager5");
                    else
                        return string.Empty;
                }
            }
        }

        #endregion
    }

}

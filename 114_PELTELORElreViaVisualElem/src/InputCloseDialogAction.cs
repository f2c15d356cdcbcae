/*
 * Configures and generates an interaction that closes a named dialog with a chosen result, with
 * extra handling when that dialog is a numpad or keypad. Load pushes the stored dialog and result
 * into an InputCloseDialogControl, and Save reads them back, clears the legacy reference and
 * records whether the chosen dialog is one of the pad dialogs. GenerateSTCode and
 * GenerateSTRecentLibrarySetInputCode emit ST text that looks up the dialog through the dialog
 * manager, sets its result and, for a pad closed with OK, writes the pad's value into the edit box
 * before closing. GenerateSTCode reads the variable names by index, so they must line up with the
 * order GetVariablesToDeclare returns. Execute does the same work directly on a generated
 * visualization instance. CompilerVersionDependentDialog decides whether the legacy or the current
 * dialog reference is used.
 */
namespace PELTELOR.ElreVia.VisualElem
{
	using System;
	using System.Diagnostics;
	using System.Text;
	using System.Collections.Generic;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.LanguageModelUtilities;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.VisualObject;
	using PELTELOR.ElreVia.AlarmConfigurationObjects;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Refactoring;
    using PELTELOR.ElreVia.VisuGenerated;
    using PELTELOR.ElreVia.ConvertedIECCode;
using System.Xml;


	// *************************************************************
	// Interaction action that closes a specified dialog (needed for
    // pad operation, for example - OK key)
	// *************************************************************
	[Core.Components.TypeGuid( "{5D84B30D-2B79-4065-9DE4-596597FC09B4}" )]
	[Core.StorageVersion( "3.3.0.0" )]                 // since version 3.3.0.0 the reference to the the visualization is stored versioning-free (using Guids)
    public class InputCloseDialogAction : GenericObject2, IInputAction, IInputActionReferencesVisualizations, IInputActionHasDeclaration, IInputActionHasDeclaration2, IFindReplace, IIntegratedVisuInputAction, IInputAction2, IInputActionHasDeclaration3, IInputAction3, IInputAction4,IInputActionSupportsRefactoring, IInputActionUsesCodeLiteral
	{
        // local variables for loading
		[DefaultSerializationAttribute( "Dialog" )]
        [StorageVersion( "3.3.0.0" )]                 // since version 3.3.0.0 the reference to the the visualization is stored versioning-free (using Guids)
		[DefaultDuplication( DuplicationMethod.Ignore )]
        private string              _stDialogOld = null;        // stores loaded string after load, used for update old references
        // element local memories
            [DefaultSerializationAttribute("Dialog33")]
            [StorageVersion("3.3.0.0")]                 // since version 3.3.0.0 the reference to the the visualization is stored versioning-free (using Guids)
            [DefaultDuplication(DuplicationMethod.Ignore)]
            private string _stDialog = null;             // name of dialog to close

        /// <summary>
        /// Owning object guid, stored by Load when the configuration control is filled.
        /// </summary>
        private Guid _gdOwningObject;

        [DefaultSerializationAttribute( "Result" )]
        [StorageVersion( "3.3.0.0" )]
		[DefaultDuplication( DuplicationMethod.Ignore )]
		private string _stResult = "OK";                // result to set on close

        /// <summary>
        /// Cached result of checking _stDialog against the numpad/keypad dialog list; it selects
        /// the pad branches in GetVariables and Execute, and in code generation once _bPadSet is
        /// true.
        /// </summary>
        [DefaultSerializationAttribute("NumpadKeypad")]
		[StorageVersion("3.3.2.0")]
        [StorageDefaultValue( false )]
        [DefaultDuplication(DuplicationMethod.Ignore)]
        private bool _bPad = false;                     // flag indicating if it is a pad 

        /// <summary>
        /// Only Save and SetPad set this to true; while it is false, code generation and the XML
        /// snippet check the pad list again instead of trusting _bPad.
        /// </summary>
        [DefaultSerializationAttribute("NumpadKeypadSet")]
		[StorageVersion("3.3.2.0")]
        [StorageDefaultValue(false) ]
        [DefaultDuplication(DuplicationMethod.Ignore)]
        private bool _bPadSet = false;                  // flag indicating if _apPad needs to be set with IsPad()
		
        public InputCloseDialogAction() : base() { }
		/// <summary>
		/// Shows the localized result text by position: the index of _stResult in the English list
		/// picks the entry at the same index in the localized list, so both lists must have the
		/// same order and length.
		/// </summary>
		public override string ToString()
		{
            string[] arrResultValuesInternal = InputCloseDialogControl.RESULT_VALUES_ENGLISH.Split(new char[]{';'});
			string sResultValues = PELTELOR.ElreVia.VisualElem.Strings.InputDialog_Result;
			string[] arrResultValuesDisplayed = sResultValues.Split(new char[]{';'});
			int nIndexActual = 0;
			// The loop does not stop at a match, but the English entries are distinct, so at most
			// one index matches; an unknown result keeps index 0, the first localized entry.
			for (int i=0; i<arrResultValuesInternal.Length; i++)
			{
				if (arrResultValuesInternal[i].Equals(_stResult))
					nIndexActual = i;
			}
			return String.Format("Close Dialog : {0}, Result : {1}", _stDialog, arrResultValuesDisplayed[nIndexActual]);
		}
		public override void AfterDeserialize()
		{
			base.AfterDeserialize();
			// Passes the legacy string loaded under "Dialog", together with the current field by
			// ref, so the helper can carry an old-style reference over to _stDialog after load.
			PELTELOR.ElreVia.VisualElem.InputUtilities.ConvertOldReferencesDuringLoad(_stDialogOld, ref _stDialog);
		}
        internal string Dialog
        {
            get { return _stDialog; }
            set { _stDialog = value; }
        }
        internal string Result
        {
            get { return _stResult; }
            // Null is rejected, but any other string is accepted; generated code later uses it as
            // a member name of the dialog result enumeration.
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Result");

                _stResult = value;
            }
        }

		#region IInputAction Members

        // Get string code
        #region STRING CODE
        public string GenerateSTCode(IInputCodeGenerationData data)
        {
            // Uses the legacy or current dialog name depending on the compiler version; an empty
            // name produces only a compile warning.
            string stDialogToClose = this.CompilerVersionDependentDialog;
			if (stDialogToClose != null && stDialogToClose.Length > 0)
			{
				ILibraryIdentifiers libraryIds = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
				Debug.Assert(libraryIds != null);

				// Fallback variable names, used when the generation data does not supply declared
				// names.
				string stDialogManager = "dialogManager";
				string stDialog = "dialog";
				string stDialogInst = "pDialog";
				string stEditResult = "nEditResult";
				string stClientData = "pClientData";
				// These two stay empty unless the profile is at least V35_10 and extended data is
				// given; only that profile's generated code uses them.
				string stDialogNameVar = String.Empty;
				string stDialogManager5 = String.Empty;
                bool bNewLib = false;
				if (data is IInputCodeGenerationData2)
				{
					// Declared names come back in the order GetVariablesToDeclare lists them: 0
					// dialog pointer, 1 INT edit result, 2 dialog manager, 3 dialog, and on V35_10
					// profiles also 4 STRING name and 5 the "5" dialog manager.
					IInputCodeGenerationData2 dataExt = (IInputCodeGenerationData2)data;
					if (VisualizationProfileVersions.GE_V35_10)
					{
                        Debug.Assert(dataExt.DeclaredVariables.Length == 6);

						stDialogNameVar = dataExt.DeclaredVariables[4].VariableNames[0];
						stDialogManager5 = dataExt.DeclaredVariables[5].VariableNames[0];
					}
					else
                    Debug.Assert(dataExt.DeclaredVariables.Length == 4);
					// Replaces the default client data variable name with the one the generation
					// data provides.
					stClientData = dataExt.SpecialVariables.ClientDataVariable;
					stDialogInst = dataExt.DeclaredVariables[0].VariableNames[0];
					stEditResult = dataExt.DeclaredVariables[1].VariableNames[0];
					stDialogManager = dataExt.DeclaredVariables[2].VariableNames[0];
					stDialog = dataExt.DeclaredVariables[3].VariableNames[0];
				}
                bNewLib = false;
                IInputCodeGenerationData4 dat4 = (data as IInputCodeGenerationData4);
                // With language model major version 1 or higher, client data is passed as an extra
                // argument to WriteInputString and the library's EditBoxSuccess identifier is used
                // in the check.
                if (dat4 != null)
                    bNewLib = (dat4.MajorLanguageModelVersion >= 1);
				StringBuilder sb = new StringBuilder(1500);

                // Wraps the code in a compile-time condition: if the library version variable
                // exists, the real code is used; otherwise the ELSE branch raises a compile error
                // naming VisuElems.library 3.1.2.0.
                sb.AppendLine(String.Format("{{IF defined(variable:{0})}}", libraryIds.VersionIdentifiers.VisuElemBase_3_1_2_0));
                sb.AppendLine(GenerateSTRecentLibrarySetInputCode(stClientData, stDialogInst, stEditResult, stDialogManager, stDialog, stDialogNameVar, stDialogManager5, bNewLib));
                sb.AppendLine("{ELSE}");
                string stVisuLibraryName = String.Format(PELTELOR.ElreVia.VisualElem.Strings.OldLibraryVersionWithVersion_Pattern, "VisuElems.library", "3.1.2.0");
                sb.AppendLine(String.Format("{{error '{0}' show_compile}}", stVisuLibraryName));
                sb.AppendLine("{END_IF}");

                return sb.ToString();
			}
			else
			{
				// A localized compile warning is emitted instead of code when no dialog is
				// configured.
				string stErr = PELTELOR.ElreVia.VisualElem.Strings.NoDialogConfigured;
				return String.Format("{{warning '{0}' show_compile}}", stErr);
			}
        }

		#endregion

		// load/save
		public void Load(System.Windows.Forms.Control control, IVisualElem elem)
		{
			if (elem == null)
				throw new ArgumentNullException("Argument must not be null for a call to Load(Control, IVisualElem)", "elem");
			
			this.Load(control, APEnvironment.Engine.Projects.PrimaryProject.Handle, elem.OwningObjectGuid, elem);
		}
        public void Save(System.Windows.Forms.Control control)
        {
			if (control == null)
				throw new ArgumentNullException("control");

			if( !( control is InputCloseDialogControl ) )
				throw new ArgumentException( "control" );

			InputCloseDialogControl c = (InputCloseDialogControl)control;
            _stDialog = c.Dialog;
            _stResult = c.Result;

            // if this is a pad, set member
            _bPad = false;
            _bPadSet = true;
 			string[] arrDialogs = Utilities.GetAllDialogs(DialogSearchType.OnlyNumpadsKeypads);
            foreach (string s in arrDialogs)
            {
                if (s.Equals(_stDialog))
                    _bPad = true;
            }

			// loaded old value can be forgotten
			_stDialogOld = null;
        }

		/// <summary>
		/// Exposes the dialog name as the only searchable text; Replace uses the offset part of a
		/// position within that text.
		/// </summary>
		public SearchableTextBlock[] GetSearchableTextBlocks( )
		{
			SearchableTextBlock[] arrBlocks = new SearchableTextBlock[ 1 ];
			arrBlocks[0] = new SearchableTextBlock( );
			arrBlocks[0].Text = _stDialog;
            arrBlocks[0].PositionIds = new long[] { -1L, 0L };
            arrBlocks[0].PositionOffsets = new int[] { 0, 0 };
			return arrBlocks;
		}

		/// <summary>
		/// Only the offset from the split position is used. For example, with _stDialog "Numpad",
		/// offset 0, length 3 and replacement "Key", Remove gives "pad" and Insert gives "Keypad".
		/// </summary>
		public void Replace( long nPosition, int nLength, string stReplacement )
		{
			long lPositionId;
			short nOffset;
			PositionHelper.SplitPosition( nPosition, out lPositionId, out nOffset );
			string stText = _stDialog;
			stText = stText.Remove( nOffset, nLength );
			stText = stText.Insert( nOffset, stReplacement );
			_stDialog = stText;
		}
        /// <summary>
        /// Returns an empty string when the dialog name is null; otherwise it returns one IF block
        /// that is opened on the dialog handle and closed at the end of whichever branch runs.
        /// </summary>
        private string GenerateSTRecentLibrarySetInputCode(string stClientDataVar, string stDialogInst, string stEditResult, string stDialogManager, string stDialog, string stDialogNameVar, string stDialogManager5, bool bNewLib)
        {
            StringBuilder sb = new StringBuilder(1200);

			string stDialogToClose = this.CompilerVersionDependentDialog;
            if (stDialogToClose != null)
            {
				ILibraryIdentifiers libraryIds = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
				Debug.Assert(libraryIds != null);

				// determine if the dialog is to be closed is a pad dialog or not
                bool bPad = _bPad;
                // A non-pad result is assumed first and only a case-sensitive exact match in the
                // pad list turns it on.
                if (!_bPadSet)              // is true only for old c4 code
                {
                    bPad = false;
                    string[] arrDialogs = Utilities.GetAllDialogs(DialogSearchType.OnlyNumpadsKeypads);
                    foreach (string s in arrDialogs)
                    {
                        if (s.Equals(stDialogToClose))
                            bPad = true;
                    }
                }

				// The dialog manager is fetched first; every later branch uses it.
				sb.AppendLine(String.Format("{0} := {1}.GetDialogManager();", stDialogManager, libraryIds.VisuManagerItf));
				// On V35_10 profiles, the parent visualization is tested first: if its name
				// matches the target case-insensitively (StrICmp returns 0), it is the dialog.
				// Otherwise GetDialogToClose on the "5" interface is called, with the name
				// qualified by the namespace when one is set; for example, "Lib" and "Numpad" give
				// "Lib.Numpad".
				if (VisualizationProfileVersions.GE_V35_10)
				{
					// stDialogInst temporarily holds the parent visualization here; in the pad
					// branch it is overwritten with GetInstance.
					sb.AppendLine(String.Format( "{0} := m_pParentVisu;", stDialogInst ) );
					sb.AppendLine(String.Format("{0} := {1}^.GetName(FALSE);", stDialogNameVar, stDialogInst));
					sb.AppendLine(String.Format("IF VisuElems.StrICmp(ADR({0}), ADR('{1}')) = 0 THEN", stDialogNameVar, stDialogToClose));
					sb.AppendLine(String.Format("{0} := {1}^;", stDialog, stDialogInst));
					sb.AppendLine("ELSE");
					sb.AppendLine(String.Format("IF __QUERYINTERFACE({0}, {1}) THEN", stDialogManager, stDialogManager5));
					sb.AppendLine("IF VisuElems.LEN(m_stNamespace) > 0 THEN");
					sb.AppendLine(String.Format("{0} := {1}.GetDialogToClose(VisuElems.CONCAT(m_stNamespace, '.{2}'));", stDialog, stDialogManager5, stDialogToClose));
					sb.AppendLine("ELSE");
					sb.AppendLine(String.Format("{0} := {1}.GetDialogToClose('{2}');", stDialog, stDialogManager5, stDialogToClose));
					sb.AppendLine("END_IF");
					sb.AppendLine("END_IF");
					sb.AppendLine("END_IF");
				}
				else
				{
					// Compilers from 3.5.7 qualify the name with m_stNamespace when it is
					// non-empty; older ones always look up the bare name.
					if (CompilerVersions.GE_V35_7)
					{
						sb.AppendLine("IF VisuElems.LEN(m_stNamespace) > 0 THEN");
						sb.AppendLine(String.Format("{0} := {1}.GetDialog(VisuElems.CONCAT(m_stNamespace, '.{2}'));", stDialog, stDialogManager, stDialogToClose));
						sb.AppendLine("ELSE");
						sb.AppendLine(String.Format("{0} := {1}.GetDialog('{2}');", stDialog, stDialogManager, stDialogToClose));
						sb.AppendLine("END_IF");
					}
					else
						sb.AppendLine(String.Format("{0} := {1}.GetDialog('{2}');", stDialog, stDialogManager, stDialogToClose));
				}
                // This IF is closed by the END_IF emitted at the end of the pad branch or of the
                // plain-close branch.
                sb.AppendLine(String.Format("IF {0} <> 0 THEN", stDialog));
				// The result string is emitted as an enum member name, such as DialogResult.OK.
				sb.AppendLine(String.Format("{0}.SetResult({2}.{1});", stDialog, _stResult, libraryIds.Visu_DialogResult));

 				// The edit-box transfer happens only for a pad closed with OK; every other case
 				// takes the plain-close branch.
 				if (bPad && _stResult.Equals("OK")) // write value into editbox if pad and result is 'OK'
                {
                    // write value
                    sb.AppendLine(String.Format("{0} := {1}.GetInstance();", stDialogInst, stDialog));
                    string stForNewLib = string.Empty;
                    if( bNewLib == true )
                        stForNewLib = ", " + stClientDataVar;
                    // The string variant reads stVariableValue from the pad instance; new-library
                    // code also passes client data.
                    string stSetString = String.Format("{0} := {1}^.Inputdata.EditboxInput.WriteInputString({2}^.stVariableValue{3});", stEditResult, stClientDataVar, stDialogInst, stForNewLib);
					// From compiler 3.5.6, the WSTRING variant is preferred when the pad instance
					// defines wstVariableValue, chosen at compile time.
					if (CompilerVersions.GE_V35_6)
					{
						sb.AppendLine(String.Format("{{IF defined(variable:{0}^.wstVariableValue)}}", stDialogInst));
						sb.AppendLine(String.Format("{0} := {1}^.Inputdata.EditboxInput.WriteInputStringW({2}^.wstVariableValue{3});", stEditResult, stClientDataVar, stDialogInst, stForNewLib));
						sb.AppendLine("{ELSE}");
						sb.AppendLine(stSetString);
						sb.AppendLine("{END_IF}");
					}
					else
					{
						sb.AppendLine(stSetString);
					}
                    // The edit result is reported to the client's paint buffer before it is
                    // checked.
                    sb.AppendLine(String.Format("{0}^.PaintBuffer.AddEditControlResponse({1});", stClientDataVar, stEditResult));

                    // close dialog, (reset input result if OK)
                    string stEditBoxSuccess;
                    if (bNewLib)
                        stEditBoxSuccess = libraryIds.EditBoxSuccess;
                    else
                        stEditBoxSuccess = stClientDataVar + "^.Inputdata.EditboxInput.EDITBOX_SUCCESS";
                    // The dialog closes only when the write reports success, so a failed input
                    // leaves the pad open for correction.
                    sb.AppendLine(String.Format("IF {0} = {1} THEN", stEditResult, stEditBoxSuccess)); 
                    sb.AppendLine(String.Format("{0}^.Inputdata.EditboxInput.ResetInput();", stClientDataVar, _stResult));
                    sb.AppendLine(String.Format("{0}.CloseDialog({1}, {2});", stDialogManager, stDialog, stClientDataVar));
					// Only Numpad from compiler 3.5.4 and NumpadExtended from 3.5.8 get an ELSE
					// branch that reports a min/max input error; other pads do nothing on failure.
					if ((stDialogToClose.Equals("Numpad") && CompilerVersions.GE_V35_4) || (stDialogToClose.Equals("NumpadExtended") && CompilerVersions.GE_V35_8))	// call set set min/max error if numpad or compiler version is newer
					{
						sb.AppendLine("ELSE");
						sb.AppendLine(String.Format("{0}^.Inputdata.EditboxInput.SetMinMaxInputError({1});", stClientDataVar, stEditResult)); 
					}
                    // Closes the success IF and then the outer IF on the dialog handle.
                    sb.AppendLine("END_IF\r\nEND_IF");
                }

                else
                {
                    // close dialog and reset input if it is a pad
                    if (bPad && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 20))
                    {
                        sb.AppendLine(String.Format("{0}^.Inputdata.EditboxInput.ResetInput();", stClientDataVar, _stResult));
                    }
                    // The trailing END_IF closes the IF on the dialog handle opened above.
                    sb.AppendLine(String.Format("{0}.CloseDialog({1}, {2});\r\nEND_IF", stDialogManager, stDialog, stClientDataVar));
                }                          
            }
            
            return sb.ToString();
        }

        private string CompilerVersionDependentDialog
        {
            get
            {
                if (   !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0) 
                    || ( ( _stDialog == null ) && ( _stDialogOld != null ) )
                   )
                    return _stDialogOld;
                else
                    return _stDialog;
            }
	    }

        public string GenerateDeclarationSnippet(IVisualElem elem)
        {
            // Returns an empty snippet; this action's variables come only from
            // GetVariablesToDeclare.
            return String.Empty;
        }

        public IVariableToDeclare[] GetVariablesToDeclare(IVisualElem elem)
        {
            ILibraryIdentifiers libraryIds = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
            Debug.Assert(libraryIds != null);

            string stDialogToClose = this.CompilerVersionDependentDialog;
			// The emptiness test uses _stDialog, but the pointer type is built from the
			// version-dependent name plus VISU_FB_EXTENSION; an empty name gives POINTER TO DWORD.
			// The order of entries must match the indexes GenerateSTCode reads.
			if (VisualizationProfileVersions.GE_V35_10)
				return new IVariableToDeclare[]{	new InputVariableToDeclare(String.Format("POINTER TO {0}", String.IsNullOrEmpty(_stDialog) ? "DWORD" : stDialogToClose + Constants.VISU_FB_EXTENSION)),
													new InputVariableToDeclare("INT"), 
													new InputVariableToDeclare(libraryIds.IDialogManager),
													new InputVariableToDeclare(libraryIds.IVisualisationDialog),
													new InputVariableToDeclare("STRING"),
													new InputVariableToDeclare(libraryIds.IDialogManager + "5")};
			else
            return new IVariableToDeclare[]{new InputVariableToDeclare(String.Format("POINTER TO {0}", String.IsNullOrEmpty(_stDialog) ? "DWORD" : stDialogToClose + Constants.VISU_FB_EXTENSION)),
                                            new InputVariableToDeclare("INT"), 
                                            new InputVariableToDeclare(libraryIds.IDialogManager),
                                            new InputVariableToDeclare(libraryIds.IVisualisationDialog)};
        }
        #endregion

        #region IInputActionReferencesVisualizations Members
        public string[] ReferencedVisuNames
        {
            get
            {
                // An empty or null name yields an empty array, so no visualization reference is
                // reported.
                string stDialog = CompilerVersionDependentDialog;
                if (stDialog != null && stDialog.Length > 0)
                    return new string[] { stDialog };
                else
                    return new string[] { };
            }
        }
        #endregion

        #region Numpad/Keypad handling

        /// <summary>
        /// Determines if the referenced dialog is a pad.
        /// </summary>
        /// <returns>true if the referenced dialog is a pad</returns>
        private bool IsPad()
        {
            bool bPad = false;
		    // The same exact, case-sensitive comparison against the pad list as in Save, but
		    // applied to the version-dependent name.
		    string stDialogToClose = CompilerVersionDependentDialog;
		    string[] arrDialogs = Utilities.GetAllDialogs(DialogSearchType.OnlyNumpadsKeypads);
		    foreach (string s in arrDialogs)
		    {
			    if (s.Equals(stDialogToClose))
			    {
				    bPad = true;
			    }
		    }
            return bPad;
        }

        /// <summary>
        /// Use only to let the instance determine by itself if it is a pad.
        /// E.g. if elements are pasted at another position in the editor,
        /// the Init-method of the interaction action is not called.
        /// </summary>
        internal void SetPad()
        {          
            // Unlike Initialize, this also marks the pad state as settled, so generation stops
            // checking the pad list again.
            _bPad = IsPad();
            _bPadSet = true;
        }
        #endregion

        #region IInputAction2 Members

        public void Initialize(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
        {
            if (!_bPadSet)
            {
                // _bPad is refreshed for GetVariables and Execute, while generated code and the
                // XML snippet still check the pad list themselves.
                _bPad = IsPad();
                // do not set _bPadSet, because now ok results can not be written into edit box
            }
        }

        public IIntegratedVisuInputActionAvailability Available
        {
            get { return IIntegratedVisuInputActionAvailability.Yes; }
        }

        public string Message
        {
            get { return String.Empty; }
        }

        public IInputVariable[] GetVariables(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
        {
            // Only pads expose variables; for any other dialog this returns null.
            if (_bPad)
            {
                List<IInputVariable> variables = new List<IInputVariable>();
                int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                // Reads the pad's interface parameters by the current _stDialog name in the
                // primary project.
                IVisualInterfaceVariable[] arrVariables = InputUtilities.GetNumpadKeypadParameters(this._stDialog, iProjectHandle, guidApplication);

                if( arrVariables != null )
                {
                    for( int i = 0; i < arrVariables.Length; i++ )
                    {
                        // Each matching parameter adds one entry, compared case-insensitively, so
                        // a pad with both parameters yields two variables.
                        if (arrVariables[i].Name.Equals("stVariableValue", StringComparison.OrdinalIgnoreCase))
                        {
                            variables.Add(new InputVariable("stVariableValue", InputVariableType.StdLengthStringType, variablePreprocessor));
                        }
						if (arrVariables[i].Name.Equals("wstVariableValue", StringComparison.OrdinalIgnoreCase))
						{
							variables.Add(new InputVariable("wstVariableValue", InputVariableType.StdLengthWStringType, variablePreprocessor));
						}
                    }
                }

				// If the pad has neither parameter or none could be read, a STRING stVariableValue
				// is assumed.
				if (variables.Count == 0)
				{
					variables.Add(new InputVariable("stVariableValue", InputVariableType.StdLengthStringType, variablePreprocessor));
				}

                return variables.ToArray();
            }

            return null;
        }

        public bool FinalCheckHasErrors(IInputVariable[] variables, IVariablePreprocessor variablePreprocessor)
        {
            return false;
        }

        public void Execute(IIntegratedVisuInputActionExecuteArguments arguments, IInputVariable[] variables, IVariablePreprocessor variablePreprocessor, IIntegratedVisuOnlineManager onlineManager)
        {
            IGlobalContext context = arguments.GeneratedVisualizationInstance.GlobalContext;
            IDialogManagerBase dialogManagerBase = arguments.GeneratedVisualizationInstance.VisuManager.GetDialogManagerBase(context);
            // The run-time lookup uses _stDialog directly, not the version-dependent name.
            IVisualisationDialogIEC dialog = dialogManagerBase.GetDialog(this._stDialog, context);

			string stException = null;
			if (dialog != null)
            {
                bool bCloseDialog = true;

                // The result name is resolved through the VISU_DIALOGRESULT enumeration. Whether
                // it is missing or is not a short, bCloseDialog stays true, so the dialog is still
                // closed before the error is thrown.
                object res = arguments.EnumValueLookup.GetEnumValue("VISU_DIALOGRESULT", this._stResult);
                if (res == null)
                {
                    stException = String.Format(PELTELOR.ElreVia.VisualElem.Strings.EnumValueLookupFailed_Error, "VISU_DIALOGRESULT", this._stResult);
                }
				else 
				{
                    if (res is short)
                    {
                        short iDialogResult = (short)res;
                        dialog.SetResult(iDialogResult, context);

                        // The input transfer runs only when exactly one variable was passed, and
                        // its online value is written as a string.
                        if (this._bPad && variables.Length == 1)
                        {
                            IVisu_EditboxInput pInput = arguments.ClientData.Get_inputdata().Get_editboxinput();
                            if (iDialogResult == 1) // Ok
                            {
                                iDialogResult = pInput.WriteInputString( variables[0].OnlineVarRef.Value.ToString(), arguments.ClientData, context );
                                // A non-zero write result keeps the dialog open and also skips
                                // ResetInput.
                                if (iDialogResult != 0)
                                    bCloseDialog = false;
                            }
                            if (bCloseDialog)
                            {
                                pInput.ResetInput(context);
                            }
                        }
                    }
                    else 
                    {
                        stException = String.Format(PELTELOR.ElreVia.VisualElem.Strings.InvalidResultType_Error, res.GetType());
                    }
				}
				if (bCloseDialog)
				{
					dialogManagerBase.CloseDialog(dialog, arguments.ClientData, context);
				}
            }
            else
            {
                stException = String.Format(PELTELOR.ElreVia.VisualElem.Strings.DialogToCloseNotFound_Error, this._stDialog);
			}
			// Every error is raised only after any close has already been done.
			if (stException != null)
			{
				throw new IntegratedVisuInputActionException(stException);
			}
			
        }

        #endregion

        /// <summary>
        /// Values that are not found in the control's lists are ignored by its setters, so the
        /// control keeps its default selection.
        /// </summary>
        public void Load(System.Windows.Forms.Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem)
        {
            if (control == null)
                throw new ArgumentNullException("control");

            if (!(control is InputCloseDialogControl))
                throw new ArgumentException("control");

            InputCloseDialogControl c = (InputCloseDialogControl)control;
            _gdOwningObject = gdOwningObject;

            c.Dialog = _stDialog;
            c.Result = _stResult;
        }

        #region IInputActionHasDeclaration3 Members

        public string LocalizedName
        {
            get { return PELTELOR.ElreVia.VisualElem.Strings.InputCloseDialog_Name; }
        }

        public bool RequiresElementInstance
        {
            get { return false; }
        }

        public IVariableToDeclare[] GetVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem)
        {
            return this.GetVariablesToDeclare(optionalElem);
        }

        #endregion

        #region IInputAction4 Members

        public ICollection<string> AppendConfigurationXmlSnippet(IVisualElem visualElem, IWebVisualizationXmlGenerator xmlGenerator, XmlTextWriter xmlwriter)
        {
            xmlwriter.WriteElementString("Dialog", _stDialog);
            xmlwriter.WriteElementString("Result", _stResult);
            // The cached pad flag is written only when it is settled; otherwise the pad list is
            // checked now.
            if (_bPadSet)
            {
                xmlwriter.WriteElementString("Pad", XmlConvert.ToString(_bPad));
            }
            else
            {
                xmlwriter.WriteElementString("Pad", XmlConvert.ToString(this.IsPad()));
            }
            // The caller receives null rather than a collection.
            return null;
        }

        #endregion

		#region IInputActionUsesCodeLiteral Members

		public IEnumerable<IInputCodeSnippet> STSnippets
		{
			get { return new IInputCodeSnippet[] { }; }
		}

		public bool SetSnippetValue(string stSnippet, byte btTag)
		{
			return false;
		}

		#endregion

        #region IInputActionSupportsRefactoring Members

        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            bool bRenamed = false;
            // The stored name is replaced by whatever the helper returns, and the helper's flag is
            // returned to the caller.
            _stDialog = Utilities.RenameReferencedVisualization(_stDialog, renameOperation, node, out bRenamed);
            return bRenamed;
        }

        #endregion

        #region IInputActionSupportsRefactoring Members

        public IEnumerable<IInputCodeSnippet> STCodeObjects
        {
            get 
            {
                // One snippet, the dialog name with "__vis" appended, at offset 0; with no dialog
                // set, there are none.
                if (String.IsNullOrEmpty(_stDialog))
                {
                    return new IInputCodeSnippet[] { };
                }
                else
                    return new IInputCodeSnippet[] { new InputCodeSnippet(_stDialog + "__vis", 0, false) };
            }
        }

        #endregion
    }
}

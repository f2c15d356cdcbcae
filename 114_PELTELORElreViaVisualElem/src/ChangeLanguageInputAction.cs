/*
 * Implements an input action that switches the visualization's current language to a stored
 * language string. The string is edited through ChangeLanguageInputActionControl via Load and
 * Save, persisted under the ChangeLanguage key, offered to find-and-replace and written into web
 * configuration XML. For compiled visualizations GenerateSTCode emits Structured Text that
 * compares and assigns the client's CurrentLanguage and then requests a full repaint. For the
 * integrated visualization Execute does the same directly on the online client data. On compilers
 * before 3.3.1 a client-data pointer must be declared and loaded from the owning element; newer
 * compilers supply it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;
using System.Xml;
using System.Diagnostics;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
    [TypeGuid("{0B465B1A-56F7-4156-AF53-EE076758CD13}")]
    [StorageVersion("3.3.0.0")]
    public class ChangeLanguageInputAction: GenericObject2, IValidatableInputAction, IInputActionHasDeclaration, IFindReplace, IIntegratedVisuInputAction, IInputAction2, IInputAction3, IInputActionHasDeclaration3, IInputAction4
    {
        /// <summary>
        /// Null until Save, Replace or the internal Language setter assigns it, so ToString returns
        /// null for a fresh action.
        /// </summary>
        [DefaultSerialization("ChangeLanguage")]
        [DefaultDuplication(DuplicationMethod.LinkReference)]
        [StorageVersion("3.3.0.0")]
        string _stLanguage;

        public string Language
        {
            get
            {
                return _stLanguage;
            }
            internal set
            {
                _stLanguage = value;
            }
        }
        
        public override string ToString()
        {
            return _stLanguage;
        }

        #region IInputAction - Members

        /// <summary>
        /// A one-character string holding '\0'; Execute appends it so that the comparison with, and
        /// the write to, the client's current language use the same terminated form.
        /// </summary>
        private static readonly string NULL_CHAR = new string(new char[1]);

        /// <summary>
        /// Builds the ST text line by line. With a 3.3.1+ compiler and data that is not
        /// IInputCodeGenerationData2, language "de" yields IF
        /// pClientDataTemp^.GlobalData.CurrentLanguage &lt;&gt; 'de' THEN, the assignment, the
        /// repaint call and END_IF. The language is inserted between single quotes as stored.
        /// </summary>
        public string GenerateSTCode(IInputCodeGenerationData data)
		{
            ILibraryIdentifiers libIdentifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
            Debug.Assert(libIdentifiers != null);

            // The version decides where the client-data variable name comes from and whether a
            // GetClientData assignment is emitted first.
            bool bVers3_3_1 = CompilerVersions.GE_3_3_1_0;

            // Fallback names, used when data does not implement IInputCodeGenerationData2;
            // pClientDataTemp matches the declaration made by GenerateDeclarationSnippet.
            string pclientdata = "pClientDataTemp";
            string owningelement = "m_OwningElement";

            StringBuilder sbSTCode = new StringBuilder(250);

            // if IInputCodeGenerationData2 interface is supported
            IInputCodeGenerationData2 data2 = data as IInputCodeGenerationData2;
            if (data2 != null)
            {
                if (bVers3_3_1)
                {
                    // Newer compilers provide the client-data variable themselves, so the owning
                    // element is not queried.
                    pclientdata = data2.SpecialVariables.ClientDataVariable;
                }
                else
                {
                    // old compiler
                    Debug.Assert(data2.DeclaredVariables.Length == 1);
                    Debug.Assert(data2.DeclaredVariables[0].Count == 1);
                    // On old compilers the single variable declared via GetVariablesToDeclare
                    // holds the client-data pointer, and it is filled from the owning element
                    // below.
                    pclientdata = data2.DeclaredVariables[0].VariableNames[0];
                    owningelement = data2.SpecialVariables.OwningElementVariable;
                }
            }

            // Only old compilers need the pointer loaded before it is dereferenced in the IF line.
            if (!bVers3_3_1)
                sbSTCode.AppendLine(string.Format("{0} := {1}.GetClientData();", pclientdata, owningelement));

            sbSTCode.AppendLine(string.Format("IF {0}^.GlobalData.CurrentLanguage <> '{1}' THEN", pclientdata, Language));
            sbSTCode.AppendLine(string.Format("\t{0}^.GlobalData.CurrentLanguage := '{1}';", pclientdata, Language));
            if (VisualElem.APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 4))
                sbSTCode.AppendLine(string.Format("{1}(ADR({0}^.Flags), {2}.FullRepaint);", pclientdata, libIdentifiers.Visu_FctSetByteFlag, libIdentifiers.Visu_StateFlags));
            else
                sbSTCode.AppendLine(string.Format("{1}({0});", pclientdata, libIdentifiers.Visu_FctInvalidateAll));
            sbSTCode.AppendLine("END_IF");

            return sbSTCode.ToString();
        }

		#endregion

        #region IValidatableInputAction Members

        /// <summary>
        /// Always succeeds, so saving is never blocked by validation.
        /// </summary>
        public bool Validate(Control control, ref string stMessage, ref Control failedControl)
        {
            return true;    // no chance to validate currently
        }
		
        /// <summary>
        /// Save and Load both reject a null control with ArgumentNullException and any control
        /// other than ChangeLanguageInputActionControl with ArgumentException; otherwise they copy
        /// the text between the control and _stLanguage.
        /// </summary>
        public void Save(Control control)
		{
			if (control == null)
				throw new ArgumentNullException("control");
			if (!(control is ChangeLanguageInputActionControl))
				throw new ArgumentException("control");

			ChangeLanguageInputActionControl conChangeLanguage = (ChangeLanguageInputActionControl)control;
            _stLanguage = conChangeLanguage.Language;
		}
        public void Load(Control control, IVisualElem elem)
		{
			if (control == null)
				throw new ArgumentNullException("control");
			if (!(control is ChangeLanguageInputActionControl))
				throw new ArgumentException("control");

			ChangeLanguageInputActionControl conChangeLanguage = (ChangeLanguageInputActionControl)control;
            conChangeLanguage.Language = _stLanguage;
		}

		#endregion		

		#region IFindReplace Members

		public SearchableTextBlock[] GetSearchableTextBlocks()
		{            
			// One text block covering the whole language string; Replace decodes the position and
			// takes its index as the character offset into this string.
			SearchableTextBlock[] textblocks = new SearchableTextBlock[1];
            textblocks[0] = new SearchableTextBlock();
            textblocks[0].Text = _stLanguage;
            textblocks[0].PositionIds = new long[] {-1, 0};
            textblocks[0].PositionOffsets = new int[2];
			return textblocks;
		}
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			long lOwnerId;
			short nIndex;
			// Only the index part of the packed position is used. For example, index 2, length 3
			// and replacement "x" turn "abcdefg" into "abfg" and then "abxfg".
			PELTELOR.ElreVia.Utilities.PositionHelper.SplitPosition(nPosition, out lOwnerId, out nIndex);
			string stNewVarname = _stLanguage;
			stNewVarname = stNewVarname.Remove((int)nIndex, nLength);
			stNewVarname = stNewVarname.Insert((int)nIndex, stReplacement);
            _stLanguage = stNewVarname;
		}

        #endregion

        #region IInputActionHasDeclaration Members

        /// <summary>
        /// Declares the temporary client-data pointer under the same name GenerateSTCode falls back
        /// to.
        /// </summary>
        public string GenerateDeclarationSnippet(IVisualElem elem)
        {
            ILibraryIdentifiers libIdentifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
            Debug.Assert(libIdentifiers != null);

            return string.Format("pClientDataTemp: POINTER TO {0};\r\n", libIdentifiers.VisuStructClientData);
        }
        public IVariableToDeclare[] GetVariablesToDeclare(IVisualElem elem)
        {
            // Compilers from 3.3.1 provide the client-data variable, so nothing is declared. Older
            // ones get exactly one pointer variable, which GenerateSTCode reads as
            // DeclaredVariables[0].
            if (PELTELOR.ElreVia.VisualElem.CompilerVersions.GE_3_3_1_0)
                return new IVariableToDeclare[0];

            ILibraryIdentifiers libIdentifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
            Debug.Assert(libIdentifiers != null);
            return new IVariableToDeclare[] {
                new InputVariableToDeclare( string.Format("POINTER TO {0}", libIdentifiers.VisuStructClientData) ) 
            };
        }
        #endregion
        #region IIntegratedVisuInputAction Members

        public void Initialize(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
        {
            // nothing to do
        }
        public IIntegratedVisuInputActionAvailability Available
        {
            get
            {
                return IIntegratedVisuInputActionAvailability.Available;
            }
        }
        public string Message
        {
            get
            {
                return string.Empty; // there are no errors to display
            }
        }
        public IInputVariable[] GetVariables(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
        {
            return null;
        }

        public bool FinalCheckHasErrors(IInputVariable[] variables, IVariablePreprocessor variablePreprocessor)
        {
            // no errors possible
            return false;
        }

        /// <summary>
        /// Mirrors the generated ST against live client data: the language is written and a repaint
        /// flagged only when the value changes.
        /// </summary>
        public void Execute(IIntegratedVisuInputActionExecuteArguments arguments, IInputVariable[] variables, 
            IVariablePreprocessor variablePreprocessor, IIntegratedVisuOnlineManager onlineManager)
        {
            string newlanguage = _stLanguage;
            // The terminator is appended only once, so a stored value that already ends in '\0' is
            // used unchanged.
            if (!newlanguage.EndsWith(NULL_CHAR))
            {
                newlanguage += NULL_CHAR;
            }
            // get data
            IVisuStructGlobalClientData globalData = arguments.ClientData.Get_globaldata();
            if (!newlanguage.Equals(globalData.Get_currentlanguage()))
            {
                // write data
                globalData.Set_currentlanguage(newlanguage);

                IGlobalContext globalContext = arguments.GeneratedVisualizationInstance.GlobalContext;
                if (globalContext is IVisuGlobalContextProxy)
                {
                    IVisuGlobalContextProxy proxy = (IVisuGlobalContextProxy)globalContext;
                    // The flags are passed through a ShortWrapper so the proxy call can change
                    // them by reference, and the updated value is written back to the client data.
                    // The FullRepaint value is looked up by name at run time.
                    short flags = arguments.ClientData.Get_flags();
                    ShortWrapper flagsRef = new ShortWrapper(flags);
					short fullRepaint = (short)arguments.EnumValueLookup.GetEnumValue("Visu_StateFlags", "FullRepaint");
					proxy.Visu_FctSetByteFlag(flagsRef, fullRepaint, globalContext);
                    flags = flagsRef.value;
					arguments.ClientData.Set_flags(flags);
				}
                else
                {
                    // A context that is not an IVisuGlobalContextProxy cannot set the flag; the
                    // exception is raised after the new language has already been written.
                    throw new IntegratedVisuInputActionException("Global context parameter is no IGlobalContextProxy");
                }                
            }
        }
        #endregion

        #region IInputAction2 Members

        /// <summary>
        /// Only sets the language through Load(control, elem); the project handle and owning object
        /// are not used.
        /// </summary>
        public void Load(Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem)
        {
            // Tricky. We need the arguments nProjectHandle and gdOwningObject because we need to retrieve
            // LanguageModelUtilities.ILibraryManager for the available languages. However, before Load is called,
            // ChangeLanguageInputActionControl.InitializeBounds is called where we currently cannot get an
            // ILibraryManager :(
            // That's why we first call Load(control, elem) to set the language, then call 
            // ChangeLanguageInputActionControl.InitializeBounds and then call Load again.

            // set language
            Load(control, elem);
        }

        public string LocalizedName
        {
            get { return Strings.ChangeLanguageInput_Name; }
        }

        public bool RequiresElementInstance
        {
            get { return false; }
        }

        #endregion

        #region IInputActionHasDeclaration3 Members

        /// <summary>
        /// Ignores the project handle and owning object and delegates to the element-based
        /// overload, so the same compiler-version rule applies.
        /// </summary>
        public IVariableToDeclare[] GetVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem)
        {
            return GetVariablesToDeclare(optionalElem);
        }

        #endregion

        #region IInputAction3 Members

        /// <summary>
        /// Writes one Language element holding the stored string and returns null.
        /// </summary>
        public System.Collections.Generic.ICollection<string> AppendConfigurationXmlSnippet(
            IVisualElem visualElem, IWebVisualizationXmlGenerator xmlGenerator, XmlTextWriter xmlwriter)
        {
            xmlwriter.WriteElementString("Language", _stLanguage);
            return null;
        }

        #endregion
        #region IInputAction4 Members

        /// <summary>
        /// No editable ST snippets are exposed, and SetSnippetValue accepts none by returning
        /// false.
        /// </summary>
        public IEnumerable<IInputCodeSnippet> STSnippets
        {
            get { return new IInputCodeSnippet[] { }; }
        }

        public bool SetSnippetValue(string stSnippet, byte btTag)
        {
            return false;
        }

        #endregion

    }
}

/*
 * Models an enumeration whose members come from a declaration text and whose localized texts live
 * in a paired text list. Each edit of the declaration document fires a handler that re-parses the
 * members with regular expressions and rebuilds the text list. Language texts are carried over
 * from the old rows by ID and default value, and unmatched old rows are parked for later reuse.
 * GetLanguageModel emits XML that holds the enumeration as a data type plus the text list's dummy
 * GVL. Name checks, refactoring and rename prompts are routed through the environment services and
 * the declaration object.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;

using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;
using System.IO;


namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Its state is the declaration object, the paired text list and the backup of removed rows.
    /// The text list's meta object is kept in step through the MetaObject and TextListObject
    /// setters.
    /// </summary>
    [TypeGuid("{40989022-E4D2-4DC7-89D2-9A412930B20E}")]
    [StorageVersion("3.5.9.0")]
    public class TextListEnumerationObject : GenericObject2, ITextListEnumerationObject, IObject, IGenericObject, ILanguageModelProvider, IObjectNameConflictChecker, ISupportRefactoring, ITextListObjectContainer
    {
        /// <summary>
        /// Declaration object that holds the enumeration text. It is replaced only through the
        /// Interface setter, so the edit handler moves with it.
        /// </summary>
        IVarDeclObject _interface;
        /// <summary>
        /// Always the concrete enumeration text list type, because the TextListObject setter casts
        /// to it.
        /// </summary>
        TextListEnumerationTextListObject _TextListObject;
        /// <summary>
        /// Old rows whose enumeration member disappeared, at most 100 of them. They are persisted
        /// so their language texts come back if the member is declared again. The list is refilled
        /// at the end of every ReplaceTextList that gets past its language check.
        /// </summary>
        [DefaultSerialization("RemovedTextListEntries"),
        StorageVersion("3.5.9.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private ArrayList _removedTextListEntries;
        /// <summary>
        /// Generator handed out by UniqueIdGenerator; it is private to this object.
        /// </summary>
        LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();
        protected IMetaObject _metaObject;


        /// <summary>
        /// Column indices of a text list row: the ID (the member name) is column 0 and the Default
        /// is column 1.
        /// </summary>
        internal const int COLUMNINDEX_ID = 0;
        internal const int COLUMNINDEX_DEFAULT = 1;

        /// <summary>
        /// Delegate definition for callback methods that are used when a TextListRow has to be compared to others.
        /// </summary>
        private delegate bool CompareRowsCallback(ITextListRow rowA, ITextListRow rowB);

        /// <summary>
        /// Namespace GUID for textlist enumeration objects object manager
        /// </summary>
        private static readonly Guid GUID_TEXTLISTENUMERATIONNAMESPACE = new Guid("{E16E44A9-E4D0-4CEE-9A84-62A1469FCA3D}");

        /// <summary>
        /// Text list and POU namespaces; CheckNameConflict tests a requested name against these
        /// two.
        /// </summary>
        private static readonly Guid GUID_TEXTLISTNAMESPACE = new Guid("{5DE92EEC-F47D-434a-887D-9CDCCEF14326}");

        private static readonly Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

        /// <summary>
        /// Interface is set before TextListObject, so the UpdateTextList call inside the Interface
        /// setter returns early while the text list is still null. The edit handler is attached all
        /// the same, and the object also subscribes to refactoring commits.
        /// </summary>
        public TextListEnumerationObject()
        {
            Interface = APEnvironment.CreateVarDeclObject();
            this.TextListObject = new TextListEnumerationTextListObject();
            _removedTextListEntries = new ArrayList();
            AddRefactoringEventHandlers();
        }

        /// <summary>
        /// The setter requires a TextListEnumerationTextListObject, because the as-cast turns other
        /// values into null before the MetaObject is forwarded. The setter passes this object's
        /// MetaObject down, so both objects share it.
        /// </summary>
        [DefaultSerialization("TextListObject"),
        StorageVersion("3.5.9.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public ITextListObject TextListObject
        {
            get
            {
                return _TextListObject;
            }
            set
            {
                _TextListObject = value as TextListEnumerationTextListObject;
                _TextListObject.MetaObject = this.MetaObject;
            }
        }

        [DefaultSerialization("Interface"),
        StorageVersion("3.5.9.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public IVarDeclObject Interface
        {
            get
            {
                return _interface;
            }
            set
            {
                // Detaching from the old document first stops its edits from rebuilding this text
                // list. With a null old interface nothing is detached.
                RemoveTextDocumentEditedHandler(_interface);
                _interface = value;
                ((IEmbeddedObject)_interface).OwnerObject = this;
                // Rows are rebuilt from the new declaration before its edits are listened to.
                UpdateTextList();
                AddTextDocumentEditedHandler(_interface);
            }
        }


        /// <summary>
        /// Builds a language-model root element. CreateEnum writes its application, plclogic and
        /// library attributes onto that root before it adds the data-type element, so it has to run
        /// before the GVL is written. Through CreateEnum this throws InvalidOperationException when
        /// no meta object is set.
        /// </summary>
        public string GetLanguageModel()
        {
            StringWriter sw = new StringWriter();
            XmlTextWriter xmlWriter = new XmlTextWriter(sw);
            xmlWriter.WriteStartElement("language-model");
            CreateEnum(xmlWriter);
            _TextListObject.WriteDummyGVL(xmlWriter);
            xmlWriter.WriteEndElement();
            xmlWriter.Close();
            return sw.ToString();
        }

        /// <summary>
        /// Only the declaration object is reported as embedded; the text list object is not in the
        /// array.
        /// </summary>
        public IEmbeddedObject[] EmbeddedObjects
        {
            get
            {
                return new IEmbeddedObject[] { _interface};
            }
        }

        /// <summary>
        /// Setting the value also forwards it to the text list object, which must therefore already
        /// exist.
        /// </summary>
        public IMetaObject MetaObject
        {
            get
            {
                return _metaObject;
            }
            set
            {
                _metaObject = value;
                _TextListObject.MetaObject = _metaObject;
            }
        }

        public Guid Namespace
        {
            get
            {
                return NamespaceGuid;
            }
        }

        public static Guid NamespaceGuid
        {
            get
            {
                return GUID_TEXTLISTENUMERATIONNAMESPACE;
            }
        }

        public bool CanRename
        {
            get
            {
                return true;
            }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get
            {
                return _idGen;
            }
        }

        /// <summary>
        /// A name is accepted when the language scanner, created over the whole string, reports a
        /// positive result for matching an identifier token.
        /// </summary>
        public bool CheckName(string stName)
        {
            return CheckIdentifier(stName);
        }

        private static bool CheckIdentifier(string stText)
        {
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, true, true, true, true);
            Debug.Assert(scanner != null);
            IToken token;
            return (scanner.Match(TokenType.Identifier, true, out token) > 0);
        }

        /// <summary>
        /// Renaming is forwarded to the declaration object only.
        /// </summary>
        public void HandleRenamed()
        {
               Interface.HandleRenamed();
        }

        /// <summary>
        /// Both position methods return null when there is no declaration object and otherwise
        /// defer to it.
        /// </summary>
        public string GetPositionText(long nPosition)
        {
            if (_interface == null)
                return null;
            return ((IEmbeddedObject)_interface).GetPositionText(nPosition);
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            if (_interface == null)
                return null;
            return ((IEmbeddedObject)_interface).GetContentString(ref nPosition, ref nLength, bWord);
        }

        /// <summary>
        /// Follows the same rules as Common.AcceptsParentObject: null, application and C source
        /// component parents are accepted, and all others are refused.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            if (parentObject != null)
            {
                if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).FullName))
                    return true;
                if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(PELTELOR.ElreVia.CSourceCodeObject.ICSourceComponentObject).FullName))
                    return true;
                if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject).FullName))
                    return false;
                return false;
            }
            return true;
        }


        public bool AcceptsChildObject(Type childObjectType)
        {
            return true;
        }

        /// <summary>
        /// Returns 0 for a null parent or for an application or PLC logic parent, and -1 for any
        /// other parent. childObjects is not consulted.
        /// </summary>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            if (parentObject != null)
            {
                if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).FullName))
                    return 0;
                if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject).FullName))
                    return 0;
            }
            else
            {
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Yields exactly one entry, the paired text list under the object's name, so MetaObject
        /// must be set.
        /// </summary>
        public IEnumerable<ITextListObjectImplementation> TextListObjectImplementations
        {
            get {
                IEnumerable<ITextListObjectImplementation> enumerable = new TextListObjectImplementationEnumerable(new List<ITextListObjectImplementation>() {
                            new TextListObjectImplementation(this.TextListObject as ITextListObject, MetaObject.Name)});
                return enumerable;
            }
        }


        /// <summary>
        /// Only names in the text list or POU namespace are checked. GetUniqueName is asked for the
        /// name in this object's enumeration namespace, and a result that differs from the name is
        /// treated as the name being taken, which returns false. errorMessage stays null in every
        /// case.
        /// </summary>
        public bool CheckNameConflict(int projectHandle, Guid parentObjectGuid, Guid namespaceGuid, IObject obj, string name, out string errorMessage)
        {
            errorMessage = null;
            Guid guidConflictingObject;
            if (namespaceGuid.Equals(GUID_TEXTLISTNAMESPACE) || namespaceGuid.Equals(GUID_POUNAMESPACE))
            {
                if (!name.Equals(APEnvironment.ObjectMgr.GetUniqueName(projectHandle, parentObjectGuid, GUID_TEXTLISTENUMERATIONNAMESPACE, name, out guidConflictingObject)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Leaves baseName unchanged.
        /// </summary>
        public void ChangeBaseName(Guid parentObjectGuid, Guid namespaceGuid, ref string baseName)
        {
        }

        /// <summary>
        /// Refactoring support and execution both act on the declaration object alone.
        /// </summary>
        public bool Supports(Type operation)
        {
            return APEnvironment.RefactoringService.Helper.CheckRefactoringSupportForEmbeddedObjects(operation, new IEmbeddedObject[] { this.Interface });
        }

        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
        {
            return APEnvironment.RefactoringService.Helper.PerformRefactoringForEmbeddedObjects(refactoringEvent, crossReferences, new IEmbeddedObject[] { this.Interface });
        }

        /// <summary>
        /// Reacts only when the first committed operation is a rename to this object's current name
        /// within the primary project. The user is then asked, with Yes as the default, whether the
        /// visualisations that use the old name should be updated.
        /// </summary>
        private void HandleRefactoringCommitted(object sender, RefactoringCommittedEventArgs e)
        {
            IRefactoringRenameOperation operation = e.Operation[0] as IRefactoringRenameOperation;
            IRefactoringRenameOperation renameOperation = operation as IRefactoringRenameOperation;

            // Handle refactoring renaming of a textlist enumeration
            if (operation != null && MetaObject != null && MetaObject.Name == renameOperation.NewName 
                && MetaObject.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
            {
                // ask user if he wants to update affected visualisations
                if (APEnvironment.MessageService.Prompt(Strings.TextListEnumConversionUpdateVisu_Text,
                    PromptChoice.YesNo, PromptResult.Yes, "TextList_TextListEnumConversion_UpdateVisus") == PromptResult.Yes)
                {
                    TextListEnumerationHelper.UpdateVisus(UpdateType.Rename, renameOperation.OldName);
                }
            }
        }

        /// <summary>
        /// Fires on every edit of the declaration document.
        /// </summary>
        private void HandleTextDocumentEdited(object sender, EventArgs e)
        {
            UpdateTextList();
        }

        /// <summary>
        /// Does nothing when the declaration is not text based or no text list exists yet.
        /// Otherwise it rebuilds the rows from the declaration and appends an empty row at the end.
        /// </summary>
        private void UpdateTextList()
        {
            ITextVarDeclObject itf = Interface as ITextVarDeclObject;
            if (itf == null || TextListObject == null)
                return;
            ArrayList itfTextList = GetTextListFromInterface(itf);
            ReplaceTextList(itfTextList);
            TextListObject.AddEmptyRow();
        }

        /// <summary>
        /// Strips // line comments together with their line break and (* *) block comments,
        /// tightens spaces around := and commas, and drops newlines and tabs. The text inside the
        /// last opening parenthesis that has a closing one after it becomes the member list, split
        /// at commas. Each member gives an ID before an optional := and a Default after it.
        /// Example: "TYPE E : (A := 1, B, A := 2);" yields rows A/"1" and B/"". Without parentheses
        /// the list is empty.
        /// </summary>
        private ArrayList GetTextListFromInterface(ITextVarDeclObject itf)
        {
            ArrayList textList = new ArrayList();
            Dictionary<string, string> addedIDs = new Dictionary<string, string>();

            string stILWithoutComments = Regex.Replace(Regex.Replace(itf.TextDocument.Text, "//.*\\r?\\n", String.Empty), "\\(\\*.*?\\*\\)", String.Empty, RegexOptions.Singleline);
            string stILiec = Regex.Replace(Regex.Replace(Regex.Replace(Regex.Replace(stILWithoutComments, "\\s*:=\\s*", ":="), "\\s*,\\s*", ","), "\n", ""), "\t", "");

            Match matchEnum = Regex.Match(stILiec, ".*\\(\\s*(?<Enum>.*?)\\s*\\).*", RegexOptions.ExplicitCapture);

            Match matchMember = Regex.Match(matchEnum.Groups["Enum"].Value, "(\\s*)(?<Member>[^,]+)(\\s*)", RegexOptions.ExplicitCapture);

            // A failed NextMatch has an empty Value, which ends the loop.
            while (matchMember.Value != String.Empty)
            {
                Match matchComponents = Regex.Match(matchMember.Groups["Member"].Value, "(?<ID>[^,:]*)(:?=?)(?<Default>[^,]*)", RegexOptions.ExplicitCapture);

                // The first occurrence of an ID wins, so the later A:=2 in the example is dropped.
                if (!addedIDs.ContainsKey(matchComponents.Groups["ID"].Value))
                {
                    TextListRow textListRow = new TextListRow();
                    textListRow.ID = matchComponents.Groups["ID"].Value;
                    textListRow.Default = matchComponents.Groups["Default"].Value;

                    textList.Add(textListRow);

                    addedIDs.Add(matchComponents.Groups["ID"].Value, "");
                }
                matchMember = matchMember.NextMatch();
            }
            return textList;
        }

        /// <summary>
        /// Installs the freshly parsed rows and then gives them the language texts of old rows. The
        /// old rows plus the stored removed rows are matched in three passes: by ID and Default,
        /// then by ID, then by Default, and each old row is used at most once. Example: old rows
        /// Red/"1" and Green/"" against new rows Crimson/"1" and Green/"". Pass one pairs Green,
        /// and pass three pairs Crimson with Red. Old rows left over become the new removed
        /// entries.
        /// </summary>
        private void ReplaceTextList(ArrayList itfTextList)
        {
            // Backup current text list
            ArrayList textList = _TextListObject.TextList;

            // Set new empty text list
            _TextListObject.TextList = itfTextList;

            // Without languages there are no texts to carry over, so the stored removed rows stay
            // as they were.
            if (TextListObject.Languages.Count == 0)
                return;

            // Remove empty last row (if any) as row will only be added when called
            if (textList.Count > 0)
            {
                // UpdateTextList appends an empty row after each rebuild. Dropping it here keeps
                // it out of the matching and out of the backup.
                TextListRow lastRow = textList[textList.Count - 1] as TextListRow;
                if (lastRow != null && lastRow.IsEmpty)
                {
                    textList.RemoveAt(textList.Count - 1);
                }
            }

            // Add removed text list entries to text list
            if (_removedTextListEntries != null)
                textList.AddRange(_removedTextListEntries);

            // Update text list rows:
            // Execute following operations until no changes occured 
            // or no rows left to compare.

            int unmatchedRows = _TextListObject.TextList.Count;

            // Try to match ID and Default value
            unmatchedRows -= UpdateLanguages(textList, _TextListObject.TextList,
                new CompareRowsCallback(RowsHaveSameDefaultAndID));

            // Try to match ID
            if (unmatchedRows > 0 && textList.Count != 0)
            {
                // unmatchedRows starts at the number of new rows and shrinks by each pass's
                // matches. Later passes run only while some new rows still lack texts and old rows
                // remain.
                unmatchedRows -= UpdateLanguages(textList, _TextListObject.TextList,
                    new CompareRowsCallback(RowsHaveSameID));
            }

            // Try to match default value
            if (unmatchedRows > 0 && textList.Count != 0)
            {
                unmatchedRows -= UpdateLanguages(textList, _TextListObject.TextList,
                    new CompareRowsCallback(RowsHaveSameDefault));
            }


            // If any new row found no old texts, every row, matched or not, goes through
            // BalanceTextListRow.
            if (unmatchedRows > 0)
            {
                // Balance rows that did not match
                foreach (TextListRow row in _TextListObject.TextList)
                {
                    _TextListObject.BalanceTextListRow(row);
                }
            }

            // Backup deleted text list entries
            _removedTextListEntries.Clear();
            // Only the first 100 leftover old rows are kept: with 250 leftovers, the last 150 are
            // discarded.
            _removedTextListEntries.AddRange(textList.GetRange(0, Math.Min(100, textList.Count)));

        }

        /// <summary>
        /// Fills only target rows that still have no language texts, taking them from the first
        /// source row the callback accepts. The matched source row is removed so no other target
        /// can reuse it. Returns the number of rows filled.
        /// </summary>
        private int UpdateLanguages(ArrayList sourceTextList, ArrayList targetTextList, CompareRowsCallback CompareRows)
        {
            int foundMatches = 0;

            // Find all empty entries of the new list
            // and take matching entries from the saved list
            foreach (ITextListRow2 targetRow in targetTextList)
            {
                if (targetRow != null && targetRow.LanguageTexts.Count == 0)
                {
                    ITextListRow sourceRow = null;
                    bool foundMatch = false;
                    int i = 0;

                    // Find a matching entry
                    for (; i < sourceTextList.Count; i++)
                    {
                        sourceRow = sourceTextList[i] as ITextListRow;
                        if (CompareRows(targetRow, sourceRow))
                        {
                            // The row is balanced and tied to this text list before it takes over
                            // the source row's language texts.
                            _TextListObject.BalanceTextListRow(targetRow);
                            targetRow.OwningTextList = TextListObject as ITextListObject2;
                            targetRow.LanguageTexts = sourceRow.LanguageTexts;
                            foundMatch = true;
                            foundMatches++;
                            break;
                        }
                    }

                    // Remove matched entry
                    if (foundMatch)
                    {
                        // i still indexes the matched row because the loop broke there.
                        sourceTextList.RemoveAt(i);
                    }
                }
            }

            return foundMatches;
        }

        /// <summary>
        /// The three comparers treat a null row as no match and compare ID and Default ordinally
        /// with string.Equals.
        /// </summary>
        private static bool RowsHaveSameDefaultAndID(ITextListRow rowA, ITextListRow rowB)
        {
            return (rowA != null && rowB != null)
                    && (rowA.Default.Equals(rowB.Default)
                    && rowA.ID.Equals(rowB.ID));
        }

        private static bool RowsHaveSameDefault(ITextListRow rowA, ITextListRow rowB)
        {
            return (rowA != null && rowB != null)
                    && rowA.Default.Equals(rowB.Default);
        }

        private static bool RowsHaveSameID(ITextListRow rowA, ITextListRow rowB)
        {
            return (rowA != null && rowB != null)
                    && rowA.ID.Equals(rowB.ID);
        }

        /// <summary>
        /// Writes attributes onto the element already open in the writer. It then writes a
        /// data-type element carrying the object's GUID and name, with the declaration snippet as
        /// interface and the implementation snippet as body. A null snippet leaves its element out.
        /// </summary>
        private void CreateEnum(XmlTextWriter xmlWriter)
        {
            if (_metaObject == null)
            {
                throw new InvalidOperationException("This object does not belong to a meta object.");
            }

            Guid DeviceGuid = Guid.Empty, ApplicationGuid = Guid.Empty;
            // The locals receive the opposite roles. GetParentGuids fills its first out parameter
            // with the nearest device and its second with the nearest application. So DeviceGuid
            // here holds the application GUID written as application-id, and ApplicationGuid holds
            // the device GUID written as plclogic-id.
            GetParentGuids(out ApplicationGuid, out DeviceGuid);

            if (DeviceGuid != Guid.Empty)
                xmlWriter.WriteAttributeString("application-id", DeviceGuid.ToString());

            if (ApplicationGuid != Guid.Empty)
                xmlWriter.WriteAttributeString("plclogic-id", ApplicationGuid.ToString());

            IProject projOfObj = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
            Debug.Assert(projOfObj != null);
            // For a library project the root also gets the project's Id as library-id.
            if (projOfObj.Library)
                xmlWriter.WriteAttributeString("library-id", projOfObj.Id);
            xmlWriter.WriteStartElement("data-type");
            xmlWriter.WriteAttributeString("id", XmlConvert.ToString(_metaObject.ObjectGuid));
            xmlWriter.WriteAttributeString("name", _metaObject.Name);

            string interfaceSnippetContent = ((ILanguageModelSnippetProvider)Interface).GetDeclarationSnippet();
            string interfaceAttribute = String.Empty;
            string stInterfaceEnumName = GetInterfaceName(interfaceSnippetContent);
            if (stInterfaceEnumName != null && String.Compare(stInterfaceEnumName, _metaObject.Name, true, CultureInfo.InvariantCulture) != 0)
            {
                string interfaceAttributeContent = String.Format("attribute '{0}' := '{1}'", CompileAttributes.ATTRIBUTE_OBJECT_NAME, _metaObject.Name);
                interfaceAttribute = "{" + interfaceAttributeContent + "}";
            }
            interfaceAttribute = "{attribute 'textlistenumeration'}";

            string implementationSnippetContent = ((ILanguageModelSnippetProvider)Interface).GetImplementationSnippet();

            if (interfaceSnippetContent != null)
                xmlWriter.WriteElementString("interface", interfaceAttribute + interfaceSnippetContent);
            if (implementationSnippetContent != null)
                xmlWriter.WriteElementString("body", implementationSnippetContent);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Walks up the parent chain to the root and keeps the first, that is the nearest,
        /// application ancestor and the first device ancestor. Either one stays Guid.Empty if no
        /// such ancestor exists.
        /// </summary>
        private void GetParentGuids(out Guid deviceGuid, out Guid applicationGuid)
        {
            deviceGuid = Guid.Empty;
            applicationGuid = Guid.Empty;

            IMetaObjectStub metaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, MetaObject.ObjectGuid);
            while (metaObjStub.ParentObjectGuid != Guid.Empty)
            {
                metaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, metaObjStub.ParentObjectGuid);
                Debug.Assert(metaObjStub != null);
                if (typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(metaObjStub.ObjectType) && applicationGuid == Guid.Empty)
                    applicationGuid = metaObjStub.ObjectGuid;
                else if (typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(metaObjStub.ObjectType) && deviceGuid == Guid.Empty)
                    deviceGuid = metaObjStub.ObjectGuid;
            }
        }

        /// <summary>
        /// Scans tokens up to the first of the six listed operators and returns the identifier
        /// right after it. It returns null if no such operator appears or the next token is not an
        /// identifier.
        /// </summary>
        private static string GetInterfaceName(string stInterface)
        {
            IToken token;
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stInterface, false, false, false, false);
            Debug.Assert(scanner != null);
            TokenType type;
            bool matchFound = false;
            while ((type = scanner.GetNext(out token)) != TokenType.EOF)
            {
                if (token.Type == TokenType.Operator)
                    switch (scanner.GetOperator(token))
                    {
                        case (Operator.Function):
                        case (Operator.KeywordFunction):
                        case (Operator.Program):
                        case (Operator.KeywordProgram):
                        case (Operator.TypeDef):
                        case (Operator.Config):
                            matchFound = true;
                            break;
                    }
                if (matchFound)
                    break;
            }
            if (matchFound && scanner.GetNext(out token) == TokenType.Identifier)
                return scanner.GetIdentifier(token);
            return null;
        }

        /// <summary>
        /// Subscribes only when the declaration is text based and its document raises edit
        /// notifications. Otherwise edits do not rebuild the text list.
        /// </summary>
        private void AddTextDocumentEditedHandler(IVarDeclObject itf)
        {
            ITextDocumentEditedNotifier notifier = GetTextDocumentEditedNotifier(itf);
            if (notifier != null)
            {
                notifier.TextDocumentEdited += HandleTextDocumentEdited;
            }
        }

        private void AddRefactoringEventHandlers()
        {
            APEnvironment.RefactoringService.RefactoringCommitted += HandleRefactoringCommitted;
        }

        private void RemoveTextDocumentEditedHandler(IVarDeclObject itf)
        {
            ITextDocumentEditedNotifier notifier = GetTextDocumentEditedNotifier(itf);
            if (notifier != null)
            {
                notifier.TextDocumentEdited -= HandleTextDocumentEdited;
            }
        }

        /// <summary>
        /// Returns null for a null or non-text declaration, or for a document that raises no edit
        /// notifications.
        /// </summary>
        private static ITextDocumentEditedNotifier GetTextDocumentEditedNotifier(IVarDeclObject itf)
        {
            if (itf != null)
            {
                ITextVarDeclObject textItf = itf as ITextVarDeclObject;
                if (textItf != null)
                {
                    return textItf.TextDocument as ITextDocumentEditedNotifier;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Pairs a text list with the name it is reported under.
    /// </summary>
    public class TextListObjectImplementation : ITextListObjectImplementation
    {
        public TextListObjectImplementation(ITextListObject textListObject, string stTextListName)
        {
            _stTextListName = stTextListName;
            _textListObject = textListObject;
        }

        public string TextListName
        {
            get
            {
                return _stTextListName;
            }
        }

        public ITextListObject TextListObject
        {
            get
            {
                return _textListObject;
            }
        }

        private string _stTextListName;
        private ITextListObject _textListObject;
    }

    /// <summary>
    /// Wraps a list so that both enumerator forms walk the same entries.
    /// </summary>
    public class TextListObjectImplementationEnumerable : IEnumerable<ITextListObjectImplementation>
    {
        public TextListObjectImplementationEnumerable(List<ITextListObjectImplementation> tloiList)
        {
            _tloiList = tloiList;
        }

        public IEnumerator<ITextListObjectImplementation> GetEnumerator()
        {
            return _tloiList.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _tloiList.GetEnumerator();
        }

        private List<ITextListObjectImplementation> _tloiList;
    }

}

/*
 * Converts selected enumeration DUTs into text-list enumerations and back, and imports and exports
 * text lists to files. Each conversion command puts all of its changes into one compound undo
 * action and, after at least one success, offers to update visualizations. The static helper
 * writes each text list or text-list container to its own XML or text file, and reads those files
 * back, collecting import errors in a list. The dialog lets the user pick import, replacement
 * import, export or difference export, restores the last choice from options, and enables OK only
 * when the needed paths are filled in. A feature-setting provider and undoable actions for adding
 * text-list rows complete the file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Command that turns plain enumeration DUTs into text-list enumerations. It is the counterpart
    /// of ConvertToEnumerationCommand below and differs from it mainly in the update type it passes
    /// to TextListEnumerationHelper.
    /// </summary>
    [TypeGuid("{592AD39B-097B-47F2-83E6-B59E8C590C3D}")]
    public class ConvertToTextListEnumerationCommand : IStandardCommand
    {
        public bool IsVisible(bool bContextMenu)
        {
            // Visibility is decided by the shared helper; AddTextList tells it this is the forward
            // conversion, while the reverse command passes RemoveTextList.
            return TextListEnumerationHelper.IsVisible( bContextMenu, UpdateType.AddTextList);
        }

        public Guid Category
        {
            get { return TextListCommandCategory.Guid; }
        }

        public string Description
        {
            // Description and tooltip both reuse the localized name, so they show the same text.
            get { return Name; }
        }

        public System.Drawing.Icon LargeIcon
        {
            // Both icon sizes come from the same embedded small icon, which is looked up through
            // the resource manager on every read.
            get { return SmallIcon; }
        }

        public string Name
        {
            get { return Strings.ConvertToTextListEnumeration_Name; }
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.TextList.Resources.TextListEnumerationSmall.ico"); }
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        public void AddedToUI()
        {
        }

        public bool Enabled
        {
            // Enabled only while a primary project exists; ExecuteBatch reads the selection from
            // that project without checking it again.
            get { return APEnvironment.Engine.Projects.PrimaryProject != null; }
        }

        public void RemovedFromUI()
        {
        }

        #region IBatchCommand Member
        /// <summary>
        /// Batch command (language independent executing command name; may not contain spaces)
        /// </summary>
        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }
        /// <summary>
        /// Two tokens form the language-independent batch name, and neither contains spaces as the
        /// BatchCommand contract requires.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "enum", "convert_to_text_list_enum" };

        /// <summary>
        /// Create command line parameters for batch execution
        /// </summary>
        public string[] CreateBatchArguments()
        {
            // no arguments
            return new string[0];
        }

        /// <summary>
        /// Executes the batch. Throws BatchMissingArgumentsException or BatchInvalidArgumentsException if
        /// arguments are not valid.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            // Null is rejected with its own exception, separately from a non-empty array.
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            // The command takes no arguments, so any count other than zero is reported together
            // with the expected count of 0.
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }

            // Works on whatever nodes are currently selected in the primary project; the result is
            // the number converted, or -1 after a conversion threw.
            int iConverted = this.ConvertToTextListEnumeration(APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes);

            // Only a positive count leads to the visualization prompt; 0 (nothing converted or
            // every dialog cancelled) and -1 skip it.
            if (iConverted > 0)
            {
                // The question is asked only when the helper reports visualizations in the
                // project.
                if (TextListEnumerationHelper.VisusInProject())
                {
                    // The prompt offers Yes/No with Yes as the default; the final string is an
                    // identifier key handed to the message service with the prompt.
                    if (APEnvironment.MessageService.Prompt(Strings.TextListEnumConversionUpdateVisu_Text,
                        PromptChoice.YesNo, PromptResult.Yes, "TextList_TextListEnumConversion_UpdateVisus")
                        == PromptResult.Yes)
                    {
                        // Visualizations are updated for the AddTextList direction, with null as
                        // the second argument.
                        TextListEnumerationHelper.UpdateVisus(UpdateType.AddTextList, null);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Converts the selected nodes into TextList Enumeration DUTs
        /// </summary>
        /// <param name="selectedNodes">the selected enumeration DUTs</param>
        /// <returns>the number of converted nodes or -1 if an error has occured</returns>
        private int ConvertToTextListEnumeration(ISVNode[] selectedNodes)
        {
            // Counts dialogs confirmed with OK whose conversion completed; it is set to -1 when a
            // conversion throws.
            int iConverted = 0;

            // Undo manager of the primary project; every conversion in this call goes into one
            // compound action, so a single undo reverts the whole batch.
            IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(APEnvironment.Engine.Projects.PrimaryProject.Handle);
            try
            {
                // Begin is inside the try, so the finally block always ends the compound action,
                // even when a node lookup throws outside the per-node catch.
                undoManager.BeginCompoundAction(Strings.ConvertToTextListEnumeration_Name);
                // Each selected node is handled on its own; nodes that are not enumeration DUTs
                // are passed over without a message.
                foreach (ISVNode node in selectedNodes)
                {
                    IMetaObjectStub mo = node.GetMetaObjectStub();
                    // The type is checked on the stub first, so only objects that can be DUTs are
                    // loaded.
                    if (typeof(IDUTObject).IsAssignableFrom(mo.ObjectType))
                    {
                        // The DUT is loaded read-only; the actual replacement is done by the
                        // helper further down.
                        IDUTObject dut = APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, mo.ObjectGuid).Object as IDUTObject;
                        if (dut != null)
                        {
                            // DUTs that are not enumerations are skipped.
                            if (TextListEnumerationHelper.IsEnum(dut))
                            {
                                try
                                {
                                    // Gathers the project's text lists keyed by name as choices
                                    // for the dialog; the second type test excludes global text
                                    // lists. The dictionary is rebuilt for each selected
                                    // enumeration.
                                    Dictionary<string, IMetaObjectStub> dictTextLists = new Dictionary<string, IMetaObjectStub>();
                                    foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(mo.ProjectHandle))
                                    {
                                        IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, guid);
                                        if (mos != null)
                                        {
                                            if (typeof(ITextListObject).IsAssignableFrom(mos.ObjectType) &&
                                                !typeof(IGlobalTextListObject).IsAssignableFrom(mos.ObjectType))
                                            {
                                                // Dictionary.Add throws on a duplicate name; the
                                                // catch below turns that into a result of -1 for
                                                // this node.
                                                dictTextLists.Add(mos.Name, mos);
                                            }
                                        }
                                    }

                                    // The using block disposes the dialog whether or not it is
                                    // confirmed.
                                    using (AddTextListToEnumDialog dlg = new AddTextListToEnumDialog(mo.Name, dictTextLists))
                                    {
                                        // Fixed id under which the dialog's state and position are
                                        // stored and restored.
                                        Guid formId = new Guid("{03FC4F46-F3BD-4911-BF1C-533E457731C1}");

                                        // State is restored before the dialog is shown but stored
                                        // only on OK, so a cancelled dialog saves nothing.
                                        DialogHelper.RestoreStateWithPosition(dlg, formId);
                                        if (dlg.ShowDialog() == DialogResult.OK)
                                        {
                                            DialogHelper.StoreState(dlg, formId);
                                            // The helper replaces the enumeration using the DUT,
                                            // its project handle, GUID, name and index, and the
                                            // text list the user picked.
                                            TextListEnumerationHelper.ConvertToTextListEnumeration(
                                                dut, 
                                                mo.ProjectHandle, 
                                                mo.ObjectGuid, 
                                                mo.Name, 
                                                mo.Index, 
                                                dlg.SelectedTextList);
                                            // Only confirmed dialogs count; Cancel leaves the
                                            // counter unchanged and moves to the next node.
                                            iConverted++;
                                        }
                                    }
                                }
                                catch
                                {
                                    // Any exception from gathering lists, showing the dialog or
                                    // converting sets the result to -1, and the loop continues
                                    // with the next node.
                                    iConverted = -1;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // end the compound action
                undoManager.EndCompoundAction();
            }
            return iConverted;
        }

        /// <summary>
        /// Immutable pair of the metaobject stub from before a conversion and the stub that
        /// replaced it.
        /// </summary>
        private class ConvertedObjects
        {
            private IMetaObjectStub _oldMos;
            private IMetaObjectStub _newMos;

            public ConvertedObjects(IMetaObjectStub oldMos, IMetaObjectStub newMos)
            {
                _oldMos = oldMos;
                _newMos = newMos;
            }

            public IMetaObjectStub OldMos
            {
                get { return _oldMos; }
            }

            public IMetaObjectStub NewMos
            {
                get { return _newMos; }
            }
        }
    }

    /// <summary>
    /// Reverse command: rebuilds text-list enumerations as plain enumeration DUTs at the same place
    /// in the project tree, under the same compound-undo and prompt scheme as the forward command.
    /// </summary>
    [TypeGuid("{85CE4CC9-AA5D-44F5-A06E-76E6CE4516DB}")]
    public class ConvertToEnumerationCommand : IStandardCommand
    {
        public bool IsVisible(bool bContextMenu)
        {
            // RemoveTextList selects the helper's visibility check for the reverse direction.
            return TextListEnumerationHelper.IsVisible(bContextMenu, UpdateType.RemoveTextList);
        }

        public Guid Category
        {
            get { return TextListCommandCategory.Guid; }
        }

        public string Description
        {
            get { return Name; }
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Name
        {
            get { return Strings.ConvertToEnumeration_Name; }
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.TextList.Resources.DUTSmall.ico"); }
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        public void AddedToUI()
        {
        }

        public bool Enabled
        {
            // Same enabling rule as the forward command: a primary project must exist.
            get { return APEnvironment.Engine.Projects.PrimaryProject != null; }
        }

        public void RemovedFromUI()
        {
        }

        #region IBatchCommand Member
        /// <summary>
        /// Batch command (language independent executing command name; may not contain spaces)
        /// </summary>
        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }
        /// <summary>
        /// Batch tokens differ from those of the forward command, so each conversion has its own
        /// batch name.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "text_list_enum", "convert_to_enum" };

        /// <summary>
        /// Create command line parameters for batch execution
        /// </summary>
        public string[] CreateBatchArguments()
        {
            // no arguments
            return new string[0];
        }

        /// <summary>
        /// Executes the batch. Throws BatchTooManyArgumentsException if arguments are given.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }

            // Same result convention as the forward command: a count, or -1 after a failure.
            int iConverted = this.ConvertToEnumeration(APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes);

            if (iConverted > 0)
            {
                if (TextListEnumerationHelper.VisusInProject())
                {
                    if (APEnvironment.MessageService.Prompt(Strings.TextListEnumConversionUpdateVisu_Text,
                        PromptChoice.YesNo, PromptResult.Yes, "TextList_TextListEnumConversion_UpdateVisus")
                        == PromptResult.Yes)
                    {
                        // Visualizations are updated for the RemoveTextList direction.
                        TextListEnumerationHelper.UpdateVisus(UpdateType.RemoveTextList, null);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Converts the selected TextList Enumeration DUTs back into plain enumeration DUTs
        /// </summary>
        /// <param name="selectedNodes">the selected TextList Enumeration DUTs</param>
        /// <returns>the number of converted nodes or -1 if an error has occured</returns>
        private int ConvertToEnumeration(ISVNode[] selectedNodes)
        {
            int iConverted = 0;

            // All removals and additions in this call form one compound undo step.
            IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(APEnvironment.Engine.Projects.PrimaryProject.Handle);
            try
            {
                undoManager.BeginCompoundAction(Strings.ConvertToEnumeration_Name);
                foreach (ISVNode node in selectedNodes)
                {
                    IMetaObjectStub mo = node.GetMetaObjectStub();
                    // Only nodes whose object type implements the text-list enumeration interface
                    // are converted; other selected nodes are skipped.
                    if (typeof(ITextListEnumerationObject).IsAssignableFrom(mo.ObjectType))
                    {
                        ITextListEnumerationObject textListEnum = APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, mo.ObjectGuid).Object as ITextListEnumerationObject;
                        if (textListEnum != null)
                        {
                            try
                            {
                                // A new DUT takes over the declaration text from the text-list
                                // enumeration's Interface property; nothing else is copied from
                                // it.
                                IDUTObject2 dut = APEnvironment.CreateDUTObject();
                                dut.SetInterface(textListEnum.Interface);
                                // Name, index and project handle are captured before the old
                                // object is removed, so the replacement can be created with the
                                // same name and position.
                                string stName = mo.Name;
                                int nIndex = mo.Index;
                                int nProjectHandle = mo.ProjectHandle;
                                // The parent node is found in the project structure before
                                // removal, because the old node is gone once RemoveObject has run.
                                IPSNode parentNode = APEnvironment.ObjectMgr.GetProjectStructure(mo.ProjectHandle).FindNode(mo.ObjectGuid, true).ParentNode;
                                // Removal comes before adding, and the replacement is created
                                // under a new GUID rather than the old one.
                                APEnvironment.ObjectMgr.RemoveObject(mo.ProjectHandle, mo.ObjectGuid);
                                // With a parent node, the DUT is inserted under it at the old
                                // index; otherwise it is added at top level with Guid.Empty as the
                                // parent.
                                if (parentNode != null)
                                {
                                    parentNode.AddNode(Guid.NewGuid(), dut, stName, nIndex);
                                }
                                else
                                {
                                    APEnvironment.ObjectMgr.AddObject(nProjectHandle, Guid.Empty, Guid.NewGuid(), dut, stName, nIndex);
                                }
                                iConverted++;
                            }
                            catch
                            {
                                // A failure marks the result -1, and the loop continues with the
                                // remaining nodes.
                                iConverted = -1;
                            }
                        }
                    }
                }
            }
            finally
            {
                // end the compound action
                undoManager.EndCompoundAction();
            }
            return iConverted;
        }
    }
    
    /// <summary>
    /// Shared file import and export for text lists. Paths come from GetTextListPath, and the XML
    /// or text format is selected by the bXml flag on every method.
    /// </summary>
    internal static class ImportExportCommon
    {
        /// <summary>
        /// Batch export: every text list and text-list container in the primary project is written
        /// to its own file, and no arguments are accepted.
        /// </summary>
        static public void ExecuteExportBatch(string[] arguments, string[] BatchCommand, bool bXml, Encoding encoding)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
            // A null object list means there is nothing to export.
            if (allObjects != null)
            {
                foreach (System.Guid guidObject in allObjects)
                {
                    IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
                    // Objects matching either interface are exported; Export then decides whether
                    // the object holds one list or several.
                    if (typeof(ITextListObject).IsAssignableFrom(mo.ObjectType) || typeof(ITextListObjectContainer).IsAssignableFrom(mo.ObjectType))
                    {
                        Export(APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidObject), nProjectHandle, bXml, encoding);
                    }
                }
            }
         }

        /// <summary>
        /// Imports the given meta object from file system.
        /// </summary>
        public static void Import(IMetaObject metaObject, int nProjectHandle, Guid objectGuid, bool bXml, TextListFileType fileType, ArrayList alProblems)
        {
            // A container holds several text lists, and each is imported from a file named after
            // that list; any other object is imported as a single list named after the meta
            // object.
            ITextListObjectContainer textListObjectContainer = metaObject.Object as ITextListObjectContainer;
            if (textListObjectContainer != null)
            {
                foreach (ITextListObjectImplementation implemenation in textListObjectContainer.TextListObjectImplementations)
                {
                    // import the textlist to container object
                    DoImport(GetTextListPath(metaObject, implemenation.TextListName, nProjectHandle, bXml), implemenation.TextListObject, bXml, fileType, alProblems);
                }
                return;
            }
            else
            {
                // import the single textlist
                DoImport(GetTextListPath(metaObject, metaObject.Name, nProjectHandle, bXml), (metaObject.Object as ITextListObject), bXml, fileType, alProblems);
                return;
            }
        }

        /// <summary>
        /// Exports the given meta object to the file infrastructure
        /// </summary>
        private static void Export(IMetaObject metaObject, int nProjectHandle, bool bXml, Encoding encoding)
        {
            // Any exception during export only goes to debug output, so the batch goes on with the
            // next object.
            try
            {
                string stTextListPath;

                ITextListObjectContainer textListObjectContainer = metaObject.Object as ITextListObjectContainer;
                if (textListObjectContainer != null)
                {
                    foreach (ITextListObjectImplementation impl in textListObjectContainer.TextListObjectImplementations)
                    {
                        stTextListPath = GetTextListPath(metaObject, impl.TextListName, nProjectHandle, bXml);

                        // Text lists that belong to a text-list enumeration are exported through a
                        // generated compatible copy instead of the object itself.
                        if (impl.TextListObject is TextListEnumerationTextListObject)
                        {
                            DoExport(stTextListPath, ((TextListEnumerationTextListObject)impl.TextListObject).GenerateCompatibleCopy(), bXml, encoding);
                        }
                        else
                        {
                            DoExport(stTextListPath, impl.TextListObject, bXml, encoding);
                        }
                    }
                    return;
                }
                else
                {
                    // The path uses the object's own name; if the object is not an
                    // ITextListObject, the cast gives null and DoExport writes no file.
                    stTextListPath = GetTextListPath(metaObject, metaObject.Name, nProjectHandle, bXml);
                    DoExport(stTextListPath, metaObject.Object as ITextListObject, bXml, encoding);
                }               
             }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e.ToString());
            }
        }

        private static void DoExport(string stTextListPath, ITextListObject textlist, bool bXml, Encoding encoding)
        {
            // A null text list creates no file at all.
            if (textlist != null)
            {
                // FileMode.Create replaces any existing file at the path.
                Stream fileStream = new AuthFileStream(stTextListPath, FileMode.Create, FileAccess.Write);
                StreamWriter streamWriter = new StreamWriter(fileStream, encoding);
                if (bXml)
                {
                    // In XML mode the list dumps into an XmlTextWriter layered on the same
                    // StreamWriter, so the chosen encoding still applies.
                    XmlTextWriter xmlWriter = new XmlTextWriter(streamWriter);
                    textlist.Dump(xmlWriter);
                }
                else
                {
                    // In text mode, lists that implement ITextListObject4 are written with ';' as
                    // the separator; others use their default Dump.
                    if (textlist is ITextListObject4)
                        ((ITextListObject4)textlist).Dump(streamWriter, ';');
                    else
                        textlist.Dump(streamWriter);
                }
                // The writer is flushed before the stream, so buffered text reaches the file
                // before both are closed.
                streamWriter.Flush();
                fileStream.Flush();
                streamWriter.Close();
                fileStream.Close();
            }
        }

        private static void DoImport(string stTextListPath, ITextListObject textlist, bool bXml, TextListFileType fileType, ArrayList alProblems)
        {
            // Errors, including a missing file, are recorded as messages in alProblems rather than
            // thrown, so one bad file does not stop the remaining imports.
            try
            {
                if (textlist != null)
                {
                    using (Stream fileStream = new AuthFileStream(
                        stTextListPath,
                        FileMode.Open,
                        FileAccess.Read))
                    {
                        // The StreamReader detects the encoding from a byte order mark and
                        // otherwise reads UTF-8. The whole file is read into one string and passed
                        // to the list with the file type.
                        StreamReader streamReader = new StreamReader(fileStream);
                        string stData = streamReader.ReadToEnd();
                        textlist.Import(stData, fileType);
                        streamReader.Close();
                    }
                }
            }
            catch (Exception e)
            {
                alProblems.Add(e.Message);
            }
        }

        /// <summary>
        /// XML files are named "&lt;list&gt;.xml". Text files are named "&lt;list&gt;.txt", with
        /// the parent object's name as a prefix when there is one: list "Errors" under parent "App"
        /// gives "App.Errors.txt", but "Errors.xml" in XML mode. The name is then resolved through
        /// Utilities.GetGlobalTextListFilePath.
        /// </summary>
        private static string GetTextListPath(IMetaObject mo, string stTextListName, int nProjectHandle, bool bXml)
        {
            string stPath;
            if (bXml)
            {
                stPath = stTextListName + ".xml";
            }
            else
            {
                stPath = stTextListName + ".txt";
                if (mo.ParentObjectGuid != Guid.Empty)
                {
                    // The parent's stub is looked up in the same project to get its name for the
                    // prefix.
                    stPath = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mo.ParentObjectGuid).Name + "." + stPath;
                }
            }
            return Utilities.GetGlobalTextListFilePath(stPath, false);
        }
    }

    /// <summary>
    /// Feature setting with id "text-list"; it defaults to false and has access None, and its hooks
    /// pass values through unchanged.
    /// </summary>
    [TypeGuid("{CA8B1080-5BD2-4cdd-9F5A-0D01F9861154}")]
    public class TextListFeatureSettingProvider : IFeatureSettingProvider
    {

        /// <summary>
        /// Fixed GUID returned as the group provider of this setting.
        /// </summary>
        private static readonly Guid GUID_OBJECTTYPESGROUPPROVIDER = new Guid("{9F8DD862-5ACD-45e3-BC9E-44A56F3A2C2B}");

        public string Id
        {
            get { return "text-list"; }
        }

        public Guid GroupProvider
        {
            get { return GUID_OBJECTTYPESGROUPPROVIDER; }
        }

        public string Name
        {
            get { return Strings.TextListFeatureSettingProvider_Name; }
        }

        public string Description
        {
            get { return Strings.TextListFeatureSettingProvider_Description; }
        }

        public bool DefaultValue
        {
            get { return false; }
        }

        public FeatureSettingAccess Access
        {
            get { return FeatureSettingAccess.None; }
        }

        public bool HookBeforeSet(bool bValue)
        {
            // Returns the requested value unchanged, so setting it is never altered or refused.
            return bValue;
        }

        public void HookAfterSet(bool bValue)
        {
        }

        public bool HookGet(bool bValue)
        {
            // Reads are passed through unchanged as well.
            return bValue;
        }
    }

    /// <summary>
    /// Import textlist dialog
    /// </summary>
    [AssociatedOnlineHelpTopic("core.Textlist.Textlistcommands.chm::/export_import_textlists.htm")]
    [AssociatedOnlineHelpTopic("core.Textlist.Textlistcommands.chm::/_cds_cmd_import_export_text_lists.htm")]
    public class ImportExportDialog : Form
    {
        /// <summary>
        /// Controls created in InitializeComponent. _tbChooseFile holds the import path and
        /// _tbExportFile the export path; ExportOnlyDifferences needs both.
        /// </summary>
        private System.Windows.Forms.Label _label;
        private System.Windows.Forms.TextBox _tbChooseFile;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.GroupBox _gbExportImport;
        private System.Windows.Forms.RadioButton _rbImport;
        private System.Windows.Forms.RadioButton _rbExport;
        private System.Windows.Forms.Button _btChooseFile;
        private System.Windows.Forms.RadioButton _rbExportOnlyDifferences;
        private System.Windows.Forms.Button _btExportFile;
        private System.Windows.Forms.TextBox _tbExportFile;
        private System.Windows.Forms.Label label1;
        private RadioButton _rbImportReplacement;
        /// <summary>
        /// Designer component container, disposed in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Controls must exist before the property setters below run. Those setters restore the
        /// last type and file names from options and raise the change handlers, which set the OK
        /// button state.
        /// </summary>
        public ImportExportDialog()
        {
            InitializeComponent();
            // do not forget to setup data
            this.ImportExportType = (ImportExportTypes)OptionHelper.LastTextListImportExportType;
            this.ImportFileName = OptionHelper.LastTextListImportFileName;
            this.ExportFileName = OptionHelper.LastTextListExportFileName;
        }

        public string ImportFileName
    	{
    		get { return _tbChooseFile.Text; }
    		set { _tbChooseFile.Text = value;}
    	}

        public string ExportFileName
        {
            get { return _tbExportFile.Text; }
            set { _tbExportFile.Text = value; }
        }
        /// <summary>
        /// The getter checks the buttons in a fixed order and returns Import when none is checked.
        /// </summary>
        public ImportExportTypes ImportExportType
        {
            get 
            {
                if (this._rbImport.Checked)
                {
                    return ImportExportTypes.Import;
                }
                else if (this._rbImportReplacement.Checked)
                {
                    return ImportExportTypes.ImportReplacementFile;
                }
                else if (this._rbExport.Checked)
                {
                    return ImportExportTypes.Export;
                }
                else if (this._rbExportOnlyDifferences.Checked)
                {
                    return ImportExportTypes.ExportOnlyDifferences;
                }
                return ImportExportTypes.Import; 
            }
            // Radio buttons in one group box uncheck each other, so checking one is enough; values
            // that match no case end with Import checked.
            set
            {
                if (value == ImportExportTypes.Import)
                {
                    _rbImport.Checked = true;
                }

                if (value == ImportExportTypes.ImportReplacementFile)
                {
                    _rbImportReplacement.Checked = true;
                    return;
                }

                if (value == ImportExportTypes.Export)
                {
                    _rbExport.Checked = true;
                    return;
                }

                if (value == ImportExportTypes.ExportOnlyDifferences)
                {
                    _rbExportOnlyDifferences.Checked = true;
                    return;
                }

                _rbImport.Checked = true;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The component container is released only on explicit disposal, not from the
            // finalizer path.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportExportDialog));
            this._label = new System.Windows.Forms.Label();
            this._tbChooseFile = new System.Windows.Forms.TextBox();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._gbExportImport = new System.Windows.Forms.GroupBox();
            this._rbExportOnlyDifferences = new System.Windows.Forms.RadioButton();
            this._rbImport = new System.Windows.Forms.RadioButton();
            this._rbExport = new System.Windows.Forms.RadioButton();
            this._btChooseFile = new System.Windows.Forms.Button();
            this._btExportFile = new System.Windows.Forms.Button();
            this._tbExportFile = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this._rbImportReplacement = new System.Windows.Forms.RadioButton();
            this._gbExportImport.SuspendLayout();
            this.SuspendLayout();
            // 
            // _label
            // 
            resources.ApplyResources(this._label, "_label");
            this._label.Name = "_label";
            // 
            // _tbChooseFile
            // 
            resources.ApplyResources(this._tbChooseFile, "_tbChooseFile");
            this._tbChooseFile.Name = "_tbChooseFile";
            this._tbChooseFile.TextChanged += new System.EventHandler(this.OnTextBoxTextChanged);
            // 
            // _okButton
            // 
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            // 
            // _gbExportImport
            // 
            this._gbExportImport.Controls.Add(this._rbImportReplacement);
            this._gbExportImport.Controls.Add(this._rbExportOnlyDifferences);
            this._gbExportImport.Controls.Add(this._rbImport);
            this._gbExportImport.Controls.Add(this._rbExport);
            resources.ApplyResources(this._gbExportImport, "_gbExportImport");
            this._gbExportImport.Name = "_gbExportImport";
            this._gbExportImport.TabStop = false;
            // 
            // _rbExportOnlyDifferences
            // 
            resources.ApplyResources(this._rbExportOnlyDifferences, "_rbExportOnlyDifferences");
            this._rbExportOnlyDifferences.Name = "_rbExportOnlyDifferences";
            this._rbExportOnlyDifferences.TabStop = true;
            this._rbExportOnlyDifferences.UseVisualStyleBackColor = true;
            this._rbExportOnlyDifferences.CheckedChanged += new System.EventHandler(this._rbExportOnlyDifferences_CheckedChanged);
            // 
            // _rbImport
            // 
            resources.ApplyResources(this._rbImport, "_rbImport");
            this._rbImport.Name = "_rbImport";
            this._rbImport.TabStop = true;
            this._rbImport.UseVisualStyleBackColor = true;
            this._rbImport.CheckedChanged += new System.EventHandler(this._rbImport_CheckedChanged);
            // 
            // _rbExport
            // 
            resources.ApplyResources(this._rbExport, "_rbExport");
            this._rbExport.Name = "_rbExport";
            this._rbExport.TabStop = true;
            this._rbExport.UseVisualStyleBackColor = true;
            this._rbExport.CheckedChanged += new System.EventHandler(this._rbExport_CheckedChanged);
            // 
            // _btChooseFile
            // 
            resources.ApplyResources(this._btChooseFile, "_btChooseFile");
            this._btChooseFile.Name = "_btChooseFile";
            this._btChooseFile.UseVisualStyleBackColor = true;
            this._btChooseFile.Click += new System.EventHandler(this._btChooseFile_Click);
            // 
            // _btExportFile
            // 
            resources.ApplyResources(this._btExportFile, "_btExportFile");
            this._btExportFile.Name = "_btExportFile";
            this._btExportFile.UseVisualStyleBackColor = true;
            this._btExportFile.Click += new System.EventHandler(this._btExportFile_Click);
            // 
            // _tbExportFile
            // 
            resources.ApplyResources(this._tbExportFile, "_tbExportFile");
            this._tbExportFile.Name = "_tbExportFile";
            this._tbExportFile.TextChanged += new System.EventHandler(this._tbExportFile_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _rbImportReplacement
            // 
            resources.ApplyResources(this._rbImportReplacement, "_rbImportReplacement");
            this._rbImportReplacement.Name = "_rbImportReplacement";
            this._rbImportReplacement.TabStop = true;
            this._rbImportReplacement.UseVisualStyleBackColor = true;
            this._rbImportReplacement.CheckedChanged += new System.EventHandler(this._rbImportReplacement_CheckedChanged);
            // 
            // ImportExportDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._btExportFile);
            this.Controls.Add(this._tbExportFile);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._btChooseFile);
            this.Controls.Add(this._gbExportImport);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._tbChooseFile);
            this.Controls.Add(this._label);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportExportDialog";
            this.ShowInTaskbar = false;
            this._gbExportImport.ResumeLayout(false);
            this._gbExportImport.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    
        private void OnTextBoxTextChanged(object sender, EventArgs e)
        {
            // Any edit of the import path recomputes whether OK may be pressed.
            this.SetOKButtonEnabledState ();
        } // OnTextBoxTextChanged

        /// <summary>
        /// Import and ImportReplacementFile need an import path, Export needs an export path, and
        /// ExportOnlyDifferences needs both. Paths are trimmed first, so "  " counts as empty and
        /// leaves OK disabled.
        /// </summary>
        private void SetOKButtonEnabledState()
        {
            bool bOk = false;
        
            if (this._tbChooseFile.Text.Trim().Length > 0 && this._rbImport.Checked)
            {
                bOk = true;
            }

            if (this._tbChooseFile.Text.Trim().Length > 0 && this._rbImportReplacement.Checked)
            {
                bOk = true;
            }

            if (this._tbExportFile.Text.Trim().Length > 0 && _rbExport.Checked )
            {
                bOk = true;
            }

            if (this._tbChooseFile.Text.Trim().Length > 0 && this._tbExportFile.Text.Trim().Length > 0 && _rbExportOnlyDifferences.Checked)
            {
                bOk = true;
            }

            this._okButton.Enabled = bOk;
        }


        private void _btChooseFile_Click(object sender, System.EventArgs e)
        {
            // OpenFileDialog requires an existing file by default, which suits choosing an import
            // source.
            OpenFileDialog dlgFile = new OpenFileDialog();

            dlgFile.Filter = Strings.TextListFiles_Filter_Csv;
            dlgFile.Title = Strings.ChooseTextListFile_Name;
            if (dlgFile.ShowDialog(this) == DialogResult.OK)
            {
                // Setting the text raises TextChanged, which updates the OK button.
                this._tbChooseFile.Text = dlgFile.FileName;
            }
        }

        private void _tbExportFile_TextChanged(object sender, EventArgs e)
        {
            // Edits of the export path also recompute the OK button state.
            SetOKButtonEnabledState();
        }

        private void _btExportFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlgFile = new OpenFileDialog();

            // CheckFileExists is turned off so the export target can be a new file name.
            dlgFile.CheckFileExists = false;
            dlgFile.Filter = Strings.TextListFiles_Filter_Csv;
            dlgFile.Title = Strings.ChooseTextListFile_Name;
            if (dlgFile.ShowDialog(this) == DialogResult.OK)
            {
                this._tbExportFile.Text = dlgFile.FileName;
            }
        }

        /// <summary>
        /// Each radio handler runs on both check and uncheck, and each simply recomputes the OK
        /// state.
        /// </summary>
        private void _rbImport_CheckedChanged(object sender, EventArgs e)
        {
            SetOKButtonEnabledState();
        }

        private void _rbExport_CheckedChanged(object sender, EventArgs e)
        {
            SetOKButtonEnabledState();
        }

        private void _rbExportOnlyDifferences_CheckedChanged(object sender, EventArgs e)
        {
            SetOKButtonEnabledState();
        }

        private void _rbImportReplacement_CheckedChanged(object sender, EventArgs e)
        {
            SetOKButtonEnabledState();
        }
    }

    /// <summary>
    /// Base class for undoable actions on textlists
    /// </summary>
    abstract class AbstractTextListAction : IUndoableAction
    {
        /// <summary>
        /// Editor whose text list the action changes; the constructor makes sure it is never null.
        /// </summary>
        private TextListEditor _editor;

        protected AbstractTextListAction(TextListEditor editor)
        {
            if (editor == null)
            {
                throw new ArgumentNullException("editor");
            }
            _editor = editor;
        }

        public TextListEditor Editor
        {
            get
            {
                return _editor;
            }
        }

        /// <summary>
        /// This method asks modification of the edited object and then gets the writable object.
        /// </summary>
        public ITextListObject GetModifiableTextList()
        {
            // Asks the editor for write access first, so CurrentTextList refers to the modifiable
            // object; a null list is reported as InvalidOperationException.
            this.Editor.GetObjectToModify();
            ITextListObject textList = this.Editor.CurrentTextList;
            if (textList == null)
            {
                throw new InvalidOperationException("Cannot modify this object.");
            }

            return textList;
        }

        public abstract string Description { get; }

        public abstract object Undo();

        public abstract object Redo();

        /// <summary>
        /// No merging allowed for this type of undoable actions
        /// </summary>
        public bool Merge(IUndoableAction action)
        {
            // Returning false keeps each action as its own undo step.
            return false;
        }
    }

    /// <summary>
    /// Add textlist row.
    /// </summary>
    class AddTextListRowAction : AbstractTextListAction
    {
        /// <summary>
        /// Row being added, its position in both the text list and the editor model, and an extra
        /// index passed by the caller.
        /// </summary>
        private ITextListRow _row;
        private int _iPos;
        private int _iIndex;

        public AddTextListRowAction(TextListEditor editor, ITextListRow row, int iPos, int iIndex) : base(editor)
        {   
            if (row == null)
            {
                ITextListObject2 textlist = (ITextListObject2)GetModifiableTextList();
                _row = textlist.GetTextListRowAt(iPos);
            }
            else
            {
                _row = row;
            }
            _row = row;
            // _iPos is used as the row position in the text list and in the editor model by both
            // Undo and Redo.
            _iPos = iPos;
            _iIndex = iIndex;
        }

        public override object Undo()
        {
            // Undo first keeps the row currently at _iPos so Redo can insert it again. It then
            // removes the row from the text list and the editor model at the same index, so the
            // two stay aligned.
            ITextListObject textlist = this.GetModifiableTextList();
            _row = textlist.GetTextListRowAt(_iPos);
            textlist.RemoveRow(_iPos);
            Editor.Model.Remove(_iPos);
            return null;
        }

        public override object Redo()
        {
            // ITextListObject2 is needed because InsertRow is called on it.
            ITextListObject2 textlist = (ITextListObject2)this.GetModifiableTextList();
            // The row kept by Undo is inserted again at its position and mirrored into the editor
            // model at the same index.
            textlist.InsertRow(_row, _iPos);
            Editor.Model.Insert(_iPos, _row.ID, _row.Default, _row.LanguageTexts);
            return null;
        }

        public override string Description
        {
            get 
            {
                // An empty string is returned as this action's description.
                return string.Empty;
            }
        }
    }
}

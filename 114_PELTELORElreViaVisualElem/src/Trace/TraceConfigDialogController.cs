/*
 * Keeps a trace configuration dialog's edits apart from the packet it was opened with: the
 * constructor copies that packet into a working copy, and every later edit changes only that copy,
 * which SaveChanges and GetModifiedPackage hand back. Initialize has to run before the other view
 * callbacks, because it wires up the record and variable settings sub-controllers, builds the tree
 * table model of one record node with its variable children, and selects the root. After that,
 * view events update _currSelection and _iSelectedNodesCount. Those two fields decide which
 * buttons and menu entries are enabled, where variables are added, deleted or pasted, and which
 * help topic is returned. Cut, copy and paste pass a serialized VariableNode through the system
 * clipboard.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem.Trace.TableModel;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using System.IO;
using System.Drawing;
using PELTELOR.ElreVia.VisualStyles;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.DeviceObject;
using System.Collections;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.VisualElem.Trace
{
	#region TraceConfigDialogController

	/// <summary>
	/// Summary description for TraceConfigDialogController.
	/// </summary>
	internal sealed class TraceConfigDialogController : ITraceConfigDialogViewListener2
	{
		#region members

        /// <summary>
        /// Receives everything shown to the user: table models, enabled states, error messages,
        /// export file names and whether the dialog is usable at all.
        /// </summary>
        private ITraceConfigDialogModelListener2 _traceConfigDialogModelListener = null;
        private Int32 _iProjectHandle;
        private System.Guid _gdApplication;
        private System.Guid _gdVisualization;
        /// <summary>Original data store (TraceMgrPacket)</summary>
		private ITraceMgrPacket _traceMgrPacketOriginal;

		/// <summary>TraceMgr workspace (TraceMgrPacket)</summary>
		private ITraceMgrPacket _traceMgrPacketWorkingCopy;
		/// <summary>
		/// Replaced as a whole by each CreateTableModel call; its root RecordNode is the only
		/// record, and variables hang directly under it.
		/// </summary>
		private RecordSetTreeTableModel _recordSetTreeTableModel;
		/// <summary>
		/// Last node reported to TraceNodeSelected; null until the first selection, which
		/// CreateTableModel makes on the root.
		/// </summary>
		private ITraceNode _currSelection = null;

		private Record.RecordSettingsControlController _recordSettingsControlController;
		private Variable.VariableSettingsControlController _variableSettingsControlController;

        private const string MsgKeyTraceExport_Error = "TraceExport_Error";


        /// <summary>
        /// Read only by GetOnlineHelpUrl, to choose between two trend recording help topics.
        /// </summary>
        private bool _bModal;


		/// <summary>
		/// Palette that GetUniqueColor walks in order, so new variables get Blue, then Green, then
		/// Brown, and so on, skipping colors already in use.
		/// </summary>
		private static Color[] s_colorTable = new Color[] { Color.Blue, Color.Green, Color.Brown, Color.Gray,
															Color.SkyBlue, Color.Tomato, Color.Yellow, Color.LawnGreen,
															Color.Cyan, Color.Gold, Color.Violet, Color.Olive,
															Color.CadetBlue, Color.Fuchsia, Color.Orange, Color.Lime,
															Color.DarkKhaki, Color.DeepSkyBlue, Color.MediumSpringGreen, Color.HotPink,
															Color.LightCoral };

		/// <summary>
		/// Loaded once in the constructor and handed to every VariableNode created, loaded or
		/// pasted, so all nodes render with the same visualization style.
		/// </summary>
		private ICollection<IVisualizationStyleEntry> _styleColors;
		private IVisualizationStyle _visualizationStyle;
        
		/// <summary>
		/// Menu entries and buttons are enabled only when exactly one node is selected.
		/// </summary>
		private int _iSelectedNodesCount;

        /// <summary>
        /// When set, each add or delete first calls GetObjectToModify on this editor.
        /// </summary>
        private IEditor _owningEditor;

        private ETraceMgrPacketConsumer _eConsumer;


		#endregion
		
		#region TraceConfigDialogController - constructor

		/// <summary>
		/// Copies the original packet into a fresh instance, so the dialog works on that copy and
		/// leaves traceMgrPacketOriginal unchanged.
		/// </summary>
		internal TraceConfigDialogController(ITraceConfigDialogModelListener2 traceConfigDialogModelListener, 
            Int32 iProjectHandle, System.Guid gdApplication, System.Guid gdVisualization,
            ITraceMgrPacket traceMgrPacketOriginal,
            ETraceMgrPacketConsumer eConsumer)
		{
            _traceConfigDialogModelListener = traceConfigDialogModelListener;
			_iProjectHandle = iProjectHandle;
			_gdApplication = gdApplication;
            _gdVisualization = gdVisualization;
			_traceMgrPacketOriginal = traceMgrPacketOriginal;
            _eConsumer = eConsumer;

			_traceMgrPacketWorkingCopy = TraceMgrPacket.CreateInstance();

			CopyTo(_traceMgrPacketOriginal, _traceMgrPacketWorkingCopy);

            string stError = null;
            _styleColors = Utils.GetStyleColors(iProjectHandle, gdVisualization, out stError);
            _visualizationStyle = Utils.GetVisualizationStyle(iProjectHandle, gdVisualization, out stError);
		}
		#endregion

		#region ITraceConfigDialog Members

        /// <summary>
        /// Both listeners must be the concrete controller types, because the methods below call
        /// members that exist only on those classes. The dialog ends up usable only if the owning
        /// device is found and its target settings enable the TraceManager setting. In every other
        /// case the dialog shows an error and is disabled.
        /// </summary>
        public void Initialize(Record.IRecordSettingsControlViewListener recordSettingsControlViewListener,
            Variable.IVariableSettingsControlViewListener variableSettingsControlViewListener, bool bModal)
		{
			_recordSettingsControlController = recordSettingsControlViewListener as Record.RecordSettingsControlController;
			System.Diagnostics.Debug.Assert(_recordSettingsControlController != null, "TraceConfigDialogController: Initialize needs RecordSettingsControlController instance");
			_variableSettingsControlController = variableSettingsControlViewListener as Variable.VariableSettingsControlController;
			System.Diagnostics.Debug.Assert(_variableSettingsControlController != null, "TraceConfigDialogController: Initialize needs VariableSettingsControlController instance");
			
            _bModal = bModal;


            _recordSettingsControlController.Initialize(_traceMgrPacketWorkingCopy);
			_variableSettingsControlController.Initialize
					(_traceMgrPacketWorkingCopy.Appearance);
			// Copying a configuration into the working copy replaces its variables, so the tree is
			// rebuilt from the packet by OnTraceConfigCopied.
			_recordSettingsControlController.ConfigurationCopied += 
                new EventHandler(OnTraceConfigCopied);
            
            // Runs before the device check, so the tree is filled even when the dialog is then
            // disabled.
            CreateTableModel();

            IMetaObjectStub stubDevice = null;
            try
            {
                stubDevice = APEnvironment.ObjectMgrUtilities.
                    FindOwningObject(_iProjectHandle, _gdApplication, typeof(IDeviceObject));
            }
            catch (InvalidObjectGuidException)
            {
                // Returns before SetDialogUsable(true) can run; the table model from
                // CreateTableModel stays in place but cannot be used.
                _traceConfigDialogModelListener.ShowErrorMessage(Strings.InvalidApplicationConfigured_Error);
                _traceConfigDialogModelListener.SetDialogUsable(false);
                return;
            }
            
            
            bool bSetTraceRecordingButtonToolTipText = false;
            
            if (null != stubDevice)
            {
                IMetaObject metaObjectDevice = APEnvironment.ObjectMgr.GetObjectToRead(_iProjectHandle, stubDevice.ObjectGuid);
                IDeviceObject deviceObject = metaObjectDevice.Object as IDeviceObject;
                IDeviceObject5 deviceObject5 = deviceObject as IDeviceObject5;
                ITargetSettingsList targetSettingsList = APEnvironment.TargetSettingsMgr.Settings;
                // Devices that implement IDeviceObject5 are looked up by their identification
                // without simulation; all others by DeviceIdentification.
                ITargetSettings targetSettings = targetSettingsList.GetTargetSettingsById(deviceObject5 != null ? deviceObject5.DeviceIdentificationNoSimulation : deviceObject.DeviceIdentification);
               
                // Despite its name, this flag holds the TraceManager target setting, and it alone
                // decides below whether the dialog is usable.
                bSetTraceRecordingButtonToolTipText = LocalTargetSettings.TraceManager.GetBoolValue(targetSettings);
            }

            if (false == bSetTraceRecordingButtonToolTipText)
            {
                _traceConfigDialogModelListener.ShowErrorMessage(Strings.DeviceNoTraceComponent);
            }

            _traceConfigDialogModelListener.SetDialogUsable(bSetTraceRecordingButtonToolTipText);
        }

		/// <summary>
		/// Returns the working copy instance itself, so later edits still show in the returned
		/// object.
		/// </summary>
		public ITraceMgrPacket SaveChanges()
		{
			return _traceMgrPacketWorkingCopy;
		}

		public void TraceNodeSelected(ITraceNode selectedNode, int iSelectedNodesCount)
		{
			TraceNodeSelected(selectedNode, iSelectedNodesCount, EditAction.None);
		}

		/// <summary>
		/// A null argument creates a new variable; otherwise a duplicate of the pasted node is
		/// inserted. When a record is selected, the index passed on is -1. When a variable is
		/// selected, its own position in the parent record is passed, and the new node becomes the
		/// child of that record. Nothing happens without a selection.
		/// </summary>
		public void AddVariable(VariableNode copiedVariableNode)
		{
			RetrieveModifiableObjectOfOwningEditor();
			if (_currSelection != null)
			{
				int iIndex = -1;
				RecordNode recordNode = null;
				if (_currSelection.IsRecord())
				{
					recordNode = _currSelection as RecordNode;
				}
				else
				{
					iIndex = _currSelection.Parent.GetIndex(_currSelection);
					recordNode = _currSelection.Parent as RecordNode;
				}

				VariableNode variableNode = null;

				ITraceMgrVariable mgrVariable = null;
				if (null == copiedVariableNode)
				{
					// just adding a new variable
					mgrVariable = new TraceMgrVariable();
					
					// give it a unique color and style color
					int colorIndex = GetUniqueColor(recordNode).ToArgb();
					INamedStyleColor nsc = _variableSettingsControlController.
							DeriveNamedStyleColor(null, colorIndex);
					mgrVariable.GraphColor = GetUniqueColor(recordNode).ToArgb();
					((TraceMgrVariable)mgrVariable).GraphStyleColor = nsc;

					variableNode = new VariableNode(mgrVariable, recordNode, _recordSetTreeTableModel,
						_styleColors, _visualizationStyle);
				}
				else
				{
					// we are inserting a copied variable
					variableNode = copiedVariableNode.Duplicate(true) as VariableNode;
					variableNode.Parent = recordNode;
					mgrVariable = variableNode.Variable;
				}
				_traceMgrPacketWorkingCopy.AddVariable(mgrVariable);
				_variableSettingsControlController.Initialize(variableNode);

				_recordSetTreeTableModel.AddVariableNode(recordNode, variableNode, iIndex);
				_traceConfigDialogModelListener.SetTableModel(_recordSetTreeTableModel, variableNode);
				// Selects the new node with EditAction.AddVariable, which updates the buttons and
				// loads the node into the variable settings control.
				TraceNodeSelected(variableNode, 1, EditAction.AddVariable);
			}
		}

		/// <summary>
		/// Only variables can be deleted. The node selected afterwards is the next sibling, or else
		/// the previous one, or else the record. For example, with three children, deleting index 2
		/// fails the test 2 &lt; 2 and selects index 1; deleting the only child, index 0, selects
		/// the record.
		/// </summary>
		public void DeleteVariable()
		{
			RetrieveModifiableObjectOfOwningEditor();
			if (_currSelection != null && !_currSelection.IsRecord())
			{
                // a model node has been selected, figure out the node to be selected after deleting
                // searching in its parent
                ITraceNode selectedNode = null;
                RecordNode recordNode = _currSelection.Parent as RecordNode;
                if (recordNode != null)
                {
                    int iIndex = recordNode.GetIndex(_currSelection);
                    int iLast = recordNode.ChildCount;
                    if (iIndex < iLast - 1)
                        selectedNode = (ITraceNode)recordNode.GetChild(iIndex + 1);
                    else if (0 < iIndex)
                        selectedNode = (ITraceNode)recordNode.GetChild(iIndex - 1);
                    else
                        selectedNode = recordNode;
                } // else we do nothing, because variable parent is supposed to be a record
                // eventually, remove variable and select the node calculated previously
				VariableNode variableNode = _currSelection as VariableNode;
				// The variable is removed from both the working packet and the tree, so the two
				// stay in step.
				_traceMgrPacketWorkingCopy.RemoveVariable(variableNode.Variable);
				_recordSetTreeTableModel.RemoveNode(_currSelection);
				_traceConfigDialogModelListener.SetTableModel(_recordSetTreeTableModel, selectedNode);
			}
		}

		/// <summary>
		/// Offers the last export path again only if it passes IsSyntacticallyValidPath; otherwise
		/// the listener gets null. A null or empty file name from the listener ends the export
		/// without a message. Any exception is caught, and its message is appended to the error
		/// text, as in "&lt;TraceExport_Error text&gt;: &lt;message&gt;".
		/// </summary>
		public void ExportTraceConfiguration()
		{
			string stFilePath = TraceConfigExporter.LastTraceExportFilePath;
			if (!IsSyntacticallyValidPath(stFilePath))
			{
				stFilePath = null;
			}
			
			string stFileName = _traceConfigDialogModelListener.GetFilenameToExport(stFilePath);
			if (!string.IsNullOrEmpty(stFileName))
			{
				bool bResult = true;
				string stMessage = null;
				IMetaObjectStub mgObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjectHandle, _gdApplication);
				try
				{
					TraceConfigExporter exporter = new TraceConfigExporter();
					bResult = exporter.Export(_traceMgrPacketWorkingCopy, stFileName, mgObject);
					// Stored after Export returns, whether it returned true or false, but skipped
					// when Export throws.
					TraceConfigExporter.LastTraceExportFilePath = stFileName;
				}
				catch (Exception exc)
				{
					bResult = false;
					stMessage = exc.Message;
				}
				if (!bResult)
				{
					string stError = Strings.TraceExport_Error;
					if (!string.IsNullOrEmpty(stMessage))
					{
						stError += ": " + stMessage;
					}
					APEnvironment.MessageService.Error(stError, MsgKeyTraceExport_Error);
				}
			}
		}

		/// <summary>
		/// Applies the same rules as the keyboard shortcuts, because both use
		/// CheckEnablePopupMenuEntries.
		/// </summary>
		public void EnablePopupMenuEntries()
		{
			bool bAddVariableEnabled = false;
			bool bCutEnabled = false;
			bool bCopyEnabled = false;
			bool bPasteEnabled = false;
			bool bDeleteVariableEnabled = false;
			CheckEnablePopupMenuEntries(out bAddVariableEnabled, out bCutEnabled, out bCopyEnabled,
				out bPasteEnabled, out bDeleteVariableEnabled);
			_traceConfigDialogModelListener.SetEnabled(EditorPosition.AddVariable, bAddVariableEnabled);
			_traceConfigDialogModelListener.SetEnabled(EditorPosition.CutVariable, bCutEnabled);
			_traceConfigDialogModelListener.SetEnabled(EditorPosition.CopyVariable, bCopyEnabled);
			_traceConfigDialogModelListener.SetEnabled(EditorPosition.PasteVariable, bPasteEnabled);
			_traceConfigDialogModelListener.SetEnabled(EditorPosition.DeleteVariable, bDeleteVariableEnabled);
		}

		public void CutVariable()
		{
			if ((null == _currSelection) || _currSelection.IsRecord() )
			{
				return;
			}
			VariableNode varNode = _currSelection as VariableNode;
			// The clipboard receives a duplicate, and the node is then removed through
			// DeleteVariable, which also picks the next selection.
			CopyToClipboard(new TraceClipboardData(varNode.Duplicate(false)));
			DeleteVariable();
		}

		public void CopyVariable()
		{
			if ((null == _currSelection) || _currSelection.IsRecord() )
			{
				return;
			}
			VariableNode varNode = _currSelection as VariableNode;
			CopyToClipboard(new TraceClipboardData(varNode.Duplicate(false)));
		}

		/// <summary>
		/// GetFromClipboard returns only VariableNodes, and AddVariable inserts a duplicate, so one
		/// clipboard entry can be pasted many times.
		/// </summary>
		public void PasteVariable()
		{
			VariableNode varNode = GetFromClipboard();
			if (varNode != null && !varNode.IsRecord())
			{
				AddVariable(varNode);
			}
		}

		/// <summary>
		/// Enable states are worked out again on every key press, so shortcuts are refused exactly
		/// when the menu entries are disabled. Delete works without Control; X, C and V need it.
		/// </summary>
		public void TreeTableViewKeyDown(Keys keyCode, bool bControlPressed)
		{
			bool bAddVariableEnabled = false;
			bool bCutEnabled = false;
			bool bCopyEnabled = false;
			bool bPasteEnabled = false;
			bool bDeleteVariableEnabled = false;
			CheckEnablePopupMenuEntries(out bAddVariableEnabled, out bCutEnabled, out bCopyEnabled,
				out bPasteEnabled, out bDeleteVariableEnabled);
			switch (keyCode)
			{
				case Keys.X:
					if (bControlPressed && bCutEnabled)
					{
						CutVariable();
					}
					break;
				case Keys.C:
					if (bControlPressed && bCopyEnabled)
					{
						CopyVariable();
					}
					break;
				case Keys.V:
					if (bControlPressed && bPasteEnabled)
					{
						PasteVariable();
					}
					break;
				case Keys.Delete:
					if (bDeleteVariableEnabled)
					{
						DeleteVariable();
					}
					break;
			}
		}

        /// <summary>
        /// In trend recording mode the topic depends only on _bModal. In trace mode it depends on
        /// the selected node's type, and the result is null when nothing is selected.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            string stHelpTopicID = null;
            if (ETraceMgrPacketConsumer.TrendRecordingManager == _eConsumer)
            {
                if (_bModal)
                    stHelpTopicID = "core_Visualization.chm::/_visu_dlg_trend_configuration.htm";
                else
                    stHelpTopicID = "elrevia.chm::/_cds_obj_trend_recording.htm";
            }
            else
            { // Trace configuration
                if (_currSelection is VariableNode)
                    stHelpTopicID = "core_Visualization.chm::/visu_trace_configuration_variable_settings.htm";
                else if (_currSelection is RecordNode)
                    stHelpTopicID = "core_Visualization.chm::/_visu_cmd_configure_trace.htm";
            }
            return stHelpTopicID;
        }

		/// <summary>
		/// Needs Initialize to have run first, because both sub-controllers are used here without a
		/// null check.
		/// </summary>
		public void SetOwningEditor(IEditor editor)
		{
			_owningEditor = editor;
			_recordSettingsControlController.SetOwningEditor(editor);
			_variableSettingsControlController.SetOwningEditor(editor);
			if (_recordSetTreeTableModel != null)
			{
				RecordNode rootNode = _recordSetTreeTableModel.RecordNode;
				if (rootNode != null)
				{
					rootNode.SetOwningEditor(editor);
				}
			}
		}

		public ITraceMgrPacket GetModifiedPackage()
		{
			return _traceMgrPacketWorkingCopy;
		}

		public void BeforeClose()
		{
			if (_variableSettingsControlController != null)
			{
				_variableSettingsControlController.BeforeClose();
			}
			if (_recordSettingsControlController != null)
			{
				_recordSettingsControlController.BeforeClose();
			}
		}
		#endregion

		#region ItraceNodeSelectedListener Members

		/// <summary>
		/// Records the selection before notifying the listener, so the callbacks below see the new
		/// state. Buttons are enabled only for a single non-null node. A record enables Add and
		/// Export; a variable enables Add and Delete and is loaded into the variable settings
		/// control.
		/// </summary>
		public void TraceNodeSelected(ITraceNode selectedNode, int iSelectedNodesCount, EditAction eEditAction)
		{
			_currSelection = selectedNode;
			_iSelectedNodesCount = iSelectedNodesCount;
            _traceConfigDialogModelListener.TraceNodeSelected(selectedNode, eEditAction);

            bool bButtonExportEnabled = false;
			bool bButtonAddVariableEnabled = false;
			bool bButtonDeleteEnabled = false;
			if (1 == iSelectedNodesCount && selectedNode != null)
			{
				if (selectedNode.IsRecord())
				{
					bButtonAddVariableEnabled = true;
					bButtonExportEnabled = true;
				}
				else
				{
					bButtonAddVariableEnabled = true;
					bButtonDeleteEnabled = true;
					VariableNode variableNode = selectedNode as VariableNode;
					_variableSettingsControlController.Initialize(variableNode);
				}
			}
			_traceConfigDialogModelListener.SetEnabled(EditorPosition.AddVariable, bButtonAddVariableEnabled);
			_traceConfigDialogModelListener.SetEnabled(EditorPosition.DeleteVariable, bButtonDeleteEnabled);
			_traceConfigDialogModelListener.SetEnabled(EditorPosition.ExportTraceConfiguration, bButtonExportEnabled);
		}

		#endregion

		#region private methods

		/// <summary>
		/// Null, blank, or containing any character from Path.GetInvalidPathChars gives false; for
		/// example, "   " is blank after Trim. Any other path for which the Path helpers throw also
		/// gives false.
		/// </summary>
		private bool IsSyntacticallyValidPath(string stFilePath)
		{
			bool bResult = false;
			if ((null == stFilePath)
				|| ("" == stFilePath.Trim())
				|| (-1 != stFilePath.IndexOfAny(Path.GetInvalidPathChars())))
			{
				bResult = false;
			}
			else
			{
				try
				{
					Path.GetExtension(stFilePath);
					Path.GetFileName(stFilePath);
					Path.GetDirectoryName(stFilePath);
					bResult = true;
				}
				catch
				{
					// an exception indicates that the filepath is syntactially invalid
					// thus return value still is false and we return without doing anything
					bResult = false;
				}
			}
			return bResult;
		}

		/// <summary>
		/// Called for its effect on the editor only; the returned object is not kept.
		/// </summary>
		private void RetrieveModifiableObjectOfOwningEditor()
		{
			if (null != _owningEditor)
			{
				_owningEditor.GetObjectToModify();
			}
		}

		/// <summary>
		/// Everything stays false unless exactly one node is selected. Add is then always enabled;
		/// cut, copy and delete only for a variable. Paste depends on whether the clipboard
		/// currently holds a trace variable, so the clipboard is read again on every call.
		/// </summary>
		private void CheckEnablePopupMenuEntries(
			out bool bAddVariableEnabled,
			out bool bCutEnabled,
			out bool bCopyEnabled,
			out bool bPasteEnabled,
			out bool bDeleteVariableEnabled)
		{
			bAddVariableEnabled = false;
			bCutEnabled = false;
			bCopyEnabled = false;
			bPasteEnabled = false;
			bDeleteVariableEnabled = false;

			ITraceNode currSelection = _currSelection;
			if (null == currSelection)
			{
				bAddVariableEnabled = false;
				bCutEnabled = false;
				bCopyEnabled = false;
				bPasteEnabled = false;
				bDeleteVariableEnabled = false;
			}
			else
			{
				if (1 == _iSelectedNodesCount)
				{
					bAddVariableEnabled = true;
					if (currSelection.IsRecord())
					{
						bCutEnabled = false;
						bCopyEnabled = false;
						bDeleteVariableEnabled = false; // not available for record
					}
					else
					{
						bCutEnabled = true;
						bCopyEnabled = true;
						bDeleteVariableEnabled = true;
					}

					VariableNode varNode = GetFromClipboard();
					bPasteEnabled = (null == varNode) ? false : !varNode.IsRecord();
				}
			}
		}

		/// <summary>
		/// Builds one VariableNode under the root for each variable in the working packet, in array
		/// order, then hands the new model to the listener and selects the root.
		/// </summary>
		private void CreateTableModel()
		{
            _recordSetTreeTableModel = new RecordSetTreeTableModel(_traceMgrPacketWorkingCopy, _eConsumer);
			RecordNode rootNode = _recordSetTreeTableModel.RecordNode;
			ITraceMgrVariable [] mgrVariables = _traceMgrPacketWorkingCopy.Variables;
			foreach (ITraceMgrVariable mgrVariable in mgrVariables)
			{
				VariableNode variableNode = new VariableNode(mgrVariable, rootNode, _recordSetTreeTableModel,
					_styleColors, _visualizationStyle);
				rootNode.AddChild(variableNode);
			}
			_traceConfigDialogModelListener.SetTableModel(_recordSetTreeTableModel, rootNode);
			TraceNodeSelected(rootNode, 1);
		}

		private void OnTraceConfigCopied(object sender, EventArgs args)
		{
			CreateTableModel();
		}

		private void CopyToClipboard(TraceClipboardData clipboardData)
		{
			// Serializes the data with a binary archive writer using Unicode text. SetDataObject
			// with true keeps the data on the clipboard after the application exits.
			IArchiveWriter writer = APEnvironment.CreateBinaryArchiveWriter();
			MemoryStream stream = new MemoryStream();
			writer.Initialize(stream, System.Text.Encoding.Unicode);
			writer.Save(clipboardData);			// the writer invokes IArchivable.Save for the graph node
			stream.Close();
			byte[] buffer = stream.GetBuffer();
			// GetFromClipboard reads the "TraceVariable" format, so pasting finds only data stored
			// under that name.
			DataObject dataObj = new DataObject(clipboardData.Format, buffer);
			System.Windows.Forms.Clipboard.SetDataObject(dataObj, true);
		}

		/// <summary>
		/// Returns null unless the clipboard holds an archived TraceClipboardData whose node is a
		/// VariableNode. The loaded node is attached to the current model and style settings. Its
		/// Parent becomes the selected record, or the parent of the selected variable.
		/// </summary>
		private VariableNode GetFromClipboard()
		{
			VariableNode varNode = null;
			ITraceNode traceNode = null;
			TraceClipboardData clipboardData = null;
			IDataObject dataObj = Clipboard.GetDataObject();
			Byte[] buffer = null;
			if (null != dataObj)
			{
				buffer = dataObj.GetData("TraceVariable") as Byte[];
			}
			if (buffer != null)
			{
				MemoryStream ms = new MemoryStream(buffer);
				IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
				reader.Initialize(ms);

				clipboardData = reader.Load() as TraceClipboardData;
			}
			if (null != clipboardData)
			{
				traceNode = clipboardData.TraceNode;
				if (null != traceNode)
				{
					varNode = traceNode as VariableNode;
					if (null != varNode)
					{
						varNode.OwningModel = _recordSetTreeTableModel;
						varNode.StyleColors = _styleColors;
						varNode.VisualizationStyle = _visualizationStyle;
						if (_currSelection != null)
						{
							if (_currSelection.IsRecord())
							{
								varNode.Parent = _currSelection;
							}
							else
							{
								varNode.Parent = _currSelection.Parent;
							}
						}
   					}
				}
			}
			return varNode;
		}

		#endregion

		#region static members

		/// <summary>
		/// Scalar settings are assigned directly, and appearance is copied through its own
		/// controller. Each variable is copied into a new TraceMgrVariable, so the target never
		/// holds the source's variable objects. AdditionalRuntimeBufferForNMilliseconds is copied
		/// only when both packets implement ITraceMgrPacket2.
		/// </summary>
		internal static void CopyTo(ITraceMgrPacket source, ITraceMgrPacket target)
		{
			Appearance.AppearanceSettingsDialogController.CopyTo(source.Appearance, target.Appearance);
			target.BufferEntries = source.BufferEntries;
			target.BufferPerVariable = source.BufferPerVariable;
			target.Comment = source.Comment;
			target.Condition = source.Condition;
			target.EveryNCycles = source.EveryNCycles;
			target.PacketFlags = source.PacketFlags;
			target.PacketName = source.PacketName;
			target.PostTriggerSamples = source.PostTriggerSamples;
			target.TaskName = source.TaskName;
			target.TriggerEdge = source.TriggerEdge;
			target.TriggerLevel = source.TriggerLevel;
			target.TriggerVariable = source.TriggerVariable;

			ITraceMgrVariable[] srcVariables = source.Variables;
			int iVariableLength = srcVariables.Length;
			ITraceMgrVariable[] tgtVariables = new ITraceMgrVariable[iVariableLength];
			for (int i = 0; i < iVariableLength; i++)
			{
				tgtVariables[i] = new TraceMgrVariable();
				Variable.VariableSettingsControlController.CopyTo(srcVariables[i], tgtVariables[i]);
			}
			target.Variables = tgtVariables;

            ITraceMgrPacket2 sourcePacket2 = source as ITraceMgrPacket2;
            ITraceMgrPacket2 targetPacket2 = target as ITraceMgrPacket2;
            if (sourcePacket2 != null && targetPacket2 != null)
                targetPacket2.AdditionalRuntimeBufferForNMilliseconds = sourcePacket2.AdditionalRuntimeBufferForNMilliseconds;
		}

		/// <summary>
		/// Returns the first palette color whose ARGB value no child variable uses. For example, if
		/// children use Blue and Green, the result is Brown. When all 21 colors are taken, Blue is
		/// returned. Every child of the record must be a VariableNode.
		/// </summary>
		internal static Color GetUniqueColor(RecordNode recordNode)
		{
            Color uniqueColor = System.Drawing.Color.Blue; // Default-Value
			foreach (System.Drawing.Color pColor in s_colorTable)
			{
				bool bUsed = false;
				for (int i = 0; i < recordNode.ChildCount; i++)
				{
					VariableNode variableNode = recordNode.GetChild(i) as VariableNode;
					int iColor = variableNode.Variable.GraphColor;
					if (iColor == pColor.ToArgb())
					{
						bUsed = true;
						break;
					}
				}
				if (!bUsed)
				{
					uniqueColor = pColor;
					break;
				}
			}
			return uniqueColor;
		}

		#endregion
	}

	#endregion
}

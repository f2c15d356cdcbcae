using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using Core = PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TrendRecordingObjects;

namespace PELTELOR.ElreVia.TrendRecordingEditors
{
	/// <summary>
	/// This class implements an editor for editing a trend recording object. 
	/// </summary>
	public sealed class TrendRecordingObjectEditorView : UserControl, IEditorView, IViewSupportsBeforeClose, ITrendRecordingObjectEditorModelListener, Core.OnlineHelp.IHasAssociatedOnlineHelpTopic
	{
		private ITrendRecordingObjectEditorViewListener		_trendRecordingObjectEditorViewListener;
		private IEditor										_trendRecordingObjectObjectEditor;
		private Panel										_panelTraceConfigEditor;
		private ITraceConfigEditor							_traceConfigEditor;

		/// <summary>
		/// Constructs an empty trend recording view.
		/// </summary>
		public TrendRecordingObjectEditorView()
		{
			// The view builds its own controller and passes itself as the model listener, so view
			// and controller always exist as a pair.
			TrendRecordingObjectEditorController controller = new TrendRecordingObjectEditorController(this);
			_trendRecordingObjectEditorViewListener = controller;
			_trendRecordingObjectObjectEditor = controller;

			InitializeComponent();
		}

		#region IEditor Members
		// The view is an editor as the platform's editor views are; it hands each call on to
		// its controller, the Editor.
		Guid IEditor.ObjectGuid { get { return _trendRecordingObjectObjectEditor.ObjectGuid; } }

		int IEditor.ProjectHandle { get { return _trendRecordingObjectObjectEditor.ProjectHandle; } }

		void IEditor.Save(bool bCommit) { _trendRecordingObjectObjectEditor.Save(bCommit); }

		IMetaObject IEditor.GetObjectToRead() { return _trendRecordingObjectObjectEditor.GetObjectToRead(); }

		IMetaObject IEditor.GetObjectToModify() { return _trendRecordingObjectObjectEditor.GetObjectToModify(); }

		void IEditor.Reload() { _trendRecordingObjectObjectEditor.Reload(); }

		void IEditor.SetObject(int nProjectHandle, Guid objectGuid) { _trendRecordingObjectObjectEditor.SetObject(nProjectHandle, objectGuid); }
		#endregion

		#region IView Members
		public IEditor Editor
		{
			get { return _trendRecordingObjectObjectEditor; }
		}

		/// <summary>
		/// Returns whether the editor can execute the specified standard command.
		/// </summary>
		/// <param name="commandGuid">Identifies the standard command to execute. To get the
		/// guid of a standard command, use the static Guid fields of the static class
		/// <see cref="PELTELOR.ElreVia.Commands.StandardCommands"/>.</param>
		/// <returns>Whether the editor can execute the command</returns>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return _trendRecordingObjectEditorViewListener.CanExecuteStandardCommand(commandGuid);
		}

		/// <summary>
		/// The large icon for this view.
		/// </summary>
		/// <value></value>
		public Icon LargeIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), @"PELTELOR.ElreVia.TrendRecordingEditors.Resources.TrendRecordingLarge.ico");
			}
		}

		/// <summary>
		/// Gets the description of the edited object.
		/// </summary>
		/// <value></value>
		public string Description
		{
			get { return _trendRecordingObjectEditorViewListener.Description; }
		}

		/// <summary>
		/// Gets the view's caption.
		/// </summary>
		/// <value></value>
		public string Caption
		{
			get	{ return _trendRecordingObjectEditorViewListener.Caption; }
		}

		/// <summary>
		/// Executes the specified standard command.
		/// </summary>
		/// <param name="commandGuid">Identifies the standard command to execute. To get the
		/// guid of a standard command, use the static Guid fields of the static class
		/// <see cref="PELTELOR.ElreVia.Commands.StandardCommands"/>.</param>
		/// <seealso cref="CanExecuteStandardCommand"/>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			_trendRecordingObjectEditorViewListener.ExecuteStandardCommand(commandGuid);
		}

		/// <summary>
		/// The small icon for this view.
		/// </summary>
		/// <value></value>
		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), @"PELTELOR.ElreVia.TrendRecordingEditors.Resources.TrendRecordingSmall.ico");
			}
		}

		/// <summary>Stops Cross-thread operation, caused by OnlineServer</summary>
		public void BeforeClose()
		{
			_trendRecordingObjectEditorViewListener.BeforeClose();
		}

		#endregion

		/// <summary>
		/// Determines whether two editor views are editing the same object.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// Two views are equal when their controllers edit the same project handle and object
			// guid, whatever their UI state.
			TrendRecordingObjectEditorView other = obj as TrendRecordingObjectEditorView;
			
			bool bEqual = false;
			if (null != other)
			{
				bEqual = _trendRecordingObjectEditorViewListener.IsEditingSameObject(other._trendRecordingObjectEditorViewListener);
			}

			return bEqual;
		}

		public override int GetHashCode()
		{
			// Delegates to the controller's hash, which uses the same fields as
			// IsEditingSameObject and keeps Equals and GetHashCode consistent.
			return _trendRecordingObjectEditorViewListener.GetHashCode();
		}

		public void Initialize(int iProjectHandle, Guid gdApplication, VisualElem.ITraceMgrPacket traceMgrPacket)
		{
			#region CreateTraceConfigEditor

			SuspendLayout();
			// A reload replaces the existing editor control; on the first call the placeholder
			// panel from InitializeComponent is removed instead.
			if (null != _traceConfigEditor && _traceConfigEditor is Control)
			{
				// editor already created
				Controls.Remove(_traceConfigEditor as Control);
			}
			else if (null != _panelTraceConfigEditor)
			{
				Controls.Remove(_panelTraceConfigEditor);
				_panelTraceConfigEditor = null;
			}

			_traceConfigEditor = APEnvironment.CreateTraceConfigEditor();
			// The controller has to hold the new editor before any Save, because Save reads the
			// packet from it.
			_trendRecordingObjectEditorViewListener.SetTraceConfigEditor(_traceConfigEditor);

			if (_traceConfigEditor is Control)
			{
				Control traceConfigEditorCtrl = _traceConfigEditor as Control;
				traceConfigEditorCtrl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
				// Only top and left are anchored, so the editor takes the view's size now and does
				// not follow later resizes.
				traceConfigEditorCtrl.Size = this.Size;
				Controls.Add(traceConfigEditorCtrl);
			}
			
			ResumeLayout(true);

			#endregion

			if (null != _traceConfigEditor)
			{
				#region FindVisualManager Object

				Guid visuObjectGuid = Guid.Empty;

				var visuManagers = APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(IVisualManagerObject), gdApplication);
				// A visual manager guid is passed on only when exactly one exists under the
				// application; with zero or several, Guid.Empty is used.
				if (null != visuManagers && 1 == visuManagers.Count)
				{
					visuObjectGuid = visuManagers[0].MetaObject.ObjectGuid;
				}
				#endregion

				// The controller is passed as the storage configurator, so storage dialogs opened
				// from the editor go through the controller and write to the checked-out object.
				_traceConfigEditor.Initialize(iProjectHandle, gdApplication, visuObjectGuid, traceMgrPacket, ETraceMgrPacketConsumer.TrendRecording,
					_trendRecordingObjectEditorViewListener as ITrendStorageConfigurator,
					false);
			}

			if (null != _traceConfigEditor)
				_traceConfigEditor.SetOwningEditor(_trendRecordingObjectEditorViewListener as IEditor);
		}

		#region MasterConfigEditorView

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}

		#endregion

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(TrendRecordingObjectEditorView));
			_panelTraceConfigEditor = new Panel();
			SuspendLayout();
			// 
			// _panelTraceConfigEditor
			// 
			resources.ApplyResources(_panelTraceConfigEditor, "_panelTraceConfigEditor");
			_panelTraceConfigEditor.Name = "_panelTraceConfigEditor";
			Controls.Add(_panelTraceConfigEditor);
			//
			// TrendRecordingObjectEditorView
			//
			resources.ApplyResources(this, "$this");
			Name = "TrendRecordingObjectEditorView";
			ResumeLayout(false);
		}

		#region ITextMarks

		public void Mark(long nPosition, int nLength, object tag)
		{
		}

		public void UnmarkAll(object tag)
		{
		}

		public void Select(long nPosition, int nLength)
		{
		}

		public void GetSelection(out long nPosition, out int nLength)
		{
			nPosition = 0;
			nLength = 0;
		}

		public int ComparePositions(long nPosition1, long nPosition2)
		{
			return 0;
		}
		#endregion

		#region IView

		public Control Control { get { return this; } }
		public Control[] Panes { get { return null; } }
		public DockingPosition DefaultDockingPosition { get { return DockingPosition.Float; } }
		public DockingPosition PossibleDockingPositions { get { return DockingPosition.Float; } }
		#endregion

		#region IHasAssociatedOnlineHelpTopic Members

		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		public string GetOnlineHelpUrl()
		{
			return _traceConfigEditor.GetOnlineHelpUrl();
		}

		#endregion
	}
}

/*
 * Shows a comparison of two projects or of two objects in one dockable view by hosting a swappable
 * embedded diff viewer inside _hostPanel. DisplayTwoProjects installs a ProjectDiffView, and
 * DisplayTwoObjects picks a viewer through a factory; both install it with SetEmbeddedDiffViewer,
 * which first commits or discards pending changes of the old viewer. A 250 ms timer polls the
 * current viewer to refresh button states, labels and counts. While a comparison is shown,
 * object-manager event handlers veto changes to the compared projects or objects, except during an
 * accept or in read-only mode. Edits go through DiffViewManager's RequestModification and
 * ReleaseModification, and when the handle is destroyed the compare projects are closed or deleted
 * as their flags request.
 */
using System;
using System.Windows.Forms;
using TD.SandBar;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using System.ComponentModel;
using System.Linq;
using PELTELOR.ElreVia.ProjectCompare.Properties;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// A view that compares either two whole projects or two single objects, and can accept
	/// differences into the primary project.
	/// </summary>
	[TypeGuid("{77906A48-DDC8-490b-98D5-E1401D86BC2E}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_project_compare.htm")]
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/project_compare.htm")]
	public class DiffView : System.Windows.Forms.UserControl, IDiffView3, ICloseViewOnClose, IHasCommittableChanges, INotifyOnVisibilityChanged
	{
		/// <summary>
		/// The two sides being compared; a DisplayTwoProjects call replaces them, and
		/// OnHandleDestroyed unloads them.
		/// </summary>
		private ICompareProject _leftProject;
		private ICompareProject _rightProject;
		/// <summary>
		/// Guid.Empty in project mode; set only once an object viewer is in place, and read by
		/// MaybeCancelObjectChange.
		/// </summary>
		private Guid _leftObjectGuid;
		private Guid _rightObjectGuid;

		/// <summary>
		/// Kept so that a re-display, a forward to an object and the status bar text reuse the
		/// current ignore settings.
		/// </summary>
		private bool _bIgnoreWhitespace = false;
		private bool _bIgnoreComments = false;
		private bool _bIgnoreProperties = false;

		/// <summary>
		/// Null until the first successful SetEmbeddedDiffViewer; every toolbar action works on
		/// this viewer.
		/// </summary>
		private IEmbeddedDiffViewer _currentEmbeddedDiffViewer;
		/// <summary>
		/// Holds the tree selection of a ProjectDiffView while another viewer is shown, so the
		/// selection comes back when a ProjectDiffView is installed again.
		/// </summary>
		private Guid _selectedObjectGuid;
		/// <summary>
		/// True while Unload closes a project itself, so OnProjectClosed does not close this view
		/// in the middle of teardown.
		/// </summary>
		private bool _bDuringUnload = false;
		/// <summary>
		/// True while the viewer writes accepted changes, so the MaybeCancel guards let those
		/// writes through instead of vetoing them.
		/// </summary>
		private bool _bDuringAccept = false;

		/// <summary>
		/// Created once per view; DisplayTwoObjects passes the factory list to each of them so they
		/// can edit it.
		/// </summary>
		private IEnumerable<ICustomizedEmbeddedDiffViewerFactorySelector> _customizedEmbeddedDiffViewerFactorySelectors = 
			APEnvironment.CreateCustomizedEmbeddedDiffViewerFactorySelectors();

		private bool _bReadOnly;

		/// <summary>
		/// Setting this shows or removes the read-only banner at the top of the host panel.
		/// </summary>
		internal bool ReadOnly
		{
			get
			{
				return _bReadOnly;
			}
			set
			{
				_bReadOnly = value;
				if (_bReadOnly)
				{
					AddReadOnlyLabel();
				}
				else
				{
					RemoveReadOnlyLabel();
				}
				this._hostPanel.Refresh();
			}
		}

		/// <summary>
		/// Set by CommitChanges just before it closes the view, so the MaybeCommitChanges call in
		/// OnViewClosing discards changes without asking the user again.
		/// </summary>
		bool _duringClose = false;
		/// <summary>
		/// Together with _bHadCancelledActionDuringTransaction, limits a vetoed modification to one
		/// error message until the transaction completes or aborts.
		/// </summary>
		private bool _bProjectStructureSubscribed;
		private bool _bHadCancelledActionDuringTransaction;
		/// <summary>
		/// Name of the left object after a successful DisplayTwoObjects; while it is null or empty,
		/// Caption falls back to the resource caption.
		/// </summary>
		private string _stLeftObject;

		public DiffView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public Control Control
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Null when no viewer is installed yet.
		/// </summary>
		public Control[] Panes
		{
			get
			{
				if (_currentEmbeddedDiffViewer == null)
				{
					return null;
				}
				return _currentEmbeddedDiffViewer.Panes;
			}
		}

		public string Caption
		{
			get
			{
				if (String.IsNullOrEmpty(_stLeftObject))
				{
					return Properties.Resources.DiffViewCaption;
				}
				return string.Format("Project Compare - {0} Differences", _stLeftObject);
			}
		}

		public string Description
		{
			get
			{
				return Properties.Resources.DiffViewDescription;
			}
		}

		public Icon SmallIcon
		{
			get
			{
				return Properties.Resources.DiffViewSmallIcon;
			}
		}

		public Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		/// <summary>
		/// This view handles no standard commands, so ExecuteStandardCommand has nothing to do.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
		}

		/// <summary>
		/// Bottom is both the default and the only allowed docking position.
		/// </summary>
		public DockingPosition DefaultDockingPosition
		{
			get
			{
				return DockingPosition.Bottom;
			}
		}

		public DockingPosition PossibleDockingPositions
		{
			get
			{
				return DockingPosition.Bottom;
			}
		}

		/// <summary>
		/// Subscribes to frame and object-manager events once a handle exists; OnHandleDestroyed
		/// removes the same handlers. A frame without IFrame4 cannot notify the view before
		/// closing, so it is rejected with an exception.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated (e);
			if (APEnvironment.Engine.Frame is IFrame4)
			{
				((IFrame4)APEnvironment.Engine.Frame).ViewClosing += new ViewCancelEventHandler(OnViewClosing);
			}
			else
			{
				throw new ApplicationException("DiffView requires at least IFrame4");
			}
			APEnvironment.ObjectMgr.ObjectAdding +=new ObjectAddingEventHandler(OnObjectAdding);
			APEnvironment.ObjectMgr.ObjectModificationRequested +=new ObjectCancelEventHandler(OnObjectModificationRequested);
			APEnvironment.ObjectMgr.ObjectMoving +=new ObjectMovingEventHandler(OnObjectMoving);
			APEnvironment.ObjectMgr.ObjectPropertyModifying +=new ObjectPropertyModifyingEventHandler(OnObjectPropertyModifying);
			APEnvironment.ObjectMgr.ObjectRemoving +=new ObjectCancelEventHandler(OnObjectRemoving);
			APEnvironment.ObjectMgr.ObjectRenaming +=new ObjectRenamingEventHandler(OnObjectRenaming);
			APEnvironment.ObjectMgr.ProjectClosed +=new ProjectClosedEventHandler(OnProjectClosed);

			SubscribeToProjectStructures();

			// Restores the stored oppose-changes choice, which _opposeChangesButton_Activate
			// saves.
			_opposeChangesButton.Checked = OptionsHelper.OpposeChanges;
		}

		/// <summary>
		/// Vetoes changes to the structure of a compared project while a project comparison is
		/// shown. Example: the left handle is 3 and the right handle is 5; renaming an object in
		/// project 5 returns an exception, while renaming one in project 7 returns null.
		/// </summary>
		Exception MaybeCancelStructuralChange(int nProjectHandle)
		{
			if (_bDuringAccept || ReadOnly)
			{
				return null;
			}
			// IF we compare projects we must cancel any actions affecting these projects 
			// IF we compare objects we must cancel actions affecting the object only
			if (_currentEmbeddedDiffViewer is ProjectDiffView)
			{
				if (((_leftProject != null && _leftProject.ProjectHandle == nProjectHandle) ||
					(_rightProject != null && _rightProject.ProjectHandle == nProjectHandle)))
				{
					return new CannotModifyWhileComparingException(Resources.ActionCannotTakePlace);
				}
			}
			return null;
		}

		/// <summary>
		/// In object mode, vetoes only changes to the compared objects themselves. The handle and
		/// the guid must match on the same side, so the right object's guid in the left project is
		/// not blocked.
		/// </summary>
		Exception MaybeCancelObjectChange(int nProjectHandle, Guid objectGuid)
		{
			if (_bDuringAccept || ReadOnly)
			{
				return null;
			}
			if (!(_currentEmbeddedDiffViewer is ProjectDiffView))
			{
				if (((_leftProject != null && _leftProject.ProjectHandle == nProjectHandle && _leftObjectGuid == objectGuid) ||
					(_rightProject != null && _rightProject.ProjectHandle == nProjectHandle && _rightObjectGuid == objectGuid)))
				{
					return new CannotModifyWhileComparingException(Resources.ActionCannotTakePlace);
				}
			}
			return null;
		}

		/// <summary>
		/// Closing either compared project closes this view, unless Unload is the one closing it.
		/// </summary>
		void OnProjectClosed(object sender, ProjectClosedEventArgs e)
		{
			if (_bDuringUnload)
			{
				return;
			}
			// IF the project of a diff view is closed then close the diff view
			if (((_leftProject != null && _leftProject.ProjectHandle == e.ProjectHandle) ||
				(_rightProject != null && _rightProject.ProjectHandle == e.ProjectHandle)))
			{
				APEnvironment.Engine.Frame.CloseView(this);
			}
		}

		void OnObjectRenaming(object sender, ObjectRenamingEventArgs e)
		{
			Exception ex = MaybeCancelStructuralChange(e.ProjectHandle);

			if (ex != null)
			{
				e.Cancel(ex);
			}
		}

		/// <summary>
		/// At most one of the two checks can return an exception, because they need opposite viewer
		/// kinds.
		/// </summary>
		void OnObjectRemoving(object sender, ObjectCancelEventArgs e)
		{
			Exception ex = MaybeCancelStructuralChange(e.ProjectHandle);

			if (ex != null)
			{
				e.Cancel(ex);
			}
			ex = MaybeCancelObjectChange(e.ProjectHandle, e.ObjectGuid);

			if (ex != null)
			{
				e.Cancel(ex);
			} 
		}

		void OnObjectPropertyModifying(object sender, ObjectPropertyCancelEventArgs e)
		{
			Exception ex = MaybeCancelStructuralChange(e.ProjectHandle);

			if (ex != null)
			{
				e.Cancel(ex);
			}
		}

		void OnObjectMoving(object sender, ObjectMovingEventArgs e)
		{
			Exception ex = MaybeCancelStructuralChange(e.ProjectHandle);

			if (ex != null)
			{
				e.Cancel(ex);
			}
		}

		void OnObjectModificationRequested(object sender, ObjectCancelEventArgs e)
		{
			Exception ex = MaybeCancelStructuralChange(e.ProjectHandle);

			if (ex != null)
			{
				e.Cancel(ex);
			}
			ex = MaybeCancelObjectChange(e.ProjectHandle, e.ObjectGuid);

			if (ex != null)
			{
				e.Cancel(ex);
			}

			// e.Exception can come from this handler or from other subscribers. While subscribed
			// to the project structures, only the first error per transaction is shown;
			// ps_TransactionCompleted and ps_TransactionAborted clear the flag again.
			if (e.Exception != null)
			{
				if (_bProjectStructureSubscribed && _bHadCancelledActionDuringTransaction)
				{
					return; // don't show error message twice
				}
				APEnvironment.Engine.MessageService.Error(e.Exception.Message);
				_bHadCancelledActionDuringTransaction = true; // got first error message => don't accept consecutive ones
			}
		}

		void OnObjectAdding(object sender, ObjectAddingEventArgs e)
		{
			Exception ex = MaybeCancelStructuralChange(e.ProjectHandle);

			if (ex != null)
			{
				e.Cancel(ex);
			}
		}

		/// <summary>
		/// Undoes OnHandleCreated and then releases the compare projects.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed (e);
			if (APEnvironment.Engine.Frame is IFrame4)
			{
				((IFrame4)APEnvironment.Engine.Frame).ViewClosing -= new ViewCancelEventHandler(OnViewClosing);
			}
			APEnvironment.ObjectMgr.ObjectAdding -= new ObjectAddingEventHandler(OnObjectAdding);
			APEnvironment.ObjectMgr.ObjectModificationRequested -= new ObjectCancelEventHandler(OnObjectModificationRequested);
			APEnvironment.ObjectMgr.ObjectMoving -= new ObjectMovingEventHandler(OnObjectMoving);
			APEnvironment.ObjectMgr.ObjectPropertyModifying -= new ObjectPropertyModifyingEventHandler(OnObjectPropertyModifying);
			APEnvironment.ObjectMgr.ObjectRemoving -= new ObjectCancelEventHandler(OnObjectRemoving);
			APEnvironment.ObjectMgr.ObjectRenaming -= new ObjectRenamingEventHandler(OnObjectRenaming);
			APEnvironment.ObjectMgr.ProjectClosed -= new ProjectClosedEventHandler(OnProjectClosed);
			
			// Unregisters from the manager and the project structures before Unload, because
			// Unload can close the projects those subscriptions belong to.
			DiffViewManager.Instance.UnregisterDiffView(this);
			UnsubscribeFromProjectStructures();

			if (_leftProject != null)
			{
				Unload(_leftProject);
			}
			if (_rightProject != null)
			{
				Unload(_rightProject);
			}
		}

		/// <summary>
		/// Is called when the size of the <see cref="Control"/> changes.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data. </param>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);
			// Splits the width between the two labels, with the left label's offset used as outer
			// margin and as gap. Example: Width 600 and Left 4 give widths (600 - 12) / 2 = 294,
			// and the right label's Left becomes 4 + 294 + 4 = 302.
			this._leftLabel.Width = (this.Width - 3 * this._leftLabel.Left)/2;
			this._rightLabel.Width = (this.Width - 3 * this._leftLabel.Left)/2;
			this._rightLabel.Left = this._leftLabel.Right + this._leftLabel.Left;
		}

		/// <summary>
		/// Walks the whole control tree, so a key pressed in any nested child of the embedded
		/// viewer reaches OnKeyDown.
		/// </summary>
		private void AttachKeyboardEvents(Control control)
		{
			Debug.Assert(control != null);
			control.KeyDown += new KeyEventHandler(OnKeyDown);
			foreach (Control child in control.Controls)
			{
				AttachKeyboardEvents(child);
			}
		}

		/// <summary>
		/// Must walk the same tree as AttachKeyboardEvents so that no child keeps the handler.
		/// </summary>
		private void DetachKeyboardEvents(Control control)
		{
			Debug.Assert(control != null);
			control.KeyDown -= new KeyEventHandler(OnKeyDown);
			foreach (Control child in control.Controls)
			{
				DetachKeyboardEvents(child);
			}
		}



		/// <summary>
		/// Runs for every closing view but acts only for this one. The close is cancelled when the
		/// user cancels the commit prompt or the commit fails.
		/// </summary>
		private void OnViewClosing(object sender, ViewCancelEventArgs e)
		{
			//  to proceed or abort the close action depending on the return of
			//	our event handler.
			if (e.View != null && e.View == this)
			{
				e.Cancel = !MaybeCommitChanges(true);
				// Closing the project comparison also closes every object comparison known to the
				// manager; ToList takes a snapshot before any view is closed.
				if (!e.Cancel && IsProjectDiffView)
				{
					foreach (DiffView dv in DiffViewManager.Instance.GetObjectDiffViews().ToList())
					{
						APEnvironment.Engine.Frame.CloseView(dv);
					}
					DiffViewManager.Instance.Clear();
				}
			}
		}

		/// <summary>
		/// Keyboard shortcuts for the toolbar: Backspace goes back, Enter forwards, Space accepts a
		/// block, Ctrl+Space accepts a single difference and Ctrl+Up goes to the previous
		/// difference. Each one acts only when its button is enabled.
		/// </summary>
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			// for timing issues, first complete timer event tick before doing any key shortcut actions!
			timer1_Tick(this, EventArgs.Empty);
			// Only the focused control's event counts, because the handler sits on every control
			// in the tree.
			if (sender is Control && ((Control)sender).Focused)
			{
				if (e.KeyData == Keys.Back)
				{
					if (_backToProjectDiffButton.Enabled)
					{
						_backToProjectDiffButton_Activate(this, EventArgs.Empty);
						return;
					}
				}
				if (e.KeyData == Keys.Enter)
				{
					if (_forwardToObjectButton.Enabled)
					{
						_forwardToObjectButton_Activate(this, EventArgs.Empty);
						return;
					}
				}
				if (e.KeyData == Keys.Space)
				{
					if (_acceptDiffBlockButton.Enabled)
					{
						_acceptDiffBlockButton_Activate(this, EventArgs.Empty);
						return;
					}
				}
				if (e.KeyData == (Keys.Space | Keys.Control))
				{
					if (_acceptSingleDiffButton.Enabled)
					{
						_acceptSingleDiffButton_Activate(this, EventArgs.Empty);
						return;
					}
				}
				if (e.KeyData == (Keys.Space | Keys.Control | Keys.Back))
				{
					if (_nextDiffButton.Enabled)
					{
						_nextDiffButton_Activate(this, EventArgs.Empty);
						return;
					}
				}
				if (e.KeyData == (Keys.Up | Keys.Control))
				{
					if (_previousDiffButton.Enabled)
					{
						_previousDiffButton_Activate(this, EventArgs.Empty);
					}
				}
			}
		}

		/// <summary>
		/// Wraps a project handle with its label and the close and delete flags that Unload applies
		/// later.
		/// </summary>
		public ICompareProject CreateCompareProject(int nProjectHandle, string stLabel, bool bCloseProject, bool bDeleteProject)
		{
			return new CompareProjectImpl(nProjectHandle, stLabel, bCloseProject, bDeleteProject);
		}

		/// <summary>
		/// Shows a project comparison in this view and registers the view with the manager.
		/// </summary>
		public void DisplayTwoProjects(ICompareProject leftProject, ICompareProject rightProject,
			bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			if (leftProject == null) throw new ArgumentNullException("project1");
			if (rightProject == null) throw new ArgumentNullException("project2");

			// Unsubscribes while the old projects are still in the fields, because
			// UnsubscribeFromProjectStructures reads them.
			UnsubscribeFromProjectStructures();

			// A project is unloaded only if the new side has a different handle, so re-showing the
			// same pair, as OnVisibilityChanged does, keeps it open.
			if (_leftProject != null && _leftProject.ProjectHandle != leftProject.ProjectHandle)
			{
				Unload(_leftProject);
			}
			if (_rightProject != null && _rightProject.ProjectHandle != rightProject.ProjectHandle)
			{
				Unload(_rightProject);
			}
			_leftProject = leftProject;
			_rightProject = rightProject;

			SubscribeToProjectStructures();

			// Empty guids mark project mode for MaybeCancelObjectChange.
			_leftObjectGuid = Guid.Empty;
			_rightObjectGuid = Guid.Empty;

			_bIgnoreWhitespace = bIgnoreWhitespace;
			_bIgnoreComments = bIgnoreComments;
			_bIgnoreProperties = bIgnoreProperties;

			DiffViewManager.Instance.RegisterDiffView(this);

			ProjectDiffView pdf = new ProjectDiffView();
			pdf.ExplicitNodeExpand = true;
			pdf.Initialize(_leftProject, _rightProject, _bIgnoreWhitespace, _bIgnoreComments, _bIgnoreProperties);

			// If the user cancels or the commit fails, the new viewer is disposed and the method
			// returns before read-only mode and the equality check are set up.
			if (!SetEmbeddedDiffViewer(pdf))
			{
				pdf.Dispose();
				return;
			}

			// Accepting is allowed only when the left project is the primary project and the
			// manager does not mark this view read-only.
			this.ReadOnly = APEnvironment.Engine.Projects.PrimaryProject == null ||
				APEnvironment.Engine.Projects.PrimaryProject.Handle != _leftProject.ProjectHandle ||
				DiffViewManager.Instance.IsReadOnly(this);

			// With zero additions, deletions and changes, the user is told that the projects are
			// equal; the IMessageService3 overload also receives a key and both projects.
			if (pdf.AdditionsCount == 0 && pdf.DeletionsCount == 0 && pdf.ChangesCount == 0)
			{
				IMessageService3 ms3 = APEnvironment.Engine.MessageService as IMessageService3;
				if (ms3 != null)
				{
					ms3.Information(Properties.Resources.TwoProjectsAreEqual, "TwoProjectsAreEqual",
						_leftProject, rightProject);
				}
				else
				{
					APEnvironment.Engine.MessageService.Information(Properties.Resources.TwoProjectsAreEqual);
				}
			}
		}

		/// <summary>
		/// Handles below zero are skipped. The transaction events clear the
		/// one-message-per-transaction flag.
		/// </summary>
		private void SubscribeToProjectStructures()
		{
			if (_leftProject != null && _leftProject.ProjectHandle >= 0)
			{
				var ps = APEnvironment.ObjectMgr.GetProjectStructure(_leftProject.ProjectHandle) as IProjectStructure4;
				if (ps != null)
				{
					ps.TransactionCompleted += new EventHandler<PSChangedEventArgs>(ps_TransactionCompleted);
					ps.TransactionAborted += new EventHandler<PSAbortEventArgs>(ps_TransactionAborted);
				}
			}
			if (_rightProject != null && _rightProject.ProjectHandle >= 0)
			{
				var ps = APEnvironment.ObjectMgr.GetProjectStructure(_rightProject.ProjectHandle) as IProjectStructure4;
				if (ps != null)
				{
					ps.TransactionCompleted += new EventHandler<PSChangedEventArgs>(ps_TransactionCompleted);
					ps.TransactionAborted += new EventHandler<PSAbortEventArgs>(ps_TransactionAborted);
				}
			}
			_bProjectStructureSubscribed = true;
		}

		void ps_TransactionAborted(object sender, PSAbortEventArgs e)
		{
			_bHadCancelledActionDuringTransaction = false; // prepare to show error messages again on next action
		}

		void ps_TransactionCompleted(object sender, PSChangedEventArgs e)
		{
			_bHadCancelledActionDuringTransaction = false; // prepare to show error messages again on next action
		}

		/// <summary>
		/// The flag is cleared first so that messages are no longer suppressed. ExistsProject
		/// guards against a project that is already closed.
		/// </summary>
		private void UnsubscribeFromProjectStructures()
		{
			_bProjectStructureSubscribed = false;
			if (_leftProject != null && _leftProject.ProjectHandle >= 0 &&
				APEnvironment.ObjectMgr.ExistsProject(_leftProject.ProjectHandle))
			{
				var ps = APEnvironment.ObjectMgr.GetProjectStructure(_leftProject.ProjectHandle) as IProjectStructure4;
				if (ps != null)
				{
					ps.TransactionCompleted -= new EventHandler<PSChangedEventArgs>(ps_TransactionCompleted);
					ps.TransactionAborted -= new EventHandler<PSAbortEventArgs>(ps_TransactionAborted);
				}
			}
			if (_rightProject != null && _rightProject.ProjectHandle >= 0 &&
				APEnvironment.ObjectMgr.ExistsProject(_rightProject.ProjectHandle))
			{
				var ps = APEnvironment.ObjectMgr.GetProjectStructure(_rightProject.ProjectHandle) as IProjectStructure4;
				if (ps != null)
				{
					ps.TransactionCompleted -= new EventHandler<PSChangedEventArgs>(ps_TransactionCompleted);
					ps.TransactionAborted -= new EventHandler<PSAbortEventArgs>(ps_TransactionAborted);
				}
			}
		}

		/// <summary>
		/// Compare two objects, so that one can work with children, like methods, properties, gvl variables.
		/// </summary>
		public void DisplayTwoObjects(int nLeftProjectHandle, Guid leftObjectGuid,
			int nRightProjectHandle, Guid rightObjectGuid,
			bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, bool bOpposeChanges,
			string stLeftLabel, string stRightLabel)
		{
			// Stored before the checks below, so they change even if the method returns early.
			_bIgnoreWhitespace = bIgnoreWhitespace;
			_bIgnoreComments = bIgnoreComments;
			_bIgnoreProperties = bIgnoreProperties;

			// Either side without read access aborts with an error message.
			Exception ex = APEnvironment.Engine.CheckObjectAccess(nLeftProjectHandle, leftObjectGuid, ObjectPermissionKind.Reading);
			if (ex != null)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
				return;
			}

			ex = APEnvironment.Engine.CheckObjectAccess(nRightProjectHandle, rightObjectGuid, ObjectPermissionKind.Reading);
			if (ex != null)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
				return;
			}

			IMetaObjectStub mosLeft = APEnvironment.ObjectMgr.GetMetaObjectStub(nLeftProjectHandle, leftObjectGuid);
			IMetaObjectStub mosRight = APEnvironment.ObjectMgr.GetMetaObjectStub(nRightProjectHandle, rightObjectGuid);
			// Types match when the object types are equal and the embedded type arrays are both
			// null, or both non-null with the same length and the same entries. Example: [A, B]
			// against [A, C] fails at index 1.
			bool bObjTypesEqual = mosLeft.ObjectType == mosRight.ObjectType && 
				(mosLeft.EmbeddedObjectTypes != null) == (mosRight.EmbeddedObjectTypes != null) && 
				(mosLeft.EmbeddedObjectTypes == null || mosLeft.EmbeddedObjectTypes.Length == mosRight.EmbeddedObjectTypes.Length);
			if (bObjTypesEqual)
			{
				if (mosLeft.EmbeddedObjectTypes != null)
				{
					for (int i = 0; i < mosLeft.EmbeddedObjectTypes.Length; ++i)
					{
						if (mosLeft.EmbeddedObjectTypes[i] != mosRight.EmbeddedObjectTypes[i])
						{
							bObjTypesEqual = false;
							break;
						}
					}
				}
			}
			// The error is shown unless the customization key exists and is true.
			if (!bObjTypesEqual)
			{
				bool bDoShowMessage = false;
				if (APEnvironment.Engine.OEMCustomization.HasValue("ProjectCompare", "OmitMessage_CannotCompareDifferentObjectTypes"))
				{
					bDoShowMessage = APEnvironment.Engine.OEMCustomization.GetBoolValue("ProjectCompare", "OmitMessage_CannotCompareDifferentObjectTypes");
				}
				if (!bDoShowMessage)
				{
					APEnvironment.Engine.MessageService.Error(Properties.Resources.CannotCompareDifferentObjectTypes);
				}
				return;
			}

			//Get suitable factories from the engine
			var lstFactories = APEnvironment.CreateEmbeddedDiffViewerFactories()
				.Where(f => f is GenericDiffViewFactory == false)
				.Where(f => f.AcceptsObjectType(mosLeft.ObjectType, mosLeft.EmbeddedObjectTypes)).Select(f => TypeGuidAttribute.FromObject(f).Guid).ToList();

			//Adapt factories according to selector objects   
			foreach (ICustomizedEmbeddedDiffViewerFactorySelector selector in _customizedEmbeddedDiffViewerFactorySelectors)
			{
				selector.EditEmbeddedDiffViewerFactoryList(lstFactories, mosLeft.ObjectType, mosLeft.EmbeddedObjectTypes);
			}

			//Instantiate one factory
			IEmbeddedDiffViewerFactory embeddedDiffViewerFactory = null;
			// After the selectors have edited the list, the first entry is used; an empty list
			// falls back to the generic viewer.
			if (lstFactories.Count == 0)
			{
				// no DiffView factory found, use default factory
				embeddedDiffViewerFactory = new GenericDiffViewFactory();
			}
			else // take the one with the highest priority
			{
				embeddedDiffViewerFactory = APEnvironment.CreateEmbeddedDiffViewerFactory(lstFactories[0]);
			}

			//Create the EmbeddedDiffView
			IEmbeddedDiffViewer embeddedDiffViewer = embeddedDiffViewerFactory.Create(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid,
				_bIgnoreWhitespace, _bIgnoreComments, _bIgnoreProperties, stLeftLabel, stRightLabel);

			// Set before installing the viewer because SetEmbeddedDiffViewer passes the button
			// state to UpdateContents. The old state is restored if the install is refused.
			bool bOldOpposeChanges = _opposeChangesButton.Checked;
			_opposeChangesButton.Checked = bOpposeChanges;
			if (!SetEmbeddedDiffViewer(embeddedDiffViewer))
			{
				_opposeChangesButton.Checked = bOldOpposeChanges;
				if (embeddedDiffViewer.EmbeddedControl != null)
				{
					embeddedDiffViewer.EmbeddedControl.Dispose();
				}
				return;
			}
			// Assigned only after the viewer is in place, so the object-change guard uses these
			// guids.
			_leftObjectGuid = leftObjectGuid;
			_rightObjectGuid = rightObjectGuid;
			// Used by Caption.
			_stLeftObject = mosLeft.Name;

			// Same rule as in DisplayTwoProjects, applied to the left object's project handle.
			this.ReadOnly = APEnvironment.Engine.Projects.PrimaryProject == null ||
				APEnvironment.Engine.Projects.PrimaryProject.Handle != nLeftProjectHandle ||
				DiffViewManager.Instance.IsReadOnly(this);

			if (embeddedDiffViewer.AdditionsCount == 0 && embeddedDiffViewer.DeletionsCount == 0 && embeddedDiffViewer.ChangesCount == 0)
			{
				// The message is shown unless the customization key exists and is true.
				bool bDoShowMessage = false;
				if (APEnvironment.Engine.OEMCustomization.HasValue("ProjectCompare", "OmitMessage_TwoObjectsAreEqual"))
				{
					bDoShowMessage = APEnvironment.Engine.OEMCustomization.GetBoolValue("ProjectCompare", "OmitMessage_TwoObjectsAreEqual");
				}
				if (!bDoShowMessage)
				{
					APEnvironment.Engine.MessageService.Information(Properties.Resources.TwoObjectsAreEqual);
				}
			}
		}

		public bool IsDirty()
		{
			return _currentEmbeddedDiffViewer != null && _currentEmbeddedDiffViewer.IsDirty();
		}

		/// <summary>
		/// Writes the accepted changes without a prompt. Unlike ApplyAcceptionsSilently, it neither
		/// sets _bDuringAccept nor releases the modification right.
		/// </summary>
		public void ApplyAcceptions()
		{
			if (_currentEmbeddedDiffViewer != null)
			{
				_currentEmbeddedDiffViewer.Finish(true);
			}
		}

		/// <summary>
		/// Closes the project, then deletes its file, as the compare project requests. A project
		/// that is no longer open is left alone.
		/// </summary>
		private void Unload(ICompareProject compareProject)
		{
			if (compareProject == null)
			{
				return;
			}
			try
			{
				// Set inside the try so that the finally block clears it on every path, including
				// the early return.
				_bDuringUnload = true;
				IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(compareProject.ProjectHandle);
				if (project == null) // if a project is already closed, we don't want to close nor delete it
				{
					return;
				}
				if (compareProject.CloseProject)
				{
					project.Close();
				}
				if (compareProject.DeleteProject)
				{
					AuthFile.Delete(project.Path);
				}
			}
			catch {} // in the case of an unload error we don't want to destroy the app!
			finally
			{
				_bDuringUnload = false;
			}
		}

		/// <summary>
		/// Replaces the hosted viewer. It returns false only when committing the old viewer is
		/// cancelled or fails, and then the old viewer stays. Passing null just removes the current
		/// viewer and returns true.
		/// </summary>
		private bool SetEmbeddedDiffViewer(IEmbeddedDiffViewer embeddedDiffViewer)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				if (_currentEmbeddedDiffViewer != null)
				{
					if (!MaybeCommitChanges(true))
					{
						return false;
					}
					// Saves the tree selection and removes the double-click handler before the old
					// control is disposed.
					if (_currentEmbeddedDiffViewer is ProjectDiffView)
					{
						_selectedObjectGuid = ((ProjectDiffView)_currentEmbeddedDiffViewer).SelectedObjectGuid;
						((ProjectDiffView) _currentEmbeddedDiffViewer).TreeDoubleClick -= new EventHandler(OnProjectDiffViewTreeDoubleClick);
					}

					DetachKeyboardEvents(_currentEmbeddedDiffViewer.EmbeddedControl);
					this._hostPanel.Controls.Clear();
					if (_currentEmbeddedDiffViewer.EmbeddedControl != null)
					{
						_currentEmbeddedDiffViewer.EmbeddedControl.Dispose();
					}
					_currentEmbeddedDiffViewer = null;
				}

				if (embeddedDiffViewer != null)
				{
					// The viewer is hosted first, then filled with the current oppose-changes
					// state, wired for keys and focused. A ProjectDiffView also gets the saved
					// selection back.
					embeddedDiffViewer.EmbeddedControl.Dock = DockStyle.Fill;
					this._hostPanel.Controls.Add(embeddedDiffViewer.EmbeddedControl);
					_currentEmbeddedDiffViewer = embeddedDiffViewer;
					_currentEmbeddedDiffViewer.UpdateContents(_opposeChangesButton.Checked);
					AttachKeyboardEvents(_currentEmbeddedDiffViewer.EmbeddedControl);
					_currentEmbeddedDiffViewer.EmbeddedControl.Focus();
					if (_currentEmbeddedDiffViewer is ProjectDiffView)
					{
						((ProjectDiffView)_currentEmbeddedDiffViewer).SelectedObjectGuid = _selectedObjectGuid;
						((ProjectDiffView) _currentEmbeddedDiffViewer).TreeDoubleClick += new EventHandler(OnProjectDiffViewTreeDoubleClick);
					}
				}

				return true;
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// A double-click in the tree works like the forward button, and only when that button is
		/// enabled.
		/// </summary>
		private void OnProjectDiffViewTreeDoubleClick(object sender, EventArgs e)
		{
			if (_forwardToObjectButton.Enabled)
			{
				this._forwardToObjectButton_Activate(sender, e);
			}
		}

		/// <summary>
		/// Commits any changes stored in the <see cref="_currentEmbeddedDiffViewer"/> to the primary project.
		/// </summary>
		/// <param name="allowCancel">If true, several buttons can be pushed. Otherwise just Yes and No.</param>
		/// <returns>False, if the user cancelled or an error occurred; otherwise true.</returns>
		private bool MaybeCommitChanges(bool allowCancel)
		{
			try
			{
				// The prompt appears only for a dirty viewer and not while CommitChanges is
				// closing the view. Otherwise the viewer is finished without accepting, and the
				// modification right is not released.
				if (_currentEmbeddedDiffViewer != null && _currentEmbeddedDiffViewer.IsDirty() && !_duringClose)
				{
					// Without cancel, the prompt offers only Yes and No; Yes is the default.
					PromptChoice promptChoice =
						allowCancel
						? PromptChoice.YesNoCancel
						: PromptChoice.YesNo;

					switch (APEnvironment.Engine.MessageService.Prompt(
						Resources.PromptCommitChanges,
						promptChoice,
						PromptResult.Yes))
					{
						case PromptResult.Yes:
							try
							{
								// Set so that the guards let the viewer's own writes through. The
								// modification right is released after both Yes and No.
								_bDuringAccept = true;
								_currentEmbeddedDiffViewer.Finish(true);
								DiffViewManager.Instance.ReleaseModification(this);
								return true;
							}
							finally
							{
								_bDuringAccept = false;
							}
						case PromptResult.No:
							_currentEmbeddedDiffViewer.Finish(false);
							DiffViewManager.Instance.ReleaseModification(this);
							return true;
						case PromptResult.Cancel:
						default:
							return false;
					}
				}
				else
				{
					if (_currentEmbeddedDiffViewer != null)
					{
						_currentEmbeddedDiffViewer.Finish(false);
					}
					return true;
				}
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
				return false;
			}
			
		}

		internal bool IsProjectDiffView
		{
			get
			{
				return CurrentEmbeddedDiffViewer is ProjectDiffView;
			}
		}

		/// <summary>
		/// Runs every 250 ms and directly after each action, keeping the toolbar and status bar in
		/// line with the viewer.
		/// </summary>
		private void timer1_Tick(object sender, EventArgs e)
		{
			if (_currentEmbeddedDiffViewer != null)
			{
				// Back is enabled in object mode but visible only when the manager has a project
				// comparison to return to.
				_backToProjectDiffButton.Enabled = !IsProjectDiffView;
				_backToProjectDiffButton.Visible = !IsProjectDiffView && DiffViewManager.Instance.ProjectDiffView != null;
				// Forward needs project mode and a selected target the viewer can open.
				_forwardToObjectButton.Enabled =
					!_backToProjectDiffButton.Enabled &&
					IsProjectDiffView &&
					((ProjectDiffView)_currentEmbeddedDiffViewer).CanForwardToObject;
				_forwardToObjectButton.Visible = IsProjectDiffView;

				_nextDiffButton.Enabled = _currentEmbeddedDiffViewer.CanNextDiff;
				_previousDiffButton.Enabled = _currentEmbeddedDiffViewer.CanPreviousDiff;
				// Accept buttons stay disabled in read-only mode whatever the viewer reports.
				_acceptDiffBlockButton.Enabled = !this.ReadOnly && _currentEmbeddedDiffViewer.CanAcceptBlock;
				_acceptSingleDiffButton.Enabled = !this.ReadOnly && _currentEmbeddedDiffViewer.CanAcceptSingle;
				_acceptPropDiffButton.Enabled = !this.ReadOnly && _currentEmbeddedDiffViewer.CanAcceptProperties;
				_opposeChangesButton.Enabled = _currentEmbeddedDiffViewer.CanOpposeChanges;

				_leftLabel.Text = _currentEmbeddedDiffViewer.LeftLabel;
				_rightLabel.Text = _currentEmbeddedDiffViewer.RightLabel;
				_ignoreWhitespaceItem.Text = string.Format("{0}: {1}", Properties.Resources.IgnoreWhitespace,
					_bIgnoreWhitespace ? Properties.Resources.On : Properties.Resources.Off);
				_ignoreCommentsItem.Text = string.Format("{0}: {1}", Properties.Resources.IgnoreComments,
					_bIgnoreComments ? Properties.Resources.On : Properties.Resources.Off);
				_ignorePropertiesItem.Text = string.Format("{0}: {1}", Properties.Resources.IgnoreProperties,
					_bIgnoreProperties ? Properties.Resources.On : Properties.Resources.Off);
				// An ignore setting the viewer cannot apply is shown in gray.
				_ignoreWhitespaceItem.ForeColor = _currentEmbeddedDiffViewer.CanHandleIgnoreWhitespace ?
					SystemColors.WindowText : SystemColors.GrayText;
				_ignoreCommentsItem.ForeColor = _currentEmbeddedDiffViewer.CanHandleIgnoreComments ?
					SystemColors.WindowText : SystemColors.GrayText;
				_ignorePropertiesItem.ForeColor = _currentEmbeddedDiffViewer.CanHandleIgnoreProperties ?
					SystemColors.WindowText : SystemColors.GrayText;

				_additionsItem.Text = string.Format(Properties.Resources.AdditionsCount, _currentEmbeddedDiffViewer.AdditionsCount);
				_deletionsItem.Text = string.Format(Properties.Resources.DeletionsCount, _currentEmbeddedDiffViewer.DeletionsCount);
				_changesItem.Text = string.Format(Properties.Resources.ChangesCount, _currentEmbeddedDiffViewer.ChangesCount);
			}
		}

		private void _nextDiffButton_Activate(object sender, EventArgs e)
		{
			_currentEmbeddedDiffViewer.NextDiff();
			// Refreshes the buttons at once instead of waiting for the next timer tick.
			timer1_Tick(this, EventArgs.Empty);
		}

		private void _previousDiffButton_Activate(object sender, EventArgs e)
		{
			_currentEmbeddedDiffViewer.PreviousDiff();
			timer1_Tick(this, EventArgs.Empty);
		}

		private void _acceptPropDiffButton_Activate(object sender, EventArgs e)
		{
			HandleModification(_currentEmbeddedDiffViewer.AcceptProperties);
		}

		private void _acceptDiffBlockButton_Activate(object sender, EventArgs e)
		{
			HandleModification(_currentEmbeddedDiffViewer.AcceptBlock);
		}

		private void _acceptSingleDiffButton_Activate(object sender, EventArgs e)
		{
			HandleModification(_currentEmbeddedDiffViewer.AcceptSingle);
		}

		/// <summary>
		/// Runs an accept action only if the manager grants this view the modification right;
		/// otherwise nothing happens.
		/// </summary>
		void HandleModification(Action action)
		{
			if (DiffViewManager.Instance.RequestModification(this))
			{
				action();
				timer1_Tick(this, EventArgs.Empty);
				// If the viewer is no longer dirty after the action, the right is released so
				// another view can modify.
				if (!IsDirty())
				{
					DiffViewManager.Instance.ReleaseModification(this);
				}
			}
		}

		/// <summary>
		/// The button toggles itself on click before this runs. If there is no viewer, or the
		/// commit prompt is cancelled, the toggle is undone. The resulting state is saved as the
		/// option either way.
		/// </summary>
		private void _opposeChangesButton_Activate(object sender, EventArgs e)
		{
			if (_currentEmbeddedDiffViewer != null && MaybeCommitChanges(true))
			{
				_currentEmbeddedDiffViewer.UpdateContents(_opposeChangesButton.Checked);
			}
			else
			{
				_opposeChangesButton.Checked = !_opposeChangesButton.Checked;
			}
			OptionsHelper.OpposeChanges = _opposeChangesButton.Checked;
		}

		/// <summary>
		/// Opens the object pair selected in the project tree in its own view, or activates an
		/// existing view whose instance data matches the pair.
		/// </summary>
		private void _forwardToObjectButton_Activate(object sender, EventArgs e)
		{
			if (_currentEmbeddedDiffViewer != null && _currentEmbeddedDiffViewer is ProjectDiffView)
			{
				int nLeftProjectHandle;
				Guid leftObjectGuid;
				int nRightProjectHandle;
				Guid rightObjectGuid;
				AcceptState acceptState;

				if (((ProjectDiffView)_currentEmbeddedDiffViewer).
					GetForwardToObjectTarget(out nLeftProjectHandle, out leftObjectGuid, out nRightProjectHandle,
					out rightObjectGuid, out acceptState))
				{
					IFrame5 f = APEnvironment.Engine.Frame as IFrame5;
					IView viewDiff = f == null ? null : f.GetViews().Where(p => p is IDiffView).FirstOrDefault(q =>
							f.GetViewInfo(q).InstanceData == Common.
								GetInstanceDataString(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid));
					if (viewDiff != null)
					{
						APEnvironment.Engine.Frame.ActiveView = viewDiff;
					}
					else
					{
						// Labels take the form "object name @ side label".
						string stLeftLabel = String.Format("{0} @ {1}",
							APEnvironment.ObjectMgr.GetMetaObjectStub(nLeftProjectHandle, leftObjectGuid).Name,
							((ProjectDiffView)_currentEmbeddedDiffViewer).LeftLabel);
						string stRightLabel = String.Format("{0} @ {1}",
							APEnvironment.ObjectMgr.GetMetaObjectStub(nRightProjectHandle, rightObjectGuid).Name,
							((ProjectDiffView)_currentEmbeddedDiffViewer).RightLabel);
						DisplayTwoObjectsNonExclusive(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid,
							_bIgnoreWhitespace, _bIgnoreComments, _bIgnoreProperties, _opposeChangesButton.Checked,
							stLeftLabel, stRightLabel);
					}
				}
			}
		}

		private void _backToProjectDiffButton_Activate(object sender, EventArgs e)
		{
			if (DiffViewManager.Instance.ProjectDiffView != null)
			{
				APEnvironment.Engine.Frame.ActiveView = DiffViewManager.Instance.ProjectDiffView;
			}
		}

		/// <summary>
		/// Acts only when projectHandle is the left project; any other handle returns true. The
		/// result is true when closing may go on.
		/// </summary>
		public bool CommitChanges(int projectHandle, bool duringProjectClose, bool allowCancel)
		{
			if (_leftProject != null && _leftProject.ProjectHandle == projectHandle)
			{
				bool bCancel = MaybeCommitChanges(allowCancel);
				// During a project close, the view is closed after the commit, with _duringClose
				// stopping a second prompt in OnViewClosing.
				if (bCancel && duringProjectClose)
				{
					// When a project is closing we need to "commit changes" automatically. This anyway
					// is not a normal commit, but finishes/aborts the comparing. So we close the
					// DiffView with this project...
					_duringClose = true;
					APEnvironment.Engine.Frame.CloseView(this);
				}
				return bCancel;
			}
			return true;
		}

		/// <summary>
		/// Asks the frame for a diff view keyed by the instance data string of the pair, then fills
		/// it. The caption is updated afterwards because it depends on the object name set in
		/// DisplayTwoObjects.
		/// </summary>
		private void OpenEmbeddedDiffView(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid,
			bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, bool bOpposeChanges, string stLeftLabel, string stRightLabel)
		{
			IDiffView diffView =
				(IDiffView)APEnvironment.Engine.Frame.OpenView(
				Common.GUID_DIFFVIEWFACTORY, Common.GetInstanceDataString(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid));
			if (diffView != null)
			{
				diffView.DisplayTwoObjects(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid,
					bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, bOpposeChanges, stLeftLabel, stRightLabel);
				diffView.Control.Focus();
				APEnvironment.Engine.Frame.UpdateCaption(diffView);
			}
		}


		/// <summary>
		/// Compare two objects, so that one can work with children, like methods, properties, gvl variables.
		/// This method opens in a non exclusive way, so that multiple diffs can be open.
		/// </summary>
		public void DisplayTwoObjectsNonExclusive(int nLeftProjectHandle, Guid leftObjectGuid,
			int nRightProjectHandle, Guid rightObjectGuid,
			bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, bool bOpposeChanges,
			string stLeftLabel, string stRightLabel)
		{
			_bIgnoreWhitespace = bIgnoreWhitespace;
			_bIgnoreComments = bIgnoreComments;
			_bIgnoreProperties = bIgnoreProperties;

			Exception ex = APEnvironment.Engine.CheckObjectAccess(nLeftProjectHandle, leftObjectGuid, ObjectPermissionKind.Reading);
			if (ex != null)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
				return;
			}

			ex = APEnvironment.Engine.CheckObjectAccess(nRightProjectHandle, rightObjectGuid, ObjectPermissionKind.Reading);
			if (ex != null)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
				return;
			}

			IMetaObjectStub mosLeft = APEnvironment.ObjectMgr.GetMetaObjectStub(nLeftProjectHandle, leftObjectGuid);
			IMetaObjectStub mosRight = APEnvironment.ObjectMgr.GetMetaObjectStub(nRightProjectHandle, rightObjectGuid);
			// Same type-match rule as in DisplayTwoObjects; the two copies must stay the same.
			bool bObjTypesEqual = mosLeft.ObjectType == mosRight.ObjectType &&
				(mosLeft.EmbeddedObjectTypes != null) == (mosRight.EmbeddedObjectTypes != null) &&
				(mosLeft.EmbeddedObjectTypes == null || mosLeft.EmbeddedObjectTypes.Length == mosRight.EmbeddedObjectTypes.Length);
			if (bObjTypesEqual)
			{
				if (mosLeft.EmbeddedObjectTypes != null)
				{
					for (int i = 0; i < mosLeft.EmbeddedObjectTypes.Length; ++i)
					{
						if (mosLeft.EmbeddedObjectTypes[i] != mosRight.EmbeddedObjectTypes[i])
						{
							bObjTypesEqual = false;
							break;
						}
					}
				}
			}
			if (!bObjTypesEqual)
			{
				bool bDoShowMessage = false;
				if (APEnvironment.Engine.OEMCustomization.HasValue("ProjectCompare", "OmitMessage_CannotCompareDifferentObjectTypes"))
				{
					bDoShowMessage = APEnvironment.Engine.OEMCustomization.GetBoolValue("ProjectCompare", "OmitMessage_CannotCompareDifferentObjectTypes");
				}
				if (!bDoShowMessage)
				{
					APEnvironment.Engine.MessageService.Error(Properties.Resources.CannotCompareDifferentObjectTypes);
				}
				return;
			}

			OpenEmbeddedDiffView(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid,
				_bIgnoreWhitespace, _bIgnoreComments, _bIgnoreProperties, bOpposeChanges, stLeftLabel, stRightLabel);
		}

		public IEmbeddedDiffViewer CurrentEmbeddedDiffViewer
		{
			get
			{
				return _currentEmbeddedDiffViewer;
			}
		}

		/// <summary>
		/// The read-only banner, or null when none is shown.
		/// </summary>
		LinkLabel _lbReadOnly = null;

		/// <summary>
		/// Removes any existing banner first, so there is at most one. The link is wired only if a
		/// modifiable view exists at this moment.
		/// </summary>
		void AddReadOnlyLabel()
		{
			if (_lbReadOnly != null) RemoveReadOnlyLabel();
			this._lbReadOnly = new System.Windows.Forms.LinkLabel();
			this._lbReadOnly.Text = Properties.Resources.ReadOnlyText;
			this._lbReadOnly.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._lbReadOnly.AutoEllipsis = true;
			this._lbReadOnly.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this._lbReadOnly.Height = 32;
			this._lbReadOnly.Dock = System.Windows.Forms.DockStyle.Top;
			this._lbReadOnly.ForeColor = System.Drawing.Color.FromArgb(0x9F, 0x60, 0x00);
			this._lbReadOnly.BackColor = System.Drawing.Color.FromArgb(0xFE, 0xEF, 0xB3);
			if (DiffViewManager.Instance.ModifiableDiffView != null)
			{
				this._lbReadOnly.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnReadOnlyLinkClicked);
			}
			this._hostPanel.Controls.Add(this._lbReadOnly);
		}

		/// <summary>
		/// Activates the view that currently holds the modification right.
		/// </summary>
		private void OnReadOnlyLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (DiffViewManager.Instance.ModifiableDiffView != null)
			{
				APEnvironment.Engine.Frame.ActiveView = DiffViewManager.Instance.ModifiableDiffView;
			}
		}

		/// <summary>
		/// Safe to call when no banner is shown; the field always ends up null.
		/// </summary>
		void RemoveReadOnlyLabel()
		{
			if (_lbReadOnly != null)
			{
				this._hostPanel.Controls.Remove(this._lbReadOnly);
				this._lbReadOnly.LinkClicked -= OnReadOnlyLinkClicked;
			}
			_lbReadOnly = null;
		}

		bool _bDuringVisibleChanged = false;

		/// <summary>
		/// When a project comparison becomes visible while the accept state is null or SetAccept,
		/// it is rebuilt so that changes made in object views appear. The same projects are passed
		/// in, so nothing is unloaded.
		/// </summary>
		public void OnVisibilityChanged(bool bVisible)
		{
			var ed = CurrentEmbeddedDiffViewer as IEmbeddedDiffViewer2;
			if (CurrentEmbeddedDiffViewer is ProjectDiffView && bVisible && 
				(ed.CurrentAcceptState == null || ed.CurrentAcceptState == AcceptState.SetAccept))
			{
				// Prevents a nested rebuild if another notification arrives while
				// DisplayTwoProjects is running.
				if (!_bDuringVisibleChanged)
				{
					_bDuringVisibleChanged = true;
					this.DisplayTwoProjects(_leftProject, _rightProject, _bIgnoreWhitespace, _bIgnoreComments, _bIgnoreProperties);
					_bDuringVisibleChanged = false;
				}
			}
		}

		public void EnableVisibilityChangeNotification()
		{

		}

		/// <summary>
		/// Accepts and releases the modification right without a prompt, with _bDuringAccept set so
		/// the guards let the writes through.
		/// </summary>
		public void ApplyAcceptionsSilently()
		{
			if (_currentEmbeddedDiffViewer != null)
			{
				try
				{
					_bDuringAccept = true;
					_currentEmbeddedDiffViewer.Finish(true);
					DiffViewManager.Instance.ReleaseModification(this);
				}
				finally
				{
					_bDuringAccept = false;
				}
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container owns the polling timer, so disposing it stops the polling.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private System.Windows.Forms.Label _rightLabel;
		private System.Windows.Forms.Label _leftLabel;
		private TD.SandBar.ToolBar _toolBar;
		private TD.SandBar.ButtonItem _backToProjectDiffButton;
		private TD.SandBar.StatusBar statusBar1;
		private TD.SandBar.StatusBarItem _ignoreWhitespaceItem;
		private TD.SandBar.StatusBarItem _ignoreCommentsItem;
		private TD.SandBar.StatusBarItem _ignorePropertiesItem;
		private TD.SandBar.StatusBarItem _additionsItem;
		private TD.SandBar.StatusBarItem _deletionsItem;
		private TD.SandBar.StatusBarItem _changesItem;
		private TD.SandBar.ButtonItem _opposeChangesButton;
		private TD.SandBar.ButtonItem _nextDiffButton;
		private TD.SandBar.ButtonItem _previousDiffButton;
		private TD.SandBar.ButtonItem _acceptSingleDiffButton;
		private TD.SandBar.ButtonItem _acceptDiffBlockButton;
		/// <summary>
		/// Holds only the current embedded control and, when shown, the read-only banner.
		/// </summary>
		private System.Windows.Forms.Panel _hostPanel;
		private System.ComponentModel.IContainer components;
		private TD.SandBar.ButtonItem _forwardToObjectButton;
		private TD.SandBar.ButtonItem _acceptPropDiffButton;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiffView));
			this._rightLabel = new System.Windows.Forms.Label();
			this._leftLabel = new System.Windows.Forms.Label();
			this._ignoreWhitespaceItem = new TD.SandBar.StatusBarItem();
			this._ignoreCommentsItem = new TD.SandBar.StatusBarItem();
			this._ignorePropertiesItem = new TD.SandBar.StatusBarItem();
			this._toolBar = new TD.SandBar.ToolBar();
			this._backToProjectDiffButton = new TD.SandBar.ButtonItem();
			this._forwardToObjectButton = new TD.SandBar.ButtonItem();
			this._nextDiffButton = new TD.SandBar.ButtonItem();
			this._previousDiffButton = new TD.SandBar.ButtonItem();
			this._acceptDiffBlockButton = new TD.SandBar.ButtonItem();
			this._acceptSingleDiffButton = new TD.SandBar.ButtonItem();
			this._acceptPropDiffButton = new TD.SandBar.ButtonItem();
			this._opposeChangesButton = new TD.SandBar.ButtonItem();
			this.statusBar1 = new TD.SandBar.StatusBar();
			this._additionsItem = new TD.SandBar.StatusBarItem();
			this._deletionsItem = new TD.SandBar.StatusBarItem();
			this._changesItem = new TD.SandBar.StatusBarItem();
			this._hostPanel = new System.Windows.Forms.Panel();
			TD.SandBar.StatusBarItem statusBarItem1 = new TD.SandBar.StatusBarItem();
			System.Windows.Forms.Panel panel1 = new System.Windows.Forms.Panel();
			TD.SandBar.StatusBar statusBar2 = new TD.SandBar.StatusBar();
			TD.SandBar.StatusBarItem statusBarItem2 = new TD.SandBar.StatusBarItem();
			System.Windows.Forms.Timer timer1 = new System.Windows.Forms.Timer(this.components);
			panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// statusBarItem1
			// 
			statusBarItem1.MinimumSize = 150;
			resources.ApplyResources(statusBarItem1, "statusBarItem1");
			// 
			// panel1
			// 
			panel1.Controls.Add(this._rightLabel);
			panel1.Controls.Add(this._leftLabel);
			resources.ApplyResources(panel1, "panel1");
			panel1.Name = "panel1";
			// 
			// _rightLabel
			// 
			this._rightLabel.AutoEllipsis = true;
			this._rightLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this._rightLabel, "_rightLabel");
			this._rightLabel.Name = "_rightLabel";
			// 
			// _leftLabel
			// 
			this._leftLabel.AutoEllipsis = true;
			this._leftLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this._leftLabel, "_leftLabel");
			this._leftLabel.Name = "_leftLabel";
			// 
			// statusBar2
			// 
			resources.ApplyResources(statusBar2, "statusBar2");
			statusBar2.Guid = new System.Guid("3dec3fce-5e79-4392-91b7-2b4bd4afb2ab");
			statusBar2.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            statusBarItem2,
            this._ignoreWhitespaceItem,
            this._ignoreCommentsItem,
            this._ignorePropertiesItem});
			statusBar2.Name = "statusBar2";
			statusBar2.OwnerForm = null;
			// 
			// statusBarItem2
			// 
			statusBarItem2.MinimumSize = 150;
			resources.ApplyResources(statusBarItem2, "statusBarItem2");
			// 
			// _ignoreWhitespaceItem
			// 
			this._ignoreWhitespaceItem.MinimumSize = 0;
			resources.ApplyResources(this._ignoreWhitespaceItem, "_ignoreWhitespaceItem");
			// 
			// _ignoreCommentsItem
			// 
			this._ignoreCommentsItem.MinimumSize = 0;
			resources.ApplyResources(this._ignoreCommentsItem, "_ignoreCommentsItem");
			// 
			// _ignorePropertiesItem
			// 
			this._ignorePropertiesItem.MinimumSize = 0;
			resources.ApplyResources(this._ignorePropertiesItem, "_ignorePropertiesItem");
			// 
			// timer1
			// 
			timer1.Enabled = true;
			timer1.Interval = 250;
			timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// _toolBar
			// 
			this._toolBar.Guid = new System.Guid("0bf856f4-8a77-43b8-972b-5a6dd405802f");
			this._toolBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this._backToProjectDiffButton,
            this._forwardToObjectButton,
            this._nextDiffButton,
            this._previousDiffButton,
            this._acceptDiffBlockButton,
            this._acceptSingleDiffButton,
            this._acceptPropDiffButton,
            this._opposeChangesButton});
			resources.ApplyResources(this._toolBar, "_toolBar");
			this._toolBar.Name = "_toolBar";
			this._toolBar.Renderer = new TD.SandBar.WhidbeyRenderer();
			// 
			// _backToProjectDiffButton
			// 
			this._backToProjectDiffButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_backToProjectDiffButton.Icon")));
			resources.ApplyResources(this._backToProjectDiffButton, "_backToProjectDiffButton");
			this._backToProjectDiffButton.Activate += new System.EventHandler(this._backToProjectDiffButton_Activate);
			// 
			// _forwardToObjectButton
			// 
			this._forwardToObjectButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_forwardToObjectButton.Icon")));
			resources.ApplyResources(this._forwardToObjectButton, "_forwardToObjectButton");
			this._forwardToObjectButton.Activate += new System.EventHandler(this._forwardToObjectButton_Activate);
			// 
			// _nextDiffButton
			// 
			this._nextDiffButton.BeginGroup = true;
			this._nextDiffButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_nextDiffButton.Icon")));
			resources.ApplyResources(this._nextDiffButton, "_nextDiffButton");
			this._nextDiffButton.Activate += new System.EventHandler(this._nextDiffButton_Activate);
			// 
			// _previousDiffButton
			// 
			this._previousDiffButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_previousDiffButton.Icon")));
			resources.ApplyResources(this._previousDiffButton, "_previousDiffButton");
			this._previousDiffButton.Activate += new System.EventHandler(this._previousDiffButton_Activate);
			// 
			// _acceptDiffBlockButton
			// 
			this._acceptDiffBlockButton.BeginGroup = true;
			this._acceptDiffBlockButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_acceptDiffBlockButton.Icon")));
			resources.ApplyResources(this._acceptDiffBlockButton, "_acceptDiffBlockButton");
			this._acceptDiffBlockButton.Activate += new System.EventHandler(this._acceptDiffBlockButton_Activate);
			// 
			// _acceptSingleDiffButton
			// 
			this._acceptSingleDiffButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_acceptSingleDiffButton.Icon")));
			resources.ApplyResources(this._acceptSingleDiffButton, "_acceptSingleDiffButton");
			this._acceptSingleDiffButton.Activate += new System.EventHandler(this._acceptSingleDiffButton_Activate);
			// 
			// _acceptPropDiffButton
			// 
			this._acceptPropDiffButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_acceptPropDiffButton.Icon")));
			resources.ApplyResources(this._acceptPropDiffButton, "_acceptPropDiffButton");
			this._acceptPropDiffButton.Activate += new System.EventHandler(this._acceptPropDiffButton_Activate);
			// 
			// _opposeChangesButton
			// 
			this._opposeChangesButton.AutoToggle = TD.SandBar.AutoToggleType.CheckOnClick;
			this._opposeChangesButton.BeginGroup = true;
			this._opposeChangesButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_opposeChangesButton.Icon")));
			resources.ApplyResources(this._opposeChangesButton, "_opposeChangesButton");
			this._opposeChangesButton.Activate += new System.EventHandler(this._opposeChangesButton_Activate);
			// 
			// statusBar1
			// 
			resources.ApplyResources(this.statusBar1, "statusBar1");
			this.statusBar1.Guid = new System.Guid("3887c9f2-488b-43d9-8728-ed08269c294d");
			this.statusBar1.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            statusBarItem1,
            this._additionsItem,
            this._deletionsItem,
            this._changesItem});
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.OwnerForm = null;
			// 
			// _additionsItem
			// 
			this._additionsItem.ForeColor = System.Drawing.Color.Green;
			this._additionsItem.MinimumSize = 0;
			resources.ApplyResources(this._additionsItem, "_additionsItem");
			// 
			// _deletionsItem
			// 
			this._deletionsItem.ForeColor = System.Drawing.Color.Blue;
			this._deletionsItem.MinimumSize = 0;
			resources.ApplyResources(this._deletionsItem, "_deletionsItem");
			// 
			// _changesItem
			// 
			this._changesItem.ForeColor = System.Drawing.Color.Red;
			this._changesItem.MinimumSize = 0;
			resources.ApplyResources(this._changesItem, "_changesItem");
			// 
			// _hostPanel
			// 
			resources.ApplyResources(this._hostPanel, "_hostPanel");
			this._hostPanel.Name = "_hostPanel";
			// 
			// DiffView
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._hostPanel);
			this.Controls.Add(statusBar2);
			this.Controls.Add(panel1);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this._toolBar);
			this.Name = "DiffView";
			panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}

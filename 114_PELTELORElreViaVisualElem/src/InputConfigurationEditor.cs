/*
 * Edits the input actions of one event of a visual element in a dialog: one tree offers action
 * factories, the other holds the configured actions in order, and a panel shows the edit control
 * of the chosen action. ElementToConfigure and ConfigurationEvent must be set before InputActions,
 * which filters with both. InputActions must be set before ConfiguredInputActions, which can only
 * match actions to factories it registered. Each factory's control is cached and reused, so
 * handlers save the panel into its action before changing it. Factories may be withdrawn or
 * re-offered as actions are added or removed, and OK validates and commits.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.VisualElem   
{	
	/// <summary>
	/// Summary description for InputConfigurationEditor.
	/// </summary>
	[global::PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core_Visualization.chm::/_visu_dlg_input_configuration.htm")]
	[global::PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core_Visualization.chm::/input_configuration.htm")]
	public class InputConfigurationEditor : System.Windows.Forms.Form
	{
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvAvailableActions;
		private System.Windows.Forms.Panel _pnConfiguration;
		private System.Windows.Forms.Label _lblAction;
		private System.Windows.Forms.Label _lblEvent;
		private System.Windows.Forms.Button _btnAdd;
		private System.Windows.Forms.Button _btnRemove;
		private System.Windows.Forms.Button _btnOk;
		private System.Windows.Forms.Button _btnCancel;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvSelectedActions;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		public InputConfigurationEditor()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Both trees get one column that uses the icon-and-label renderer and is not editable,
			// so each node's only cell shows a factory icon and name.
			_ttvAvailableActions.Columns.Add( string.Empty, -1, HorizontalAlignment.Left );
			_ttvAvailableActions.SetColumnRenderer( 0, IconLabelTreeTableViewRenderer.NormalString );
			_ttvAvailableActions.SetColumnEditable( 0, false );
			_ttvAvailableActions.SetColumnEditor( 0, IconTextBoxTreeTableViewEditor.TextBox );
			
			_ttvSelectedActions.Columns.Add( string.Empty, -1, HorizontalAlignment.Left );
			_ttvSelectedActions.SetColumnRenderer( 0, IconLabelTreeTableViewRenderer.NormalString );
			_ttvSelectedActions.SetColumnEditable( 0, false );
			_ttvSelectedActions.SetColumnEditor( 0, IconTextBoxTreeTableViewEditor.TextBox );
		}

		/// <summary>
		/// The event name is kept only as the event label's text and is passed to each factory's
		/// IsAvailable, so it must be set before InputActions.
		/// </summary>
		public string ConfigurationEvent
		{
			get
			{
				return _lblEvent.Text;
			}
			set
			{
				_lblEvent.Text = value;
			}
		}

		/// <summary>
		/// Available InputActions
		/// </summary>
		public IInputActionFactory[] InputActions
		{
			// Copies the values of the node-to-factory table, so there is one entry per registered
			// node in either tree rather than one per factory, in the Hashtable's own order.
			get
			{
				IInputActionFactory[] actions = new IInputActionFactory[_htInputActionFactories.Count];
				_htInputActionFactories.Values.CopyTo(actions, 0);
				return actions;
			}
			set
			{
				if(value == null)
					throw new ArgumentNullException("InputActions");

				// Only the tree nodes are cleared; the node tables and the factory map keep any
				// earlier entries.
				_ttvAvailableActions.Nodes.Clear();
				_ttvSelectedActions.Nodes.Clear();
					
				// Call given factory's Create-methods and visualize "product-type".
				foreach(IInputActionFactory factory in value)
				{
					// Factories unavailable for this element and event are neither registered nor
					// listed.
					if (!factory.IsAvailable(_elemToConf, this.ConfigurationEvent))
						continue;

					// Registered before the compatibility check, so a factory hidden as
					// incompatible can still be matched to existing actions in
					// ConfiguredInputActions and re-offered once actions are removed.
					_actionFactoryMap.AddFactory(factory);

					// Lazy sequence of every action on every event of the element; it is empty
					// when the element is not an IVisualElem8.
					IEnumerable<IInputAction> allConfiguredActions = GetAllConfiguredInputActionsFlat(_elemToConf as IVisualElem8);

					// The negation applies to the nullable result, so only an IInputActionFactory3
					// that reports incompatibility is skipped; a plain factory gives null, then
					// false, and is listed.
					if (!(factory as IInputActionFactory3)?.IsCompatibleWith(allConfiguredActions) ?? false)
						continue;

					TTVAvailableActionsAdd(factory);
				}

				// Select first entry, if any.
				if(_ttvAvailableActions.Nodes.Count > 0)
				{
					// The first available node is selected and focused, and its factory's
					// description becomes the tree's tooltip.
					_ttvAvailableActions.Nodes[0].Selected = true;

					_ttvAvailableActions.Nodes[0].Focus(0);
						
					IInputActionFactory curFactory = (IInputActionFactory)_htInputActionFactories[_ttvAvailableActions.Nodes[0]];

					if (curFactory != null)
					{
						_ToolTip.SetToolTip(_ttvAvailableActions, curFactory.Description);
					}
				}
			}
		}

		/// <summary>
		/// Walks events, then their actions, in order; nothing runs until the caller enumerates, so
		/// each enumeration reads the element's current state.
		/// </summary>
		private IEnumerable<IInputAction> GetAllConfiguredInputActionsFlat(IVisualElem8 ve)
		{
			if (ve != null)
			{
				foreach (IInputEvent inputEvent in ve.InputEvents)
				{
					foreach (IInputAction inputAction in inputEvent.Actions)
					{
						yield return inputAction;
					}
				}
			}
		}

		public IInputAction[] ConfiguredInputActions
		{
			get
			{
				// The OK button carries DialogResult.OK, but the OK handler resets the result to
				// None whenever validation or anything else fails, so OK here means a successful
				// commit.
				if (this.DialogResult == DialogResult.OK)
					return _committedActions;
				else
					return _originalConfiguredActions;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("ConfiguredInputActions");

				// Keeps its own copy of the caller's array, returned when the dialog is not
				// confirmed; the action objects themselves are shared, not copied.
				_originalConfiguredActions = new IInputAction[value.Length];
				value.CopyTo(_originalConfiguredActions, 0);

				foreach (IInputAction action in value)
				{
					// Actions whose runtime type has no registered factory, or whose factory is
					// unavailable, are not shown and so are absent from the array OK commits.
					IInputActionFactory factory = _actionFactoryMap[action];

					if (factory != null)
					{
						if (!factory.IsAvailable(_elemToConf, this.ConfigurationEvent))
							continue;

						// The tree and edit controls change the clone, leaving the originals as
						// they were until a commit; the clone also joins the compatibility list.
						IInputAction actionClone = (IInputAction)action.Clone();
						_allCurrentlyConfiguredActions.Add(actionClone);

						TreeTableViewNode node = this.CreateNodeByFactory(factory, actionClone);
						System.Diagnostics.Debug.Assert(node != null);

						_ttvSelectedActions.Nodes.Add(node);
					}
				}
			}
		}
		
		public IVisualElem ElementToConfigure
		{
			get
			{
				return _elemToConf;
			}
			set
			{
				_elemToConf = value;
			}
		}

		/// <summary>
		/// Adds the actions of every other event of the element to the compatibility list used when
		/// actions are added or removed here; elements that are not IVisualElem8 add nothing.
		/// Events named currEventName are excluded, since the current event's clones enter the list
		/// through ConfiguredInputActions.
		/// </summary>
		public void AddOtherConfiguredInputs(IVisualElem ve, string currEventName)
		{
			if (ve is IVisualElem8 visElem8)
			{
				foreach (IInputEvent inputEvent in visElem8.InputEvents
					.Where(inputEvent => inputEvent.EventName != currEventName))
						_allCurrentlyConfiguredActions.AddRange(inputEvent.Actions);
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Form Designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputConfigurationEditor));
			this._ttvAvailableActions = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._ttvSelectedActions = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._pnConfiguration = new System.Windows.Forms.Panel();
			this._lblAction = new System.Windows.Forms.Label();
			this._lblEvent = new System.Windows.Forms.Label();
			this._btnAdd = new System.Windows.Forms.Button();
			this._btnRemove = new System.Windows.Forms.Button();
			this._btnOk = new System.Windows.Forms.Button();
			this._btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _ttvAvailableActions
			// 
			this._ttvAvailableActions.AllowColumnReorder = false;
			resources.ApplyResources(this._ttvAvailableActions, "_ttvAvailableActions");
			this._ttvAvailableActions.AutoRestoreSelection = false;
			this._ttvAvailableActions.BackColor = System.Drawing.SystemColors.Window;
			this._ttvAvailableActions.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ttvAvailableActions.DoNotShrinkColumnsAutomatically = false;
			this._ttvAvailableActions.ForceFocusOnClick = false;
			this._ttvAvailableActions.GridLines = false;
			this._ttvAvailableActions.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._ttvAvailableActions.ImmediateEdit = false;
			this._ttvAvailableActions.Indent = 20;
			this._ttvAvailableActions.KeepColumnWidthsAdjusted = true;
			this._ttvAvailableActions.Model = null;
			this._ttvAvailableActions.MultiSelect = true;
			this._ttvAvailableActions.Name = "_ttvAvailableActions";
			this._ttvAvailableActions.NoSearchStrings = false;
			this._ttvAvailableActions.OnlyWhenFocused = false;
			this._ttvAvailableActions.OpenEditOnDblClk = false;
			this._ttvAvailableActions.ReadOnly = false;
			this._ttvAvailableActions.Scrollable = true;
			this._ttvAvailableActions.ShowLines = false;
			this._ttvAvailableActions.ShowPlusMinus = false;
			this._ttvAvailableActions.ShowRootLines = false;
			this._ttvAvailableActions.ToggleOnDblClk = false;
			this._ttvAvailableActions.SelectionChanged += new System.EventHandler(this._ttvAvailableActions_SelectionChanged);
			this._ttvAvailableActions.DoubleClick += new System.EventHandler(this._ttvAvailableActions_DoubleClick);
			// 
			// _ttvSelectedActions
			// 
			this._ttvSelectedActions.AllowColumnReorder = false;
			resources.ApplyResources(this._ttvSelectedActions, "_ttvSelectedActions");
			this._ttvSelectedActions.AutoRestoreSelection = false;
			this._ttvSelectedActions.BackColor = System.Drawing.SystemColors.Window;
			this._ttvSelectedActions.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ttvSelectedActions.DoNotShrinkColumnsAutomatically = false;
			this._ttvSelectedActions.ForceFocusOnClick = false;
			this._ttvSelectedActions.GridLines = false;
			this._ttvSelectedActions.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._ttvSelectedActions.ImmediateEdit = false;
			this._ttvSelectedActions.Indent = 20;
			this._ttvSelectedActions.KeepColumnWidthsAdjusted = true;
			this._ttvSelectedActions.Model = null;
			this._ttvSelectedActions.MultiSelect = true;
			this._ttvSelectedActions.Name = "_ttvSelectedActions";
			this._ttvSelectedActions.NoSearchStrings = false;
			this._ttvSelectedActions.OnlyWhenFocused = false;
			this._ttvSelectedActions.OpenEditOnDblClk = false;
			this._ttvSelectedActions.ReadOnly = false;
			this._ttvSelectedActions.Scrollable = true;
			this._ttvSelectedActions.ShowLines = false;
			this._ttvSelectedActions.ShowPlusMinus = false;
			this._ttvSelectedActions.ShowRootLines = false;
			this._ttvSelectedActions.ToggleOnDblClk = false;
			this._ttvSelectedActions.SelectionChanged += new System.EventHandler(this._ttvSelectedActions_SelectionChanged);
			this._ttvSelectedActions.DoubleClick += new System.EventHandler(this._ttvSelectedActions_DoubleClick);
			// 
			// _pnConfiguration
			// 
			resources.ApplyResources(this._pnConfiguration, "_pnConfiguration");
			this._pnConfiguration.Name = "_pnConfiguration";
			// 
			// _lblAction
			// 
			resources.ApplyResources(this._lblAction, "_lblAction");
			this._lblAction.BackColor = System.Drawing.Color.DarkGray;
			this._lblAction.ForeColor = System.Drawing.Color.White;
			this._lblAction.Name = "_lblAction";
			this._lblAction.UseMnemonic = false;
			// 
			// _lblEvent
			// 
			resources.ApplyResources(this._lblEvent, "_lblEvent");
			this._lblEvent.BackColor = System.Drawing.Color.DarkGray;
			this._lblEvent.ForeColor = System.Drawing.Color.White;
			this._lblEvent.Name = "_lblEvent";
			this._lblEvent.UseMnemonic = false;
			// 
			// _btnAdd
			// 
			resources.ApplyResources(this._btnAdd, "_btnAdd");
			this._btnAdd.Name = "_btnAdd";
			this._btnAdd.Click += new System.EventHandler(this._btnAdd_Click);
			// 
			// _btnRemove
			// 
			resources.ApplyResources(this._btnRemove, "_btnRemove");
			this._btnRemove.Name = "_btnRemove";
			this._btnRemove.Click += new System.EventHandler(this._btnRemove_Click);
			// 
			// _btnOk
			// 
			resources.ApplyResources(this._btnOk, "_btnOk");
			this._btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btnOk.Name = "_btnOk";
			this._btnOk.Click += new System.EventHandler(this._btnOk_Click);
			// 
			// _btnCancel
			// 
			resources.ApplyResources(this._btnCancel, "_btnCancel");
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.Name = "_btnCancel";
			// 
			// InputConfigurationEditor
			// 
			this.AcceptButton = this._btnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._btnCancel;
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOk);
			this.Controls.Add(this._btnRemove);
			this.Controls.Add(this._btnAdd);
			this.Controls.Add(this._lblEvent);
			this.Controls.Add(this._lblAction);
			this.Controls.Add(this._pnConfiguration);
			this.Controls.Add(this._ttvSelectedActions);
			this.Controls.Add(this._ttvAvailableActions);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InputConfigurationEditor";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Maps the type of an action to the factory that creates it.
		/// </summary>
		private class FactoryByAction
		{
			/// <summary>
			/// Creates one sample action and keys the factory by its runtime type; a later factory
			/// whose product has the same type replaces the earlier one, and a factory whose
			/// product is null is not mapped.
			/// </summary>
			public void AddFactory(IInputActionFactory factory)
			{
				if (factory == null) throw new ArgumentNullException("factory");

				IInputAction product = factory.CreateInputAction();
				if (product != null)
					_htContent[product.GetType()] = factory;
			}

			/// <summary>
			/// Lookup by the action's runtime type; a null action or an unknown type gives null.
			/// </summary>
			public IInputActionFactory this[IInputAction action]
			{
				get
				{
					if (action == null) return null;

					return (IInputActionFactory)_htContent[action.GetType()];
				}
			}

			public IInputActionFactory this[Type type]
			{
				get
				{
					if (type == null) return null;

					return (IInputActionFactory)_htContent[type];
				}
			}

			/// <summary>
			/// Keys are product types; values are factories.
			/// </summary>
			private Hashtable _htContent = new Hashtable();
		}
		/// <summary>
		/// The caller's array as set, returned when the dialog is not confirmed.
		/// </summary>
		private IInputAction[] _originalConfiguredActions = new IInputAction[0];
		/// <summary>
		/// Set only by a successful OK; empty until then.
		/// </summary>
		private IInputAction[] _committedActions = new IInputAction[0];
		/// <summary>
		/// Holds the actions of other events and those configured here; factories judge
		/// compatibility against this list.
		/// </summary>
		private List<IInputAction> _allCurrentlyConfiguredActions = new List<IInputAction>(); // augments add/remove logic within a single connection
		/// <summary>
		/// Maps each tree node to its action, for nodes in both trees; available nodes hold a
		/// template action that is cloned on add.
		/// </summary>
		private Hashtable _htInputActions = new Hashtable();
		/// <summary>
		/// Maps each tree node to its factory, for nodes in both trees.
		/// </summary>
		private Hashtable _htInputActionFactories = new Hashtable();
		/// <summary>
		/// Maps a factory to its node in the available tree; a factory is listed at most once.
		/// </summary>
		private Dictionary<IInputActionFactory, TreeTableViewNode> _availableInputActions = new Dictionary<IInputActionFactory, TreeTableViewNode>();
		private FactoryByAction _actionFactoryMap = new FactoryByAction();
		/// <summary>
		/// One edit control per factory, created on first display and reused for every action of
		/// that factory.
		/// </summary>
		private Dictionary<IInputActionFactory, Control> _controls = new Dictionary<IInputActionFactory, Control>();
		/// <summary>
		/// A single tooltip shared by both trees; its text follows the factory of the first
		/// selected node.
		/// </summary>
		private ToolTip _ToolTip = new ToolTip();
		
		private IVisualElem _elemToConf = null;


		/// <summary>
		/// True once OK has committed a non-empty array; the selection handlers then stop saving
		/// into or reloading the panel. A commit of no actions leaves it false.
		/// </summary>
		private bool AfterOkClick => _committedActions.Length != 0;

		/// <summary>
		/// Creates a new TreeTableViewNode by the given IInputActionFactory.
		/// </summary>
		/// <param name="factory">The node to create will identified later through this factory.</param>
		/// <param name="optConfAction">The action of the node; if null, the factory creates a new one.</param>
		/// <returns>Returns the created TreeTableViewNode.</returns>
		private TreeTableViewNode CreateNodeByFactory(IInputActionFactory factory, IInputAction optConfAction)
		{
			System.Diagnostics.Debug.Assert(factory != null);

			// Small icon as .NET-"Image".
			Image smallIcon = null;
			// The factory's icon handle is converted into a bitmap; without an icon the cell has
			// no image.
			if (factory.SmallIcon != null)
				smallIcon = Bitmap.FromHicon(factory.SmallIcon.Handle);

			// Create a new node.
			TreeTableViewNode node = new TreeTableViewNode();
			node.CellValues.Add(new IconLabelTreeTableViewCellData(smallIcon, factory.Name));
			// Registers the node in both tables, which GetFactoryByNode and GetActionByNode read
			// later.
			_htInputActionFactories[node] = factory;
			if (optConfAction == null)
				_htInputActions[node] = factory.CreateInputAction();
			else
				_htInputActions[node] = optConfAction;

			return node;
		}

		/// <summary>
		/// Clears the panel and action label first, so a null node leaves both empty.
		/// </summary>
		private void ShowControlByNode(TreeTableViewNode node)
		{
			// Erase!
			_pnConfiguration.Controls.Clear();
			_lblAction.Text = string.Empty;
			
			// Abort if no node is given.
			if(node == null)
				return;

			IInputAction action = GetActionByNode(node);
			System.Diagnostics.Debug.Assert(action != null);
			
			ShowControlByAction(action);		
		}

		/// <summary>
		/// This method only adds to the panel, so callers clear it first; the label shows the
		/// factory name even when the control is null.
		/// </summary>
		private void ShowControlByAction(IInputAction action)
		{
			IInputActionFactory factory = _actionFactoryMap[action];
			System.Diagnostics.Debug.Assert(factory != null);

			// Show 'action name'.
			_lblAction.Text = factory.Name;

			// If a control wasn't yet created for this 'action' then create it!
			if (!_controls.ContainsKey(factory))
			{
				// Created and DPI-adapted once per factory; a null control is cached too, and then
				// only the label is shown.
				this._controls[factory] = factory.CreateControl();
				APEnvironment.DpiAdapter.AdaptControl(_controls[factory]);
			}

			// Show control for selected action.
			Control control = _controls[factory];

			if(control != null)
			{
				// The tag tells SaveCurrentControl which action later receives the control's
				// values.
				control.Tag = action;
				GenericVisualElem genericElement = this._elemToConf as GenericVisualElem;
				// A GenericVisualElem element combined with an IInputAction2 action passes project
				// and owner context; every other combination uses the plain Load.
				if (genericElement != null && action is IInputAction2 action2)
				{
					action2.Load(control, genericElement.ProjectHandleFromEditorContext, genericElement.OwningObjectGuid, genericElement);
				}
				else
				{
					action.Load(control, _elemToConf);
				}

				control.Dock = DockStyle.Fill;
				this._pnConfiguration.Controls.Add(control);
			}

		}

		/// <summary>
		/// Writes the panel's control back into the action in its tag. It must run before the panel
		/// is cleared or the shared control is loaded with another action, or those edits are lost;
		/// an empty panel or untagged control does nothing.
		/// </summary>
		private void SaveCurrentControl()
		{
			if(this._pnConfiguration.Controls.Count > 0)
			{
				Control control = this._pnConfiguration.Controls[0];
				if(control != null && control.Tag is IInputAction)
				{
					IInputAction action = (IInputAction)control.Tag;
					System.Diagnostics.Debug.Assert(action != null);
					action.Save(control);
				}
			}
		}

		/// <summary>
		/// Saves the panel, then validates, in the selected tree's order, each action that
		/// implements IValidatableInputAction.
		/// </summary>
		private void _btnOk_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				SaveCurrentControl();
				IInputAction[] alliac = GetAllConfiguredInputActions();
				foreach (IInputAction action in alliac)
				{
					// Checked by the interface's full name through the helper rather than by a
					// cast.
					if (!PELTELOR.ElreVia.Utilities.ReflectionHelper.CheckImplementsInterface(action, typeof(IValidatableInputAction).FullName))
						continue;					
					
					IValidatableInputAction iAction = (IValidatableInputAction)action;
					Control actionControl = GetControlByInputAction(action);
					
					// Only a control already created for the action's factory can be validated;
					// actions whose factory was never shown are skipped.
					if (actionControl == null) 
						continue;
					
					
					string msg = null;
					Control controlWithInvalidInput = null;
					// On the first failure the message, if any, is shown, the failing action is
					// loaded into the panel, the named field is focused, and DialogResult becomes
					// None so the form stays open and nothing is committed.
					if (!iAction.Validate(actionControl, ref msg, ref controlWithInvalidInput))
					{
						if (!string.IsNullOrEmpty(msg))
						{
							APEnvironment.MessageService.Error(msg, "VisualElem_InputConfigOkValidation_Error");
						}
						_pnConfiguration.Controls.Clear();
						ShowControlByAction(iAction);
						if (controlWithInvalidInput != null) controlWithInvalidInput.Focus();
						DialogResult = DialogResult.None;
						return;
					}
				}

				// Reached only when every check passed.
				_committedActions = alliac;
			}
			catch(Exception ex)
			{
				// Any exception is reported and also keeps the dialog open without committing.
				APEnvironment.MessageService.Error(ex.Message, "VisualElem_InputConfigOk_Error");
				DialogResult = DialogResult.None;
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Adds given action and factory to the end of selected actions.
		/// </summary>
		private void AddNodeToSelection(TreeTableViewNode addedAvailableActionNode, IInputActionFactory factory, IInputAction action)
		{
			// Compatibility is updated before the node is created, so the factory may leave the
			// available tree once this action is counted.
			UpdateAvailableActionsNodesOnAdd(addedAvailableActionNode, action);

			#region Add the given factory/action as a node in the node of selected actions.
			// The new node is appended last and becomes the only selection, and the tree gets
			// focus.
			TreeTableViewNode owner = CreateNodeByFactory(factory, action);
			foreach(TreeTableViewNode n in _ttvSelectedActions.SelectedNodes)
				n.Selected = false;

			_ttvSelectedActions.Select();
			_ttvSelectedActions.Nodes.Add(owner);
			owner.Selected = true;
			#endregion
		}

		/// <summary>
		/// Appends the factory's node with a fresh template action and records it, so it can later
		/// be found and removed by factory.
		/// </summary>
		private void TTVAvailableActionsAdd(IInputActionFactory factory)
		{
			// Create a new node.
			TreeTableViewNode node = this.CreateNodeByFactory(factory, null);
			System.Diagnostics.Debug.Assert(node != null);
			_availableInputActions[factory] = node;

			_ttvAvailableActions.Nodes.Add(node);
		}

		/// <summary>
		/// The dictionary throws KeyNotFoundException if the factory is not listed; the node's
		/// entries in the node tables stay.
		/// </summary>
		private void TTVAvailableActionsRemove(IInputActionFactory factory)
		{
			TreeTableViewNode node = _availableInputActions[factory];
			_ttvAvailableActions.Nodes.Remove(node);
			_availableInputActions.Remove(factory);
		}
		
		private bool TTVAvailableActionsContains(IInputActionFactory factory) => _availableInputActions.ContainsKey(factory);

		/// <summary>
		/// Appends the action to the compatibility list, then removes its factory from the
		/// available tree when that factory's IInputActionFactory3 check rejects the new list;
		/// other factories stay offered.
		/// </summary>
		private void UpdateAvailableActionsNodesOnAdd(TreeTableViewNode addedAvailableActionNode, IInputAction action)
		{
			_allCurrentlyConfiguredActions.Add(action);

			IInputActionFactory factory = _actionFactoryMap[action];
			
			if (!(factory as IInputActionFactory3)?.IsCompatibleWith(_allCurrentlyConfiguredActions) ?? false)
				// remove incompatible factories (node = selected available element)
				TTVAvailableActionsRemove(factory);
		}

		/// <summary>
		/// Removes the action from the compatibility list and re-offers its factory at the end of
		/// the available tree when that factory is not an IInputActionFactory3 or accepts the
		/// shorter list, unless it is still listed.
		/// </summary>
		private void UpdateAvailableActionsNodeOnRemove(TreeTableViewNode removedSelectedActionNode)
		{
			IInputAction action = GetActionByNode(removedSelectedActionNode);
			_allCurrentlyConfiguredActions.Remove(action);

			IInputActionFactory factory = _actionFactoryMap[action];
			
			if( ((factory as IInputActionFactory3)?.IsCompatibleWith(_allCurrentlyConfiguredActions) ?? true) && !TTVAvailableActionsContains(factory))
			{
				TTVAvailableActionsAdd(factory);
			}
		}

		/// <summary>
		/// Removes the link from given node to its action and factory.
		/// </summary>
		private void RemoveNodeFromSelection(TreeTableViewNode node)
		{
			if(node == null) throw new ArgumentNullException("node");
			System.Diagnostics.Debug.Assert(_htInputActionFactories.ContainsKey(node) && _htInputActions.ContainsKey(node));
			// Runs first because it reads the node's action from the table that is cleared below.
			UpdateAvailableActionsNodeOnRemove(node);

			// Remove InputActionFactory.
			_htInputActionFactories.Remove(node);

			// Remove InputAction.
			_htInputActions.Remove(node);

			// Remove node itself.
			_ttvSelectedActions.Nodes.Remove(node);
		}

		/// <summary>
		/// Returns with the factory which was registered by the node, otherwise with throws exceptions.
		/// </summary>
		/// <param name="node">Identifies the registered factory.</param>
		/// <returns>The registerd factory.</returns>
		/// <exception>Throws exception if an error occurs.</exception>
		private IInputActionFactory GetFactoryByNode(TreeTableViewNode node)
		{
			if(node == null) throw new ArgumentNullException("node");
			IInputActionFactory factory = (IInputActionFactory)_htInputActionFactories[node];
			if(factory == null) throw new ArgumentOutOfRangeException("node", "No InputActionFactory registered for node");

			return factory;
		}

		/// <summary>
		/// Returns with the action that the given node provides otherwise with throws exceptions.
		/// </summary>
		/// <param name="node">Identifies the action.</param>
		/// <returns>The registerd action.</returns>
		/// <exception>Throws exception if an error occurs.</exception>
		private IInputAction GetActionByNode(TreeTableViewNode node)
		{
			if(node == null) throw new ArgumentNullException("node");
			IInputAction action = (IInputAction)_htInputActions[node];
			if(action == null) throw new ArgumentOutOfRangeException("node", "No InputAction registered for node");

			return action;
		}

		/// <summary>
		/// Returns with all configured actions.
		/// </summary>
		/// <returns>Array of configured actions.</returns>
		private IInputAction[] GetAllConfiguredInputActions()
		{
			// The result follows the order of the selected tree; a node without an action throws.
			ArrayList list = new ArrayList();

			// Collect the action of each selected node.
			foreach(TreeTableViewNode node in _ttvSelectedActions.Nodes)
			{
				list.Add(GetActionByNode(node));
			}

			// Convert ArrayList to Array.
			IInputAction[] actions = new IInputAction[list.Count];
			list.CopyTo(actions);

			return actions;
		}

		/// <summary>
		/// Returns with the control the given action uses.
		/// </summary>
		/// <param name="action">The action identifies the attended control.</param>
		/// <returns>The attended control if any otherwise with null.</returns>
		private Control GetControlByInputAction(IInputAction action)
		{
			// Returns null when the action's type has no factory or that factory's control has not
			// been created yet.
			IInputActionFactory factory = _actionFactoryMap[action];
			if (factory == null) return null;

			// Try to get the control created for the factory.
			Control control = null;
			this._controls.TryGetValue(factory, out control);
			return control;
		}

		#region Events
		/// <summary>
		/// Saves the panel first, then adds a clone of each selected available node's template
		/// action, so the template stays untouched for later adds.
		/// </summary>
		private void _btnAdd_Click(object sender, EventArgs e)
		{
			// Save current control.
			SaveCurrentControl();

			foreach (TreeTableViewNode node in _ttvAvailableActions.SelectedNodes)
			{
				// Add node and action to list.

				IInputActionFactory factory = GetFactoryByNode(node);
				IInputAction action = GetActionByNode(node);

				System.Diagnostics.Debug.Assert(factory != null && action != null);
				
				// Make sure the action is a clone so that we don't change its value in available nodes!
				AddNodeToSelection(node, factory, (IInputAction)action.Clone());
			}
		}

		/// <summary>
		/// Each selected node is unregistered, and re-offering its factory is checked.
		/// </summary>
		private void _btnRemove_Click(object sender, EventArgs e)
		{
			ICollection selectedNodes = _ttvSelectedActions.SelectedNodes;

			foreach(TreeTableViewNode node in selectedNodes)
			{
				RemoveNodeFromSelection(node);
			}
		}

		private void _ttvAvailableActions_SelectionChanged(object sender, System.EventArgs e)
		{
			// After a commit the handler does nothing.
			if (AfterOkClick)
				return;

			TreeTableViewNode currentlySelectedNode = null;		// THE selected one
			if (_ttvAvailableActions.SelectedNodes.Count > 0)
			{
				currentlySelectedNode = _ttvAvailableActions.SelectedNodes[0];

				IInputActionFactory factory = (IInputActionFactory)_htInputActionFactories[currentlySelectedNode];
				System.Diagnostics.Debug.Assert(factory != null);

				_ToolTip.SetToolTip(_ttvAvailableActions, factory.Description);
			}

			// Available nodes never show an edit control; the panel is saved, then emptied.
			SaveCurrentControl();
			_pnConfiguration.Controls.Clear();		// clear all, don't create a controls for arbitrarily selected actions
			_lblAction.Text = string.Empty;
		}

		private void _ttvAvailableActions_DoubleClick(object sender, System.EventArgs e)
		{
			try
			{
				int col;
				TreeTableViewNode node = _ttvAvailableActions.GetFocusedNode(out col);
				// Only a double-click that focused column 0 of a node adds it; errors are reported
				// rather than thrown.
				if(node != null && col == 0)
				{
					// Save current control.
					SaveCurrentControl();

					IInputActionFactory factory = GetFactoryByNode(node);
					IInputAction action = GetActionByNode(node);

					System.Diagnostics.Debug.Assert(factory != null && action != null);

					// Make sure the action is a clone so that we don't change its value in available nodes!
					AddNodeToSelection(node, factory, (IInputAction)action.Clone());
				}
			}
			catch(Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "VisualElem_AvailableActionsDoubleClick_Error");				
			}
		}

		private void _ttvSelectedActions_SelectionChanged(object sender, System.EventArgs e)
		{
			if (AfterOkClick)
				return;

			TreeTableViewNode currentlySelectedNode = null;		// THE selected one
			if (_ttvSelectedActions.SelectedNodes.Count > 0)
			{
				currentlySelectedNode = _ttvSelectedActions.SelectedNodes[0];
				
				IInputActionFactory factory = (IInputActionFactory)_htInputActionFactories[currentlySelectedNode];
				System.Diagnostics.Debug.Assert(factory != null);
				
				_ToolTip.SetToolTip(_ttvSelectedActions, factory.Description);
			}

			// The previous selection's control is saved before the newly selected action is loaded
			// into the panel.
			SaveCurrentControl();

			ShowControlByNode(currentlySelectedNode);		// this shows the control of the currently selected selected node. If none is selected, the panel stays empty.
		}

		private void _ttvSelectedActions_DoubleClick(object sender, System.EventArgs e)
		{
			try
			{
				int col;
				TreeTableViewNode node = _ttvSelectedActions.GetFocusedNode(out col);
				// Double-clicking column 0 of a configured node removes it, the same as the remove
				// button.
				if(node != null && col == 0)
				{
					RemoveNodeFromSelection(node);
				}
			}
			catch(Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "VisualElem_SelectedActionsDoubleClick_Error");				
			}
		}
		#endregion
	}
}

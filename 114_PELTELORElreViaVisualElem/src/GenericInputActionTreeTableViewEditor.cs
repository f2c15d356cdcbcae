using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Generic input action property view editor.
	/// </summary>
	[TypeGuid("{7AB66CFE-0737-4d79-AFA8-C8104C7391B5}")]
	public class GenericInputActionTreeTableViewEditor : PELTELOR.ElreVia.PropertyView.IPropertyViewEditor3
	{
		/// <summary>
		/// Maps the runtime type of each factory's default action to that factory. It is filled
		/// once, when the editor singleton is created.
		/// </summary>
		private static ControlByAction _actionControlMap = null;

		private static IPropertyViewEditor s_inputEditor = null;
		/// <summary>
		/// Returned as the name and description of actions that no factory handles, and of null
		/// actions.
		/// </summary>
		private static string UNDEFINEDACTION = "UndefinedAction";

		/// <summary>
		/// The singleton editor object.
		/// </summary>
		public static PELTELOR.ElreVia.PropertyView.IPropertyViewEditor GenericEditor
		{
			get
			{
				AssureSingletonCreated();
					return s_inputEditor;
			}
		}
		/// <summary>
		/// The guid of the input action editor.
		/// </summary>
		public static Guid Guid
		{
			get
			{
				return ((TypeGuidAttribute) typeof(GenericInputActionTreeTableViewEditor).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
			}
		}

		private static void AssureSingletonCreated()
		{
			if (s_inputEditor == null)
			{
				s_inputEditor = new GenericInputActionTreeTableViewEditor();
				_actionControlMap = new ControlByAction();
				// Factories are registered once. Factories added to the environment later are not
				// seen until the process restarts.
				foreach(IInputActionFactory inputActionFactory in APEnvironment.CreateInputActionFactories())
					_actionControlMap.AddFactory(inputActionFactory);
			}
		}

		/// <summary>
		/// Retrieves the function names.
		/// </summary>
		/// <param name="action"></param>
		/// <returns></returns>
		public static string GetActionName(IInputAction action)
		{
			AssureSingletonCreated();
			IInputActionFactory factory = _actionControlMap.GetFactory(action);
			if(factory != null)
				return factory.Name;
			return UNDEFINEDACTION;
		}

		/// <summary>
		/// Retrieves the description.
		/// </summary>
		/// <param name="action"></param>
		/// <returns></returns>
		public static string GetActionDescription(IInputAction action)
		{
			AssureSingletonCreated();
			IInputActionFactory factory = _actionControlMap.GetFactory(action);
			if(factory != null)
				return factory.Description;
			return UNDEFINEDACTION;
		}

		/// <summary>
		/// Returns the 16x16 icon of the input action
		/// </summary>
		/// <param name="action"></param>
		/// <returns></returns>
		public static Icon GetActionSmallIcon(IInputAction action)
		{
			AssureSingletonCreated();
			IInputActionFactory factory = _actionControlMap.GetFactory(action);
			if(factory != null)
				return factory.SmallIcon;
			return null;
		}

		/// <summary>
		/// Returns the 32x32 icon of the input action
		/// </summary>
		/// <param name="action"></param>
		/// <returns></returns>
		public static Icon GetActionLargeIcon(IInputAction action)
		{
			AssureSingletonCreated();
			IInputActionFactory factory = _actionControlMap.GetFactory(action);
			if(factory != null)
				return factory.LargeIcon;
			return null;
		}

		/// <summary>
		/// Helper class
		/// </summary>
		private class ControlByAction
		{
			private System.Collections.Hashtable _htContent = new System.Collections.Hashtable();

			public void AddFactory(IInputActionFactory factory)
			{
				if (factory == null) throw new System.ArgumentNullException("factory");
				
				// The key is the concrete type of a freshly created default action. If two
				// factories create the same type, the one added last wins. Factories that return
				// null are skipped silently.
				IInputAction defaultAction = factory.CreateInputAction();
				if (defaultAction != null)
					_htContent[defaultAction.GetType()] = factory;
			}
			public IInputActionFactory GetFactory(IInputAction action)
			{
				if (action == null)
					return null;
				// The lookup is by exact runtime type, so a subclass of a registered action type
				// finds no factory.
				return (IInputActionFactory)_htContent[action.GetType()];
			}
			public Control GetControl(IInputAction action)
			{
				if (action == null)
					return null;
				IInputActionFactory factory = GetFactory(action);
				if (factory == null)
					return null;
				// A new control is created for each edit session.
				return factory.CreateControl();
			}
		}

		#region IPropertyViewEditor3 Member

		/// <summary>
		/// Called when the editor should be started.
		/// </summary>
		/// <param name="nodeDescription">Describes the node which editor should be created.</param>
		/// <param name="cImmediate">Editing with option of first char immediate.</param>
		/// <param name="bEditComplete">Sets back whether the edit is complete.</param>
		/// <returns>Returns a control.</returns>
		public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (nodeDescription == null) throw new ArgumentNullException("nodeDescription");

			// This is a hard cast, so a value that is not InputActionData throws here. The map
			// must already exist, which holds once GenericEditor has been read.
			InputActionData inputActionData = (InputActionData) nodeDescription.Value;
			
			Control control = _actionControlMap.GetControl(inputActionData.InputAction);
			if(control == null)
				return null;

            // Adapt control to DPI settings
            APEnvironment.DpiAdapter.AdaptControl(control);

			// initialize cotrol
			if (control is IInputActionControl && nodeDescription is IPropertyViewNodeDescription2)
			{
				// set some attributes to the control also
				control.BackColor =  SystemColors.Control;
				control.ForeColor = nodeDescription.ForeColor;
				control.Font = nodeDescription.Font;
				// AcceptEdit finds the data only through this Tag. Controls that skip this branch
				// make AcceptEdit return null.
				control.Tag = inputActionData;
				((IInputActionControl)control).InitializeBounds(nodeDescription.Bounds, ((IPropertyViewNodeDescription2)nodeDescription).ViewBounds);
			}	
			// IInputAction2 also receives the project handle and the owning object guid; older
			// actions get only the control and the element.
			IInputAction2 inputAction2 = inputActionData.InputAction as IInputAction2;
		    if (inputAction2 != null) 
		        inputAction2.Load(control, inputActionData.OwningProjectHandle, inputActionData.VisualElem.OwningObjectGuid, inputActionData.VisualElem);
			else
				inputActionData.InputAction.Load(control, inputActionData.VisualElem);
			return control;
		}

		/// <summary>
		/// Accepts the edit of the control and returns an information object.
		/// </summary>
		/// <param name="nodeDescription">The node description.</param>
		/// <param name="control">The control with the ediable information.</param>
		/// <returns>
		/// Returns a data or edit information object,
		/// which is forwarded back to the caller
		/// of the propery view (TreeView).
		/// </returns>
		public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
		{
			if (control.Tag is InputActionData)
			{
				InputActionData inputActionData = (InputActionData) control.Tag;
				// Writes the control's state back into the same action object that the data holds,
				// and returns the data.
				inputActionData.InputAction.Save(control);
				return inputActionData;
			}
			return null;
		}

		/// <summary>
		/// Indicates that the editor should be openend with one click.
		/// </summary>
		/// <param name="nodeDescription">The node description interface.</param>
		/// <param name="nColumnIndex">The column index.</param>
		/// <returns>Always <see langword="false"/>.</returns>
		public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
		{
			return false;
		}

		/// <summary>
		/// Sets the scoll position of the cell content.
		/// </summary>
		/// <remarks>Method can be used for controls, that are used shared between editor and renderer operations</remarks>
		public void SetPositionOffset(long lPositionOffset, Control control)
		{
			// The scroll offset is passed on only to input action controls; other controls ignore
			// it and report 0.
			if(control is IInputActionControl)
				((IInputActionControl)control).SetPositionOffset(lPositionOffset, control);
		}

		/// <summary>
		/// Returns the scoll position of the cell content.
		/// </summary>
		/// <remarks>Method can be used for controls, that are used shared between editor and renderer operations</remarks>
		public long GetPositionOffset(Control control)
		{
			if(control is IInputActionControl)
				return ((IInputActionControl) control).GetPositionOffset(control);
			return 0;
		}

		#endregion IPropertyViewEditor3 Member

		#region IPropertyViewEditor2 Member

		/// <summary>
		/// Performs a button click simulation. 
		/// </summary>
		/// <param name="owner">The owner of the window.</param>
		/// <param name="control">The control (or editor) object.</param>
		/// <returns>
		/// The unchanged control.
		/// </returns>
		public Control PerformButtonClick(IWin32Window owner, Control control)
		{
			return control;
		}

		/// <summary>
		/// Returns <see langword="true"/> if the text in the control can be edited,
		/// otherwise <see langword="false"/>.
		/// </summary>
		/// <param name="control">The control to test.</param>
		/// <returns><see langword="true"/> if the text is editable, otherwise <see langword="false"/>.</returns>
		public bool IsTextEditable(Control control)
		{
			// Text in the cell cannot be typed into; only the action control changes it, and
			// ConvertFromString does nothing.
			return false;
		}

		#endregion IPropertyViewEditor2 Member

		#region IPropertyViewEditor Member

		/// <summary>
		/// Converts the control to a string representation.
		/// </summary>
		/// <param name="control">The control.</param>
		/// <returns>The string representation of the control.</returns>
		public string ConvertToString(Control control)
		{
			InputActionData data = control != null ? control.Tag as InputActionData : null;
			return data != null ? data.InputAction.ToString() : string.Empty;
		}

		/// <summary>
		/// Converts a string into the control representation.
		/// </summary>
		/// <param name="stText">The string representation of the control.</param>
		/// <param name="control">The control.</param>
		public void ConvertFromString(string stText, Control control)
		{
		}

		#endregion IPropertyViewEditor Member

	}
}

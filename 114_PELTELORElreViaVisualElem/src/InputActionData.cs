namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Links an input action to its visual element, event number, action number and owning project
	/// handle. The property editor reads these when it loads the action into its control.
	/// </summary>
	public class InputActionData : IInputActionData
	{
		#region fields

		/// <summary>
		/// Not part of the public interface; the editor passes it to IInputAction2.Load. It is
		/// fixed at construction and has no setter.
		/// </summary>
		private int _owningProjectHandle = 0;

		/// <summary>
		/// The related input action.
		/// </summary>
		private IInputAction _action = null;

		/// <summary>
		/// The related visual element.
		/// </summary>
		private IVisualElem _elem = null;

		/// <summary>
		/// The related event.
		/// </summary>
		private int _eventNr = 0;

		/// <summary>
		/// The number of the input action
		/// </summary>
		private int _actionNr = 0;

		#endregion fields


		#region constructors

		/// <summary>
		/// Constructs a new input action data object with the specified information.
		/// </summary>
		/// <param name="action">Input action</param>
		/// <param name="elem">Visual element</param>
		/// <param name="eventNr">Event number</param>
		/// <param name="actionNr">Action number</param>
		public InputActionData(IInputAction action, IVisualElem elem, int owningProjectHandle, int eventNr, int actionNr)
		{
			_action = action;
			_elem = elem;
			_owningProjectHandle = owningProjectHandle;
			_eventNr = eventNr;
			_actionNr = actionNr;
		}

		#endregion constructors


		#region IInputActionData implementation
		
		/// <summary>
		/// Gets or sets the input action.
		/// </summary>
		/// <value>Gets or sets the input action.</value>
		public IInputAction InputAction
		{
			get
			{
				return _action;
			}
			set
			{
				_action = value;
			}
		}

		/// <summary>
		/// Gets or sets the visual element.
		/// </summary>
		/// <value>Gets or sets the visual element.</value>
		public IVisualElem VisualElem
		{
			get
			{
				return _elem;
			}
			set
			{
				_elem = value;
			}
		}

		/// <summary>
		/// Gets or sets the event number.
		/// </summary>
		/// <value>Gets or sets the event number.</value>
		public int EventNr
		{
			get { return _eventNr; }
			set { _eventNr = value; }
		}

		/// <summary>
		/// Gets or sets the action number.
		/// </summary>
		/// <value>Gets or sets the action number.</value>
		public int ActionNr
		{
			get { return _actionNr; }
			set { _actionNr = value; }
		}

		#endregion IInputActionData implementation
				
		/// <summary>
		/// Read-only because the project handle comes from the constructor only.
		/// </summary>
		internal int OwningProjectHandle
		{
			get { return _owningProjectHandle; }
		}
		
	}
}

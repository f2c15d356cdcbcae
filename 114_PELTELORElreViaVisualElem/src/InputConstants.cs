namespace PELTELOR.ElreVia.VisualElem
{
	public abstract class InputConstants
	{
		#region constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="InputConstants"/> class.
		/// </summary>
		protected InputConstants()
		{
		}

		#endregion constructors

		/// <summary>
		/// Parameter name used for client data in input actions.
		/// </summary>
		public const string ClientDataInInputAction = "pClientData";
	}
}

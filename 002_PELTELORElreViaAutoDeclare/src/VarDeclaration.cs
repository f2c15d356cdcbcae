using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.AutoDeclare
{
	/// <summary>
	/// This helps for insert new declaration or edit existing declarations.<br/> 
	/// </summary>
	internal class VarDeclaration : IVarDeclaration
	{
		private AutoDeclare _autoDeclare;

		/// <summary>
		/// Need a reference of <c>AutoDeclare</c>.<br/> 
		/// </summary>
		public VarDeclaration(AutoDeclare autoDeclare)
		{
			// Rejected early because every property below reads through this reference.
			if (autoDeclare == null)
				throw new System.ArgumentNullException("autoDeclare");
			_autoDeclare = autoDeclare;
		}

		/// <summary>
		/// Getter of <c>Comment</c> must return the comment.<br/> 
		/// </summary>
		public string Comment
		{
			get
			{
				// Each getter reads through to the live object, so later changes show up here with
				// no copy taken.
				return _autoDeclare.Comment;
			}
		}
		/// <summary>
		/// Getter of <c>Address</c> must return the address.<br/>
		/// </summary>
		public string Address
		{
			get
			{
				return _autoDeclare.Address;
			}
		}
		/// <summary>
		/// Getter of <c>Flags</c> must return the flag.<br/>
		/// </summary>
		public VarDeclarationFlags Flags
		{
			get
			{
				return _autoDeclare.Flags;
			}
		}
		/// <summary>
		/// Getter of <c>Name</c> must return the variable name.<br/>
		/// </summary>
		public string Name
		{
			get
			{
				return _autoDeclare.Name;
			}
		}
		/// <summary>
		/// Getter of <c>InitValue</c> must return the initial value.<br/>
		/// </summary>
		public string InitValue
		{
			get
			{
				return _autoDeclare.InitValue;
			}
		}
		/// <summary>
		/// Getter of <c>Scope</c> must return the scope.<br/>
		/// </summary>
		public VarDeclarationScope Scope
		{
			get
			{
				// Reports the current scope, not any earlier one; the earlier scope is read from
				// OldDeclarationState.
				return _autoDeclare.Scope;
			}
		}
		/// <summary>
		/// Getter of <c>Type</c> must return the variable type.<br/>
		/// </summary>
		public string Type
		{
			get
			{
				// The type string is passed on as is, null included.
				return _autoDeclare.Type;
			}
		}
	}
}

using System;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.AutoDeclare
{
	/// <summary>
	/// This helps for change objects.<br/>
	/// 
	/// This class is not publiced, but still need to get the scope.<br/>
	/// </summary>
	internal class OldDeclarationState
	{
		/// <summary>
		/// Kept live so later comparisons read the current values against the snapshot taken here.
		/// </summary>
		private AutoDeclare _newState;

		private string _comment;
		private string _address;
		private string _type;
		private VarDeclarationScope _scope;
		private string _initValue;
		internal readonly string Name;
		private VarDeclarationFlags _flags;

		/// <summary>
		/// It needs a reference of <c>AutoDeclare</c>.<br/> 
		/// In the constructor nothing was changed yet.<br/>
		/// </summary>
		public OldDeclarationState(AutoDeclare autoDeclare)
		{
			_newState = autoDeclare;

			// Nulls are stored as empty so that a null and an empty value later count as
			// unchanged.
			_comment = autoDeclare.Comment ?? string.Empty;
			_address = autoDeclare.Address ?? string.Empty;
			_flags = autoDeclare.Flags;
			// Name is normalized to empty here but not in HasDifferentName, so a null current name
			// differs from this snapshot.
			Name = autoDeclare.Name ?? string.Empty;
			_initValue = autoDeclare.InitValue ?? string.Empty;
			_scope = autoDeclare.Scope;
			_type = autoDeclare.Type ?? string.Empty;
		}
		#region For Scope Change
		/// <summary>
		/// This is valid only for scope change.<br/> 
		/// </summary>
		internal bool HasDifferentScope
		{
			get
			{
				// Compares the snapshot scope against the current scope of the same live object.
				return (_scope != _newState.Scope);
			}
		}
		#endregion

		/// <summary>
		/// This is valide only for edit.<br/>
		/// </summary>
		internal bool HasDifferentProperties
		{
			get
			{
				// Name and scope are left out, so this reports only edits to the other fields;
				// each side treats null as empty.
				return (_comment != (_newState.Comment ?? string.Empty) ||
						_address != (_newState.Address ?? string.Empty) ||
						_flags != _newState.Flags ||
						_initValue != (_newState.InitValue ?? string.Empty) ||
						_type != (_newState.Type ?? string.Empty));
			}
		}

		/// <summary>
		/// This is valide only for edit.<br/>
		/// </summary>
		internal bool HasDifferentName
		{
			get
			{
				// The current name is not null-normalized, so null now against a null snapshot
				// still counts as a change.
				return (Name != _newState.Name);
			}
		}
		/// <summary>
		/// Only for internal GetScope.<br/>
		/// </summary>
		internal VarDeclarationScope Scope
		{
			get
			{
				return _scope;
			}
		}
	}
}

using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.AutoDeclare
{
	/// <summary>
	/// This object provides the road map for auto declaration objects.<br/>
	/// 
	/// The <c>GUID</c> identifies the original object.<br/>
	/// 
	/// The <c>name</c> is the variable name to be added (or inserted) in the declaration.<br/>
	/// </summary>
	public class ExistingAutoDeclareObject : IAutoDeclareObject
	{
		/// <summary>
		/// Identity rests on this GUID alone; two entries with different names but the same GUID
		/// compare equal.
		/// </summary>
		private Guid _objectGuid;
		private string _stName;

		/// <summary>
		/// Create a <c>IAutoDeclareObject</c>.<br/>
		/// </summary>
		public ExistingAutoDeclareObject(Guid objectGuid, string stName)
		{
			_objectGuid = objectGuid;
			// The name may be null, and then ToString returns null for this list entry.
			_stName = stName;
		}

		/// <summary>
		/// This will return the original object GUID.<br/>
		/// </summary>
		public Guid ObjectGuid
		{
			get { return _objectGuid; }
			set { _objectGuid = value; }
		}
		/// <summary>
		/// This is the variable name.<br/>
		/// </summary>
		public string Name
		{
			get { return _stName; }
			set { _stName=value; }
		}
		/// <summary>
		/// The name to be showed in intellisense list.<br/>
		/// </summary>
		public override string ToString()
		{
			// The completion list shows this text, so renaming the entry changes what the user
			// sees and picks.
			return _stName;
		}

		/// <summary>
		/// Equality for the object itself.<br/>
		/// </summary>
		public override bool Equals(Object obj)
		{
			// Neither null nor of the wrong type.
			if (obj == null || !(obj is ExistingAutoDeclareObject))
				return false;
			else
				return (this._objectGuid == ((ExistingAutoDeclareObject)obj)._objectGuid);
		}

		/// <summary>
		/// Get the hash code.<br/>
		/// </summary>
		public override int GetHashCode()
		{
			// Hashes the same field Equals compares, so equal entries land in the same hash
			// bucket.
			return _objectGuid.GetHashCode();
		}
	}
}

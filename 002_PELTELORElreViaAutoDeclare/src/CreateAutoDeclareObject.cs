using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.AutoDeclare
{
	/// <summary>
	/// The list item for creating a new object.<br/>
	/// 
	/// There is only one instance of it.<br/> 
	/// 
	/// However, this is still a valid <c>IAutoDeclareObject</c>.<br/> 
	/// </summary>
	public class CreateAutoDeclareObject : IAutoDeclareObject
	{
		/// <summary>
		/// Constructor is private.<br/>
		/// </summary>
		private CreateAutoDeclareObject()
		{
		}
		#region IAutoDeclareObject Members

		/// <summary>
		/// Must be string.Empty.<br/> 
		/// </summary>
		public string Name
		{
			// Always empty, so this entry carries no variable name into a declaration.
			get
			{ 
				return string.Empty;
			}
			// Writes are dropped so the one shared instance cannot be changed by any caller.
			set
			{
				// ignore set property for name
			}
		}
		/// <summary>
		/// This should be always Guid.Empty.<br/> 
		/// </summary>
		public Guid ObjectGuid
		{
			get
			{ 
				// The empty GUID marks this entry as having no existing object behind it.
				return Guid.Empty;
			}
			set
			{
				// ignore set property for object guid
			}
		}

		#endregion

		/// <summary>
		/// Create a <c>IAutoDeclareObject</c>.<br/> 
		/// </summary>
		public static readonly CreateAutoDeclareObject Singleton = new CreateAutoDeclareObject();

		/// <summary>
		/// The name to be showed in intellisense list.<br/> 
		/// </summary>
		public override string ToString()
		{
			// Unlike the name, the shown text is the localized "create" caption, so the list entry
			// is never blank.
			return Strings.CreateObject;
		}

		/// <summary>
		/// Equality for the object itself.<br/> 
		/// </summary>
		public override bool Equals(Object obj)
		{
			// neither null nor of the wrong type
			if (!(obj is CreateAutoDeclareObject))
				return false;
			else
				return true;
		}

		/// <summary>
		/// Get the  hash code.<br/> 
		/// </summary>
		public override int GetHashCode()
		{
			// All instances share one type-based hash, matching Equals, which treats any instance
			// of this type as equal.
			return typeof(CreateAutoDeclareObject).GetHashCode();
		}
	}
}

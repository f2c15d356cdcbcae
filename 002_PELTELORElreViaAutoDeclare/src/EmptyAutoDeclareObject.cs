using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.AutoDeclare
{
	/// <summary>
	/// The empty list item.<br/>
	/// 
	/// There is only one instance of it.<br/> 
	/// 
	/// However, this is still a valid <c>IAutoDeclareObject</c>.<br/> 
	/// </summary>
	public class EmptyAutoDeclareObject : IAutoDeclareObject
	{
		/// <summary>
		/// Constructor is private.<br/>
		/// </summary>
		private EmptyAutoDeclareObject()
		{
		}
		#region IAutoDeclareObject Members

		/// <summary>
		/// Must be string.Empty.<br/> 
		/// </summary>
		public string Name
		{
			// Always empty; this entry stands for no selection and declares nothing.
			get
			{ 
				return string.Empty;
			}
			// Writes are dropped so the shared instance keeps its empty name.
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
				// Shares the empty GUID with the create entry, so callers telling these two apart
				// must check the type, not the GUID.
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
		public static readonly EmptyAutoDeclareObject Singleton = new EmptyAutoDeclareObject();

		/// <summary>
		/// The name to be showed in intellisense list.<br/>
		/// </summary>
		public override string ToString()
		{
			// Shows as a blank line in the completion list.
			return string.Empty;
		}

		/// <summary>
		/// Equality for the object itself.<br/></summary>
		public override bool Equals(Object obj)
		{
			// do not care for null or wrong type
			if (!(obj is EmptyAutoDeclareObject))
				return false;
			else
				return (true);
		}

		/// <summary>
		/// Get the hash code.<br/>
		/// </summary>
		public override int GetHashCode()
		{
			// Type-based hash keeps every instance in one bucket, consistent with Equals.
			return typeof(EmptyAutoDeclareObject).GetHashCode();
		}
	}
}

using System;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SFCEditor
{
	/// <summary>
	/// A command category for SFC commands.
	/// </summary>
	[TypeGuid("{9E811437-F3BD-4e49-B879-480F1DFBDF81}")]
	public class SFCCommandCategory : ICommandCategory
	{
		#region ICommandCategory Member
		/// <summary>
		/// Provides a description.
		/// </summary>
		public string Description
		{
			get { return Strings.GetString("SFCCommandCategory.Description"); }
		}

		/// <summary>
		/// Provides the name.
		/// </summary>
		public string Text
		{
			get { return Strings.GetString("SFCCommandCategory.Name"); }
		}
		#endregion
		
		/// <summary>
		/// Gets the TypeGuid of the class.
		/// </summary>
		public static Guid TypeGuid
		{
			get 
			{
				// Reads the TypeGuid attribute on this class; index 0 throws if the attribute is
				// removed.
				object[] arrayAttributes = typeof(SFCCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false);
				return ((TypeGuidAttribute)arrayAttributes[0]).Guid;
			}
		}

	}
}

/*
 * Provides the command category returned by the Category property of the text list commands. Its
 * Guid is read by reflection from the class's own TypeGuid attribute, and its texts come from the
 * Strings resources.
 */
using System;
using System.Resources;
using ResourceManager = System.Resources.ResourceManager;
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TextList
{
	[TypeGuid("{C9D546B1-4E1F-47ac-91A8-DA252AE3927A}")]
	public class TextListCommandCategory : ICommandCategory
	{
		private ResourceManager _resourceMgr = new ResourceManager(typeof (Strings));
		/// <summary>
		/// Category for commands for the TextList plugin.
		/// </summary>
		public static Guid Guid
		{
			get
			{
				// Index 0 relies on the TypeGuid attribute above; without it this throws.
				return ((TypeGuidAttribute)typeof(TextListCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
			}
		}

		#region ICommandCategory Members

		public string Description
		{
			get
			{
				// GetString returns null if the key is missing from the resources.
				return _resourceMgr.GetString("TextListCommandCategory_Description");
			}
		}

		public string Text
		{
			get
			{
				return _resourceMgr.GetString("TextListCommandCategory_Name");
			}
		}
		#endregion
	}
}

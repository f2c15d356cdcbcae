/*
 * Command category for the find and replace commands, whose Category property returns TypeGuid.
 * Its name and description come from resources, and its GUID is read from its own TypeGuid
 * attribute.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.FindReplace
{
	[TypeGuid("{D805D57C-8B85-4d83-9437-BCC81C4DFCA3}")]
	public class FindReplaceCommandCategory : ICommandCategory
	{
		#region ICommandCategory Members

		/// <summary>
		/// Gets the description of the category. 
		/// </summary>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FindReplaceCommandCategory_Description");
			}
		}

		/// <summary>
		/// Gets the name of the category. 
		/// </summary>
		public string Text
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FindReplaceCommandCategory_Name");
			}
		}

		#endregion

		public static Guid TypeGuid
		{
			get 
			{
				// Reflection runs on every access. Index 0 is valid because the class carries one
				// TypeGuid attribute.
				return ((TypeGuidAttribute)typeof(FindReplaceCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
			}
		}
	}
}

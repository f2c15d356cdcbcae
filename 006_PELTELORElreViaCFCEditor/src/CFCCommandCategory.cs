using System;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// The category of the CFC editor's commands (the menu they stand in).
	/// </summary>
	[TypeGuid("{A276C213-7D6E-4EB4-9058-DB8DD2D8EBFF}")]
	public class CFCCommandCategory : ICommandCategory
	{
		public static Guid TypeGuid
		{
			get { return TypeGuidAttribute.FromType(typeof(CFCCommandCategory)).Guid; }
		}

		public string Text
		{
			get { return Strings.CFCCommandCategory_Name; }
		}

		public string Description
		{
			get { return Strings.CFCCommandCategory_Description; }
		}
	}
}

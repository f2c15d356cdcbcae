using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// The "File" command category (its type guid is the one the other plug-ins name for it).
	/// </summary>
	[TypeGuid("{933FD0D8-81EA-4955-B480-24146F7DDD40}")]
	public class FileCommandCategory : ICommandCategory
	{
		public static readonly Guid Guid = new Guid("{933FD0D8-81EA-4955-B480-24146F7DDD40}");

		public string Text { get { return Properties.Resources.FileCommandCategoryText; } }

		public string Description { get { return Properties.Resources.FileCommandCategoryDescription; } }
	}
}

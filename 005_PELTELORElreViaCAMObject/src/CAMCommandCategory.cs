using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CAMObject
{
	/// <summary>
	/// The category of the cam editor's commands (the menu that shows the generated code).
	/// </summary>
	[TypeGuid("{D5742EFC-F5E7-4afa-80AA-70F0D0946949}")]
	public class CAMCommandCategory : ICommandCategory
	{
		public string Text
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CAMEditor"); }
		}
	}
}

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.BuildCommands
{
	/// <summary>The message category of the messages of the file generating commands.</summary>
	[TypeGuid("{69175E31-421F-4F7D-8B2D-ADA1D40C7FEB}")]
	internal class GenerateFilesMessageCategory : IMessageCategory
	{
		public string Text
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GenerateFilesMessageCategory"); }
		}
	}
}

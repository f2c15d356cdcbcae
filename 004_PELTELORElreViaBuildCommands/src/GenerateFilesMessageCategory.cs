using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.BuildCommands
{
	/// <summary>The message category of the messages of the file generating commands.</summary>
	internal class GenerateFilesMessageCategory : IMessageCategory
	{
		public string Text
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GenerateFilesMessageCategory"); }
		}
	}
}

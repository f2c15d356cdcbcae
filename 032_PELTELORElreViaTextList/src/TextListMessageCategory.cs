using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// The message category of the text lists. Every instance is the same category, so messages
	/// added and cleared through new instances meet in one place.
	/// </summary>
	[TypeGuid("{C3A8E5F1-7D2B-4E96-8A04-5B1F9C6D2E73}")]
	internal class TextListMessageCategory : IMessageCategory
	{
		public string Text
		{
			get { return Strings.TextList_Name; }
		}

		public override bool Equals(object obj)
		{
			return obj is TextListMessageCategory;
		}

		public override int GetHashCode()
		{
			return typeof(TextListMessageCategory).GetHashCode();
		}
	}
}

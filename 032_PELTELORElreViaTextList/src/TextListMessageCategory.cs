using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// The message category of the text lists. Every instance is the same category, so messages
	/// added and cleared through new instances meet in one place.
	/// </summary>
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

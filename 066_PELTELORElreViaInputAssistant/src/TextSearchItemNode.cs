using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>A hit of the text search: the item found and the category it was found in.</summary>
	public class TextSearchItemNode : InputAssistantItemNode
	{
		private readonly IInputAssistantCategory _category;

		internal TextSearchItemNode(ITreeTableNode parent, IInputAssistantCategory category, IInputAssistantItem item)
			: base(parent, item, new object[] { Label(item.Icon, item.Name), category.Name, item is IInputAssistantItem3 ? ((IInputAssistantItem3)item).Origin : string.Empty })
		{
			_category = category;
		}

		public IInputAssistantCategory Category
		{
			get { return _category; }
		}
	}
}

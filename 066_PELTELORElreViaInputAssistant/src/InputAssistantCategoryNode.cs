using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>A node of the category view: one category of the target, shown by its name.</summary>
	public class InputAssistantCategoryNode : InputAssistantItemNode
	{
		private readonly IInputAssistantCategory _category;

		internal InputAssistantCategoryNode(ITreeTableNode parent, IInputAssistantCategory category)
			: base(parent, null, new object[] { category.Name })
		{
			_category = category;
		}

		public IInputAssistantCategory Category
		{
			get { return _category; }
		}
	}
}

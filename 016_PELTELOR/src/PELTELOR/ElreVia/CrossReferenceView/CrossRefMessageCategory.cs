using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>The message category of the errors of the cross reference searches.</summary>
	[TypeGuid("{6F2E0C4B-9A71-4D38-B5E2-3C8D1F7A0B64}")]
	internal class CrossRefMessageCategory : IMessageCategory
	{
		internal static readonly CrossRefMessageCategory Instance = new CrossRefMessageCategory();

		public string Text
		{
			get { return Strings.CrossRefMessageCategory; }
		}
	}
}

/*
 * Defines a button renderer editor built with the arguments 100, "ApplyColor_Title" and the shared
 * TreeBuilder, and a factory with a type GUID that wraps one instance of it.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem.Table.RendererEditor
{
	internal sealed class ApplyColorButtonRendererEditor : ButtonRendererEditor
	{
		internal ApplyColorButtonRendererEditor()
			: base(100, "ApplyColor_Title", TreeBuilder.Instance)
		{
		}
	}

	[TypeGuid("{7E6141C5-2AFD-4467-ADA2-4A8D04037137}")]
	internal sealed class ApplyColorButtonRendererEditorFactory : ButtonRendererEditorFactory
	{
		public ApplyColorButtonRendererEditorFactory()
			: base(new ApplyColorButtonRendererEditor())
		{
		}
	}

}

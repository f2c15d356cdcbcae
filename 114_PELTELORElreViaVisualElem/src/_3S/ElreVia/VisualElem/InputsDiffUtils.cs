using System.Diagnostics;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualElem
{
	internal static class InputsDiffUtils
	{
		/// <summary>
		/// Gets the <see cref="IDiffGenericContentProvider.ParentViewer"/> object of the first
		/// <see cref="IDiffGenericContentProvider"/> in the parent chain of the supplied content provider.
		/// </summary>
		internal static IDiffGenericViewer GetParentViewer(IDiffGenericContentProviderBase provider)
		{
			Debug.Assert(provider != null, "provider != null");
			IDiffGenericContentProviderBase cp = provider;
			while (cp != null)
			{
				// Snippet providers are skipped by following Parent until a full content provider,
				// which owns the viewer, is reached. Any other kind of provider ends the search
				// with null.
				if (cp is IDiffGenericContentProvider)
					return ((IDiffGenericContentProvider)cp).ParentViewer;
				else if (cp is IDiffGenericSnippetProvider)
					cp = ((IDiffGenericSnippetProvider)cp).Parent;
				else
					return null;
			}
			return null;
		}
	}
}

/*
 * Returns the node itself if it isn't a folder, otherwise its nearest non-folder ancestor, or
 * null.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	static class SVNodeExtensions
	{
		public static SVNode GetNonFolderParent(this SVNode node)
		{
			var result = node;
			while (result != null && result.IsFolder)
				result = result.Parent as SVNode;

			return result;
		}
	}
}

/*
 * Builds one full-text search result row for a library object. The primary cell shows an icon
 * resolved from the object's type, the object's name, the chain of its ancestors' names and a
 * shortened comment, and the secondary column shows the library title. The icon lookup tries an
 * editor view factory for the object type and its embedded types, then the first object factory,
 * and falls back to an empty-sheet icon. Ranking against another result first defers to the base
 * comparison, then treats different object GUIDs as different and otherwise orders by match type.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{

	internal class FullTextSearchObjectResultTreeTableNode : AbstractFullTextSearchLibraryBrowserTreeTableNode
	{

		/// <summary>
		/// Loaded once when the type initialises and shared by all rows; GetIcon returns it
		/// whenever no factory icon is found or the lookup throws.
		/// </summary>
		private static readonly Icon ICON_EMPTYSHEET = APEnvironment.Engine.ResourceManager.GetIcon(typeof(FullTextSearchObjectResultTreeTableNode), "PELTELOR.ElreVia.LibManEditor.Resources.EmptySheet.ico");

		private ILibraryBrowserNode _node;

		internal FullTextSearchObjectResultTreeTableNode(String libraryTitle, Version libraryVersion, String libraryCompany, ILibraryBrowserNode node, FullTextSearchMatchType match)
			: base(libraryTitle, libraryVersion, libraryCompany, node.ObjectGuid, match)
		{

			_node = node;

		}

		internal override LibraryBrowserPrimaryNodeData GetPrimaryNodeData()
		{

			return new LibraryBrowserPrimaryNodeData(
				GetIcon(),
				_node.Name,
				GetPath(),
				GetComment(),
				FontStyle.Regular
			);

		}

		protected override String GetSecondaryNodeData()
		{

			return LibraryTitle;

		}

		internal override FullTextSearchQualityComparison CompareQuality(AbstractFullTextSearchLibraryBrowserTreeTableNode node)
		{

			FullTextSearchQualityComparison comparison = base.CompareQuality(node);
			if (comparison != FullTextSearchQualityComparison.Equal) return comparison;

			ILibraryBrowserNode left = _node;
			// The cast requires the other node to be of this same class; any other subclass raises
			// InvalidCastException here.
			ILibraryBrowserNode right = ((FullTextSearchObjectResultTreeTableNode)node)._node;
			if (left.ObjectGuid != right.ObjectGuid) return FullTextSearchQualityComparison.Different;

			FullTextSearchMatchType leftMatch = Match;
			FullTextSearchMatchType rightMatch = node.Match;

			// A larger FullTextSearchMatchType value counts as the better match, so the enum's
			// declaration order decides the ranking.
			if (leftMatch > rightMatch) return FullTextSearchQualityComparison.Better;
			if (leftMatch < rightMatch) return FullTextSearchQualityComparison.Worse;

			return FullTextSearchQualityComparison.Equal;

		}

		private Icon GetIcon()
		{

			// Any exception from type resolution or factory lookup is swallowed, so a row with an
			// unresolvable type still renders with the empty-sheet icon.
			try
			{

				Type type = APEnvironment.GetType(_node.TypeGuid);

				Type[] embeddedTypes;
				// A null EmbeddedTypeGuids array is passed on as a null Type array rather than an
				// empty one.
				if (_node.EmbeddedTypeGuids != null)
				{
					embeddedTypes = new Type[_node.EmbeddedTypeGuids.Length];
					for (Int32 i = 0; i < embeddedTypes.Length; i++)
					{
						embeddedTypes[i] = APEnvironment.GetType(_node.EmbeddedTypeGuids[i]);
					}
				}
				else
				{
					embeddedTypes = null;
				}

				IEditorViewFactory editorViewFactory = FindEditorViewFactory(type, embeddedTypes);
				if (editorViewFactory != null)
				{
					return editorViewFactory.SmallIcon;
				}

				IObjectFactory[] objectFactories = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactories(type);
				if (objectFactories != null && objectFactories.Length > 0)
				{
					return objectFactories[0].SmallIcon;
				}

			}
			catch { }

			return ICON_EMPTYSHEET;

		}

		/// <summary>
		/// Walks from the immediate parent up to the root and prepends each name, so the node's own
		/// name is excluded. For a node under B, which lies under root A, the result is "B" and
		/// then "A: B". A top-level node yields an empty string.
		/// </summary>
		private String GetPath()
		{

			ILibraryBrowserNode node = _node;
			String result = String.Empty;
			while (node.Parent != null)
			{

				node = node.Parent;

				if (result.Length == 0)
				{
					result = node.Name;
				}
				else
				{
					result = String.Format("{0}: {1}", node.Name, result);
				}

			}

			return result;

		}

		private String GetComment()
		{

			String comment = _node.Comment;
			if (comment == null) return String.Empty;
			// Comments of up to 512 characters are kept whole. Longer ones are cut to 512
			// characters and suffixed with "[...]", giving at most 517.
			if (comment.Length <= 512) return comment;
			return comment.Substring(0, 512) + "[...]";

		}

		/// <summary>
		/// Uses the default editor view factory when one is registered. Otherwise it takes the
		/// first candidate that is not a properties editor factory. Returns null when neither
		/// exists.
		/// </summary>
		private static IEditorViewFactory FindEditorViewFactory(Type type, Type[] embeddedTypes)
		{

			Guid editorViewFactoryGuid = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(type, embeddedTypes);

			if (editorViewFactoryGuid == Guid.Empty)
			{

				Guid[] guids = APEnvironment.Engine.Frame.ViewFactoryManager.GetEditorViewFactories(type, embeddedTypes);
				Debug.Assert(guids != null);
				foreach (Guid guid in guids)
				{

					IEditorViewFactory editorViewFactory = APEnvironment.Engine.Frame.ViewFactoryManager.GetEditorViewFactory(guid);
					Debug.Assert(editorViewFactory != null);

					if (!(editorViewFactory is IPropertiesEditorViewFactory))
					{
						editorViewFactoryGuid = guid;
						break;
					}

				}

			}

			if (editorViewFactoryGuid != Guid.Empty)
			{
				return APEnvironment.Engine.Frame.ViewFactoryManager.GetEditorViewFactory(editorViewFactoryGuid);
			}

			return null;

		}

	}

}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.PackageManagement.Properties;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// What the package designer works on: the package, its design context and the presenter of
	/// its view, set when the designer opens or loads a package; with helpers its parts share.
	/// </summary>
	internal static class Manager
	{
		public static Package Package { get; set; }

		public static PackageDesignerViewPresenter PackageDesignerViewPresenter { get; set; }

		public static PackageDesignContext PackageDesignContext { get; set; }

		/// <summary>
		/// True when an id occurs more than once; the error then names the repeated ids.
		/// </summary>
		public static bool CheckDuplicateStringId(List<string> idList, out string error)
		{
			List<string> duplicates = idList.GroupBy(id => id).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
			error = duplicates.Count > 0 ? string.Format(Resources.TableDuplicatePlaceholdersError, string.Join(", ", duplicates)) : null;
			return duplicates.Count > 0;
		}

		/// <summary>
		/// Writes the stream from its start into the file, replacing it.
		/// </summary>
		public static void SaveStreamToFile(Stream stream, string stFullPath)
		{
			stream.Position = 0;
			using (FileStream file = File.Create(stFullPath))
				stream.CopyTo(file);
		}

		/// <summary>
		/// The node of the tree whose tag is the object, searched depth first; null when none.
		/// </summary>
		public static TreeNode GetNodeByTag(object tag, TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				if (ReferenceEquals(node.Tag, tag))
					return node;
				TreeNode found = GetNodeByTag(tag, node.Nodes);
				if (found != null)
					return found;
			}
			return null;
		}
	}
}

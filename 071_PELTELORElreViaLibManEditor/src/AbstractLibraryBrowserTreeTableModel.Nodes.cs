/*
 * Defines the read-only nodes shown in the library browser's tree table. Each node exposes two
 * columns through ITreeTableNode. Column 0 returns a LibraryBrowserPrimaryNodeData that the
 * subclass builds (icon, text, detail, tooltip and font style). Column 1 returns a plain string.
 * Every navigation member reads the abstract Children list, and a null list stands for a leaf. The
 * full-text-search subclasses add a match type and a version-based quality comparison, which
 * ResultSet uses to keep a single hit per key.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// Holds what column 0 draws for a node; all values are fixed when it is constructed.
	/// </summary>
	internal sealed class LibraryBrowserPrimaryNodeData
	{
		internal System.Drawing.Icon Icon
		{
			get;
			private set;
		}
		internal String Text
		{
			get;
			private set;
		}
		internal String DetailText
		{
			get;
			private set;
		}
		internal String ToolTipText
		{
			get;
			private set;
		}
		internal System.Drawing.FontStyle FontStyle
		{
			get;
			private set;
		}

		internal LibraryBrowserPrimaryNodeData(System.Drawing.Icon icon, string text, string detailText, string toolTipText, System.Drawing.FontStyle fontStyle)
		{
			this.Icon = icon;
			this.Text = text;
			this.DetailText = detailText;
			this.ToolTipText = toolTipText;
			this.FontStyle = fontStyle;
		}
	}

	/// <summary>
	/// Base of every library browser node; subclasses supply the two column values, the child list
	/// and the parent.
	/// </summary>
	internal abstract class AbstractLibraryBrowserTreeTableNode
		: ITreeTableNode2
	{
		#region " Model Data "
		internal abstract LibraryBrowserPrimaryNodeData GetPrimaryNodeData();
		protected abstract String GetSecondaryNodeData();

		internal abstract System.Collections.Generic.IList<AbstractLibraryBrowserTreeTableNode> Children
		{
			get;
		}
		public abstract ITreeTableNode Parent
		{
			get;
		}

		internal string LibraryTitle
		{
			get;
			private set;
		}
		internal Version LibraryVersion
		{
			get;
			private set;
		}
		internal string LibraryCompany
		{
			get;
			private set;
		}

		/// <summary>
		/// string.Format("{0}, {1} ({2})", this.LibraryTitle, this.LibraryVersion, this.LibraryCompany)
		/// </summary>
		internal string LibraryDisplayName
		{
			get;
			private set;
		}

		internal Guid ObjectGuid
		{
			get;
			private set;
		}

		protected AbstractLibraryBrowserTreeTableNode(string libraryTitle, Version libraryVersion, string libraryCompany, Guid objectGuid)
		{
			this.LibraryTitle = libraryTitle;
			this.LibraryVersion = libraryVersion;
			this.LibraryCompany = libraryCompany;
			this.ObjectGuid = objectGuid;

			if (this.LibraryTitle != null && this.LibraryVersion != null && this.LibraryCompany != null)
			{
				this.LibraryDisplayName = String.Format("{0}, {1} ({2})", this.LibraryTitle, this.LibraryVersion, this.LibraryCompany);
			}
			else
			{
				this.LibraryDisplayName = null;
			}
		}
		#endregion

		#region " ITreeTableNode2 Members "
		/// <summary>
		/// Only column 0 has a tooltip, taken from a freshly built primary data object; every other
		/// column gets null.
		/// </summary>
		public string GetToolTipText(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					return this.GetPrimaryNodeData().ToolTipText;

				default:
					return null;
			}
		}
		#endregion

		#region " ITreeTableNode Members "
		/// <summary>
		/// A null Children list counts as zero children, so leaves need no empty list.
		/// </summary>
		public int ChildCount
		{
			get
			{
				if (this.Children == null)
				{
					return 0;
				}
				return this.Children.Count;
			}
		}
		/// <summary>
		/// With no child list any index is out of range; otherwise the list indexer does its own
		/// range check.
		/// </summary>
		public ITreeTableNode GetChild(int nIndex)
		{
			if (this.Children == null)
			{
				throw new ArgumentOutOfRangeException("nIndex");
			}
			return this.Children[nIndex];
		}
		/// <summary>
		/// Returns -1 both for a leaf and for a node of a foreign type, since only
		/// AbstractLibraryBrowserTreeTableNode instances can be in Children.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			if (this.Children == null)
			{
				return -1;
			}
			if (!(node is AbstractLibraryBrowserTreeTableNode))
			{
				return -1;
			}
			return this.Children.IndexOf((AbstractLibraryBrowserTreeTableNode)node);
		}
		/// <summary>
		/// Column 0 yields a LibraryBrowserPrimaryNodeData object rather than a string, so the
		/// renderer must handle that type; any column past 1 throws.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					return this.GetPrimaryNodeData();

				case 1:
					return this.GetSecondaryNodeData();

				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}
		public bool HasChildren
		{
			get
			{
				if (this.Children == null)
				{
					return false;
				}
				return this.Children.Count > 0;
			}
		}
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}
		/// <summary>
		/// Always throws; IsEditable reports false for every column, so a caller that checks it
		/// first never gets here.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}
		/// <summary>
		/// Swaps two entries of the child list in place; a leaf throws, and out-of-range indexes
		/// throw from the list indexer.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			if (this.Children == null)
			{
				throw new ArgumentOutOfRangeException("nIndex1");
			}
			var tmpReq = this.Children[nIndex1];
			this.Children[nIndex1] = this.Children[nIndex2];
			this.Children[nIndex2] = tmpReq;
		}
		#endregion
	}

	/// <summary>
	/// Full-text search hits form a flat list: they have no children and no parent.
	/// </summary>
	internal abstract class AbstractFullTextSearchLibraryBrowserTreeTableNode
		: AbstractLibraryBrowserTreeTableNode
	{
		internal FullTextSearchMatchType Match
		{
			get;
			private set;
		}

		protected AbstractFullTextSearchLibraryBrowserTreeTableNode(string libraryTitle, Version libraryVersion, string libraryCompany, Guid objectGuid, FullTextSearchMatchType match)
			: base(libraryTitle, libraryVersion, libraryCompany, objectGuid)
		{
			this.Match = match;
		}

		internal virtual FullTextSearchQualityComparison CompareQuality(AbstractFullTextSearchLibraryBrowserTreeTableNode node)
		{
			if (this.GetType() != node.GetType())
			{
				return FullTextSearchQualityComparison.Different;
			}

			if (this.LibraryTitle != node.LibraryTitle)
			{
				return FullTextSearchQualityComparison.Different;
			}
			if (this.LibraryCompany != node.LibraryCompany)
			{
				return FullTextSearchQualityComparison.Different;
			}

			if (this.LibraryVersion > node.LibraryVersion)
			{
				return FullTextSearchQualityComparison.Better;
			}
			if (this.LibraryVersion < node.LibraryVersion)
			{
				return FullTextSearchQualityComparison.Worse;
			}

			return FullTextSearchQualityComparison.Equal;
		}

		internal override IList<AbstractLibraryBrowserTreeTableNode> Children
		{
			get
			{
				return null;
			}
		}
		public override ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}
	}

	/// <summary>
	/// A hit on a library title; it carries Guid.Empty because it refers to no object inside the
	/// library.
	/// </summary>
	internal sealed class FullTextSearchLibraryResultTreeTableNode
		: AbstractFullTextSearchLibraryBrowserTreeTableNode
	{
		internal FullTextSearchLibraryResultTreeTableNode(
			string libraryTitle, Version libraryVersion, string libraryCompany,
			FullTextSearchMatchType match
			)
			: base(
				libraryTitle, libraryVersion, libraryCompany,
				Guid.Empty,
				match
				)
		{
		}

		/// <summary>
		/// Shows the library title in bold with the library icon, an empty detail text and no
		/// tooltip.
		/// </summary>
		internal override LibraryBrowserPrimaryNodeData GetPrimaryNodeData()
		{
			return new LibraryBrowserPrimaryNodeData(
				ICON_LIBRARY,
				this.LibraryTitle,
				String.Empty,
				null,
				System.Drawing.FontStyle.Bold
				);
		}
		protected override string GetSecondaryNodeData()
		{
			return String.Empty;
		}

		/// <summary>
		/// Loaded once for the type from an embedded resource and shared by all instances.
		/// </summary>
		private static readonly System.Drawing.Icon ICON_LIBRARY = APEnvironment.Engine.ResourceManager.GetIcon(typeof(FullTextSearchLibraryResultTreeTableNode), "PELTELOR.ElreVia.LibManEditor.Resources.ManagedLibrary.ico");
	}
}

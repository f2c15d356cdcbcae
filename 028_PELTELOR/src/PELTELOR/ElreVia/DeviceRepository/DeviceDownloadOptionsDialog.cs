/*
 * Edits the list of device download server URLs as a one-column tree table. DownloadUrlsModel
 * loads the non-blank entries from OptionsHelper.DevicesDownloadServers and keeps one trailing
 * empty row where a new server can be typed. SaveUrls writes the non-blank rows back. An edit goes
 * from DownloadUrlNode.SetValue into DownloadUrlsModel.SetUrl, which blanks duplicates, removes
 * rows cleared to nothing, raises a change event and restores the trailing empty row. The renderer
 * shows empty rows as an italic prompt.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using System.Collections;
using PELTELOR.ElreVia.Core.Device;
using System.Drawing;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing.Drawing2D;

namespace PELTELOR.ElreVia.DeviceRepository
{
	internal class DownloadUrlsModel : AbstractTreeTableModel
	{
		public DownloadUrlsModel()
		{
			// Sets up a single editable column that uses a text box editor and the prompt-aware
			// renderer defined below.
			UnderlyingModel.AddColumn("Download Server", HorizontalAlignment.Left, new DownloadUrlLabelTreeTableViewRenderer(), TextBoxTreeTableViewEditor.TextBox, true);
			ArrayList alDownloadUrls = OptionsHelper.DevicesDownloadServers;
			for (int i = 0; i < alDownloadUrls.Count; ++i)
			{
				// Entries that are not strings become null here, so they are skipped together with
				// blank ones.
				string st = alDownloadUrls[i] as string;
				if (!String.IsNullOrWhiteSpace(st))
				{
					UnderlyingModel.AddRootNode(new DownloadUrlNode(this, st));
				}
			}
			// Adds the trailing blank row so the user always has a place to type a new server.
			EnsureEmptyLine();
		}

		internal void SaveUrls()
		{
			ArrayList alDownloadUrls = new ArrayList();
			for (int i = 0; i < this.Sentinel.ChildCount; ++i)
			{
				// The cast relies on this model adding only DownloadUrlNode instances as root
				// nodes.
				DownloadUrlNode node = (DownloadUrlNode)this.Sentinel.GetChild(i);
				// The trailing blank row and any blanked duplicate rows are dropped here, so empty
				// URLs are never persisted.
				if (!String.IsNullOrWhiteSpace(node.Url))
				{
					alDownloadUrls.Add(node.Url);
				}
			}

			OptionsHelper.DevicesDownloadServers = alDownloadUrls;
		}

		internal void SetUrl(DownloadUrlNode node, string stUrl)
		{
			if (!String.IsNullOrWhiteSpace(stUrl))
			{
				// SetValue trims before calling here, so duplicates are detected on trimmed text.
				// For example, with rows "a" and "b", editing "b" to "a" blanks the second row and
				// keeps it.
				bool bDuplicate = false;
				for (int i = 0; i < this.Sentinel.ChildCount; ++i)
				{
					DownloadUrlNode testnode = (DownloadUrlNode)this.Sentinel.GetChild(i);
					if (stUrl == testnode.Url && node != testnode)
					{
						bDuplicate = true;
					}
				}
				// A duplicate leaves the row in place but empty; it is not removed.
				node.Url = bDuplicate ? String.Empty : stUrl;
			}
			else
			{
				// A row cleared to whitespace is taken out of the list entirely.
				UnderlyingModel.RemoveRootNode(node);
			}

			RaiseChanged(new TreeTableModelEventArgs(this.Sentinel, this.Sentinel.GetIndex(node), node));

			// After a removal or a blanked duplicate, this puts back a trailing empty row if the
			// last row now holds text or no rows remain.
			EnsureEmptyLine();
		}

		internal void RemoveUrls(DownloadUrlNode[] nodes)
		{
			if (nodes == null)
			{
				throw new ArgumentNullException("nodes");
			}
			foreach (DownloadUrlNode node in nodes)
			{
				UnderlyingModel.RemoveRootNode(node);
			}
			EnsureEmptyLine();
		}

		private void EnsureEmptyLine()
		{
			// Only the last row is checked. An empty row elsewhere, such as a blanked duplicate,
			// does not stop a new trailing row from being added.
			if (UnderlyingModel.Sentinel.ChildCount == 0 || ((DownloadUrlNode)UnderlyingModel.Sentinel.GetChild(UnderlyingModel.Sentinel.ChildCount - 1)).Url.Trim().Length > 0)
			{
				UnderlyingModel.AddRootNode(new DownloadUrlNode(this, String.Empty));
			}
		}
	}

	/// <summary>
	/// Flat leaf row of DownloadUrlsModel with no parent or children. Column 0 is its trimmed URL,
	/// and any other column index throws.
	/// </summary>
	internal class DownloadUrlNode : ITreeTableNode
	{
		private DownloadUrlsModel _model;
		private string _stUrl;

		public DownloadUrlNode(DownloadUrlsModel model, string stUrl)
		{
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}
			if (stUrl == null)
			{
				throw new ArgumentNullException("stUrl");
			}
			_model = model;
			_stUrl = stUrl.Trim();
		}

		#region ITreeTableNode Members

		public string Url
		{
			get
			{
				return _stUrl.Trim();
			}
			set
			{
				_stUrl = value.Trim();
			}
		}

		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == 0)
			{
				return Url;
			}
			throw new ArgumentOutOfRangeException("nColumnIndex");
		}

		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			if (nColumnIndex == 0)
			{
				return true;
			}
			throw new ArgumentOutOfRangeException("nColumnIndex");
		}

		public ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			if (nColumnIndex == 0)
			{
				// Nothing is forwarded when the trimmed text matches the current URL, so
				// committing unchanged text raises no model change.
				string stNewUrl = ((string)value).Trim();
				if (Url != stNewUrl)
				{
					_model.SetUrl(this, stNewUrl);
				}
			}
			else
			{
				throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		#endregion
	}

	internal class DownloadUrlLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// The prompt text is read once, when the class is first used.
		/// </summary>
		static string ENTER_NEW_DOWNLOAD_SERVER_HERE = Strings.DeviceDownloadEnterNewDownloadServerHere;

		public DownloadUrlLabelTreeTableViewRenderer()
			: base(true)
		{
		}

		/// <summary>
		/// Null or empty values display the prompt instead of blank text.
		/// </summary>
		protected override string ConvertToString(object value)
		{
			if (value == null || (value is string && ((string)value).Length == 0))
			{
				return ENTER_NEW_DOWNLOAD_SERVER_HERE;
			}
			return value.ToString();
		}

		/// <summary>
		/// Uses the same empty test as ConvertToString, so the prompt row, and only that row, is
		/// drawn in italics.
		/// </summary>
		protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			ITreeTableNode ttnode = node.View.GetModelNode(node);
			object value = ttnode != null ? ttnode.GetValue(nColumnIndex) : null;
			if (value == null || (value is string && ((string)value).Length == 0))
			{
				return FontStyle.Italic;
			}
			return FontStyle.Regular;
		}
	}
}

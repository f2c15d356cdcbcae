/*
 * Builds a three-column tree table with one root row per download item, plus Close and Download
 * buttons. Download collects the items of the checked rows in row order and hands them to the
 * shared download manager together with a new lengthy-operation handle, then repaints the table.
 * The dialog stays open after a download starts.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Lists the missing device descriptions with their download state and urls; Download fetches
	/// and installs the checked ones into the repository source.
	/// </summary>
	public class DeviceDownloadDialog : Form
	{
		private readonly IRepositorySource _source;
		private readonly DefaultTreeTableModel _model = new DefaultTreeTableModel();
		private readonly TreeTableView _view = new TreeTableView();

		public DeviceDownloadDialog(DeviceDownloadItem[] items, IRepositorySource source)
		{
			_source = source;
			Text = Strings.CommandDownloadMissing;
			Width = 640;
			Height = 360;
			StartPosition = FormStartPosition.CenterParent;
			// All three columns have empty headers; they differ only in their renderers, the third
			// showing url lists as multiline text.
			_model.AddColumn(string.Empty, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			_model.AddColumn(string.Empty, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			_model.AddColumn(string.Empty, HorizontalAlignment.Left, UrlsMultiLineTextTreeTableViewRenderer.UrlsMultilineString, TextBoxTreeTableViewEditor.TextBox, false);
			foreach (DeviceDownloadItem item in items)
				_model.AddRootNode(new DevicesDownloadNode(_model, item));
			_view.Dock = DockStyle.Fill;
			_view.Model = _model;

			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			Button close = new Button { Text = "Close", DialogResult = DialogResult.Cancel };
			Button download = new Button { Text = "Download" };
			download.Click += delegate { Download(); };
			buttons.Controls.Add(close);
			buttons.Controls.Add(download);
			Controls.Add(_view);
			Controls.Add(buttons);
			// Esc and Close return Cancel; Download has no DialogResult, so clicking it leaves the
			// dialog open.
			CancelButton = close;
		}

		private void Download()
		{
			// Reads the rows back through the model's Sentinel. The cast holds because the
			// constructor adds only DevicesDownloadNode rows. With no rows checked, an empty array
			// is still passed on.
			DeviceDownloadItem[] items = Enumerable.Range(0, _model.Sentinel.ChildCount)
				.Select(i => (DevicesDownloadNode)_model.Sentinel.GetChild(i))
				.Where(node => node.Checked).Select(node => node.Device).ToArray();
			// The download finishes the progress when it ends.
			DevicesDownloadManager.Instance().Download(_source, items, ((IEngine)APEnvironment.Engine).StartLengthyOperation());
			_view.Invalidate();
		}
	}
}

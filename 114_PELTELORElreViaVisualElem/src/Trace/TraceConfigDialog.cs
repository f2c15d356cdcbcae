/*
 * Modal dialog that hosts a trace configuration editor above OK and Cancel buttons. An Initialize
 * overload builds the controls and forwards the project, application, visualization and packet to
 * the editor. When a trend element or consumer is involved, the title switches to the trend title.
 * Pressing OK saves the editor's changes. ShowDialogAndStorePosition restores and stores the
 * dialog's placement under a fixed key. A custom layout engine stretches the editor over the whole
 * dialog and pins the buttons to the bottom right, scaled by display factors.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace {
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.Controls.Common;

[TypeGuid("{1243F3EA-108C-458F-B426-2FD64958718D}")]
public class TraceConfigDialog : Form, IHasAssociatedOnlineHelpTopic, ITraceConfigDialog4 {
	private Button _btCancel;
	private Button _btOk;
	private TraceConfigEditor _panelTraceConfigEditor;
	/// <summary>
	/// Handed to the editor during the five-argument Initialize. Only the six-argument constructor
	/// sets it, so every other path passes null.
	/// </summary>
	private IDataSourceObject _dataSource = null;

	private System.ComponentModel.IContainer components = null;

	/// <summary>
	/// Builds no controls. An Initialize overload must run first, otherwise the editor field stays
	/// null and ShowDialogAndStorePosition returns Cancel without showing anything.
	/// </summary>
	public TraceConfigDialog() {
	}

	public TraceConfigDialog(int iProjectHandle, Guid gdApplication, Guid gdVisualization, ITraceMgrPacket traceMgrPacket, IVisualElem element, IDataSourceObject dataSource) {
		// Assigned before Initialize, because Initialize forwards the data source to the editor.
		_dataSource = dataSource;
		Initialize(iProjectHandle, gdApplication, gdVisualization, traceMgrPacket, element);
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose(bool disposing) {
		if(disposing) {
			if(components != null) {
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent() {
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TraceConfigDialog));
		_btCancel = new System.Windows.Forms.Button();
		_btOk = new System.Windows.Forms.Button();
		_panelTraceConfigEditor = new PELTELOR.ElreVia.VisualElem.Trace.TraceConfigEditor();
		this.SuspendLayout();
		// 
		// _btCancel
		// 
		resources.ApplyResources(this._btCancel, "_btCancel");
		this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this._btCancel.Name = "_btCancel";
		// 
		// _btOk
		// 
		resources.ApplyResources(this._btOk, "_btOk");
		this._btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
		this._btOk.Name = "_btOk";
		this._btOk.Click += new System.EventHandler(this.OnbtOk_Click);
		// 
		// _panelTraceConfigEditor
		// 
		resources.ApplyResources(this._panelTraceConfigEditor, "_panelTraceConfigEditor");
		this._panelTraceConfigEditor.Name = "_panelTraceConfigEditor";
		// 
		// TraceConfigDialog
		// 
		this.AcceptButton = this._btOk;
		resources.ApplyResources(this, "$this");
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.CancelButton = this._btCancel;
		this.Controls.Add(this._btOk);
		this.Controls.Add(this._btCancel);
		this.Controls.Add(this._panelTraceConfigEditor);
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "TraceConfigDialog";
		this.ShowInTaskbar = false;
		this.ResumeLayout(false);

	}

	/// <summary>
	/// Passes an empty visualization and no element, so the consumer stays TraceMgr and the title
	/// is unchanged.
	/// </summary>
	public void Initialize(int iProjectHandle, Guid gdApplication, ITraceMgrPacket traceMgrPacket) {
		Initialize(iProjectHandle, gdApplication, Guid.Empty, traceMgrPacket, null);
	}

	public DialogResult ShowDialogAndStorePosition() {
		return ShowDialogAndStorePosition(null);
	}

	/// <summary>
	/// Returns Cancel without showing the dialog when there is no editor or the editor reports
	/// itself unusable. The saved placement is restored before showing, and the state is stored
	/// only on OK, so a cancelled session leaves the stored placement unchanged.
	/// </summary>
	public DialogResult ShowDialogAndStorePosition(IWin32Window owner) {
		DialogResult result = DialogResult.Cancel;
		bool bDialogUsable = false;
		if(_panelTraceConfigEditor != null) {
			bDialogUsable = _panelTraceConfigEditor.IsDialogUsable();
		}
		if(bDialogUsable) {
			Guid TRACE_CONFIG = new Guid("{B76B0C95-74AF-4EA4-A99A-4F8F3DDC48C7}");
			DialogHelper.RestoreStateWithPosition(this, TRACE_CONFIG);
			result = ShowDialog(owner);
			if(result == DialogResult.OK) {
				DialogHelper.StoreState(this, TRACE_CONFIG);
			}
		}
		return result;
	}

	public void Initialize(int iProjectHandle, Guid gdApplication, Guid gdVisualization, ITraceMgrPacket traceMgrPacket) {
		Initialize(iProjectHandle, gdApplication, gdVisualization, traceMgrPacket, null);
	}



	public void Initialize(int iProjectHandle, Guid gdApplication, Guid gdVisualization, ITraceMgrPacket traceMgrPacket, IVisualElem element) {
		InitializeComponent();

		// If the editor does not implement the interface, editor initialization is skipped, but
		// the data source below is still set.
		ITraceConfigEditor iTraceConfigEditor = this._panelTraceConfigEditor as ITraceConfigEditor;

		this._panelTraceConfigEditor.SetDataSource(_dataSource);

		if(iTraceConfigEditor != null) {
			ETraceMgrPacketConsumer consumer = ETraceMgrPacketConsumer.TraceMgr;
			// A trend element switches both the consumer and the window title to trend mode.
			if(Common.Utils.IsTrendElement(element)) {
				consumer = ETraceMgrPacketConsumer.Trend;
				Text = Strings.TrendConfiguration_Title;
			}

			// Always passes no storage configurator and requests modal mode.
			iTraceConfigEditor.Initialize(iProjectHandle, gdApplication, gdVisualization, traceMgrPacket, consumer, null, true);
		}
	}

	public void SetOwningEditor(IEditor editor) {
		this._panelTraceConfigEditor.SetOwningEditor(editor);
	}

	/// <summary>
	/// Builds the controls only if no earlier Initialize did, so this overload may follow another
	/// one.
	/// </summary>
	public void Initialize(int iProjectHandle, Guid gdApplication, Guid gdVisualization, ITraceMgrPacket traceMgrPacket, ETraceMgrPacketConsumer eConsumer, ITrendStorageConfigurator trendStorageConfigurator, bool bModal) {
		if(this._panelTraceConfigEditor == null) {
			InitializeComponent();
		}
		this._panelTraceConfigEditor.Initialize(iProjectHandle, gdApplication, gdVisualization, traceMgrPacket, eConsumer, trendStorageConfigurator, bModal);
		if(ETraceMgrPacketConsumer.Trend == eConsumer) {
			Text = Strings.TrendConfiguration_Title;
		}
	}

	/// <summary>
	/// Commits the editor's edits and returns the resulting packet from the editor.
	/// </summary>
	public ITraceMgrPacket SaveChanges() {
		return this._panelTraceConfigEditor.SaveChanges();
	}

	public ITraceMgrPacket ModifiedPacket {
		get {
			return this._panelTraceConfigEditor.GetModifiedPackage();
		}
	}

	#region IHasAssociatedOnlineHelpTopic Members

	/// <summary>
	/// No keyword is supplied; help is located through the URL the editor provides.
	/// </summary>
	public string GetOnlineHelpKeyword() {
		return null;
	}

	public string GetOnlineHelpUrl() {
		return this._panelTraceConfigEditor.GetOnlineHelpUrl();
	}

	#endregion IHasAssociatedOnlineHelpTopic Members

	/// <summary>
	/// OK carries a DialogResult, so the form closes after this handler. Saving here commits the
	/// edits once the user confirms.
	/// </summary>
	private void OnbtOk_Click(object sender, EventArgs e) {
		this._panelTraceConfigEditor.SaveChanges();
	}

	private TraceConfigDialogLayoutEngine _layoutEngine;
	public override System.Windows.Forms.Layout.LayoutEngine LayoutEngine {
		get {
			if(_layoutEngine == null) {
				_layoutEngine = new TraceConfigDialogLayoutEngine();
			}

			return _layoutEngine;
		}
	}

	/// <summary>
	/// Reads the scaling factors once, when the engine is created. The engine itself is created
	/// lazily by the property above.
	/// </summary>
	class TraceConfigDialogLayoutEngine : System.Windows.Forms.Layout.LayoutEngine {

		private float _fScaleFactorX;
		private float _fScaleFactorY;

		internal TraceConfigDialogLayoutEngine() {
			SizeF scalingFactors = PELTELOR.ElreVia.VisualElem.Trace.Common.ScalingMeasuringForm.ScalingFactors;
			_fScaleFactorX = scalingFactors.Width;
			_fScaleFactorY = scalingFactors.Height;
		}

		/// <summary>
		/// The cast truncates toward zero. With a factor of 1.25, a width of 80 becomes 100.
		/// </summary>
		private int ScaleHorizontally(int iWidth) {
			return (int)(iWidth * _fScaleFactorX);
		}

		private int ScaleVertically(int iHeight) {
			return (int)(iHeight * _fScaleFactorY);
		}

		/// <summary>
		/// At scale 1 with a 600×400 dialog and a 23-pixel caption, the button Y is 400−20−24−23 =
		/// 333. Cancel sits at X 500 and OK at X 600−20−160−5 = 415. The editor is sized to the
		/// full bounds, so the buttons overlap it.
		/// </summary>
		public override bool Layout(object container, System.Windows.Forms.LayoutEventArgs layoutEventArgs) {
			TraceConfigDialog layoutingPanel = (TraceConfigDialog)container;

			int iDialogWidth = layoutingPanel.Bounds.Width;
			int iDialogHeight = layoutingPanel.Bounds.Height;

			int iButtonWidth = ScaleHorizontally(80);
			int iButtonHeight = ScaleVertically(24);

			int iButtonOffsetX = ScaleHorizontally(5);

			int iRightMargin = ScaleHorizontally(20);
			int iBottomMargin = ScaleVertically(20);

			// Bounds measures the outer window while the buttons are placed in client coordinates.
			// Subtracting the caption height moves them up into the visible area.
			int iButtonOffsetY = layoutingPanel.Bounds.Height - iBottomMargin - iButtonHeight - System.Windows.Forms.SystemInformation.CaptionHeight;

			layoutingPanel._panelTraceConfigEditor.SetBounds(0, 0, iDialogWidth, iDialogHeight);
			Rectangle buttonRectangle = layoutingPanel._btCancel.Bounds;
			buttonRectangle.Width = iButtonWidth;
			buttonRectangle.Height = iButtonHeight;
			buttonRectangle.X = layoutingPanel.Bounds.Width - iRightMargin - iButtonWidth;
			buttonRectangle.Y = iButtonOffsetY;
			layoutingPanel._btCancel.Bounds = buttonRectangle;

			buttonRectangle = layoutingPanel._btOk.Bounds;
			buttonRectangle.Width = iButtonWidth;
			buttonRectangle.Height = iButtonHeight;
			buttonRectangle.X = layoutingPanel.Bounds.Width - iRightMargin - 2 * iButtonWidth - iButtonOffsetX;
			buttonRectangle.Y = iButtonOffsetY;
			layoutingPanel._btOk.Bounds = buttonRectangle;

			return false;
		}
	}
}
}

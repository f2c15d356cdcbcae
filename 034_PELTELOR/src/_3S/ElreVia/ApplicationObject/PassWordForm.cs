/*
 * Lets the user pick how an application object's download is protected: no encryption, simple
 * encryption, encryption with firm and product codes, or X.509 certificates. Reload reads the
 * object through the hosting editor, selects the matching dropdown entry, works out whether X.509
 * and dongle encryption are supported, and hands off to UpdateEncryptionFields to show, hide,
 * enable and fill the groups. User changes go back to the object through GetObjectToModify, and
 * the _bReloadActive flag keeps those change handlers from writing while the control sets its own
 * values. Chosen certificates live as rows in CertSelectionModel, and SaveUpdatedCertificates
 * turns the rows into thumbprints on the object. Initialize must be called before anything that
 * reads the object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;

namespace PELTELOR.ElreVia.ApplicationObject
{
	public partial class EncryptionProperties : UserControl, IPropertiesEditorView, IEditor
	{
		#region fields
		/// <summary>
		/// Hosting editor that all object access, ProjectHandle and ObjectGuid go through; until
		/// Initialize sets it, those members throw a NullReferenceException.
		/// </summary>
		private IEditor _editor;
		/// <summary>
		/// True while Reload or the certificate dialog is running; the change handlers check it so
		/// that values set by the code itself are not written back to the object.
		/// </summary>
		private bool _bReloadActive = false;
		/// <summary>
		/// Both support flags are set in Reload and read by UpdateEncryptionFields to decide
		/// whether the dongle group and the X.509 group may be enabled.
		/// </summary>
		private bool _bDongleEncryptionSupported = false;
		private bool _bX509EncryptionSupported = false;
		private CertSelectionModel _model;
		private TreeTableView _treeTableView = new TreeTableView();
		/// <summary>
		/// Static and shared by every instance; the first constructor to run loads them.
		/// </summary>
		private static Bitmap BITMAP_CERT_STORE_OPEN = null;
		internal static Bitmap BITMAP_CERT = null;
		internal static Bitmap BITMAP_CERT_PRIVKEY = null;
		internal static Bitmap BITMAP_CERT_UNTRUSTED = null;
		/// <summary>
		/// These indices must match the order in which the constructor adds the dropdown items.
		/// </summary>
		private int _INDEX_NO_ENC = 0;
		private int _INDEX_SIMPLE_ENC = 1;
		private int _INDEX_EXT_ENX = 2;
		private int _INDEX_X509_ENC = 3;
		#endregion

		#region ctor

		public EncryptionProperties()
		{
			InitializeComponent();
			#region images reload
			// All four bitmaps are loaded together, so testing the first one is enough to know
			// whether loading has happened.
			if (BITMAP_CERT_STORE_OPEN == null) {
				BITMAP_CERT_STORE_OPEN = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.ApplicationObject.Resources.IconCertStoreOpen.ico").ToBitmap();
				BITMAP_CERT = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.ApplicationObject.Resources.IconCert.ico").ToBitmap();
				BITMAP_CERT_PRIVKEY = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.ApplicationObject.Resources.IconCertPrivateKey.ico").ToBitmap();
				BITMAP_CERT_UNTRUSTED = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.ApplicationObject.Resources.IconCertUntrusted.ico").ToBitmap();
			}
			#endregion

			// initialize load button with an icon
			_btnLoadX509.Text = string.Empty;
			// The button shows only this icon, because its text was cleared on the line above; the
			// tooltip gives its meaning.
			_btnLoadX509.Image = BITMAP_CERT_STORE_OPEN;
			_tooltip.SetToolTip(this._btnLoadX509, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ToolTip_SelectX509Certs"));


			// fill list control
			this._dropSelection.Items.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EncSelectionNoEncryption"));
			this._dropSelection.Items.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EncSelectionSimpleEncryption"));
			this._dropSelection.Items.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EncSelectionWithLicenseManagement"));
			this._dropSelection.Items.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EncSelectionX509Certificates"));

			// Reassigned here to match the four items just added: 0 none, 1 simple, 2 license
			// management, 3 X.509.
			_INDEX_NO_ENC = 0;
			_INDEX_SIMPLE_ENC = 1;
			_INDEX_EXT_ENX = 2;
			_INDEX_X509_ENC = 3;

			// The model holds the certificate rows and the tree-table view, docked to fill the
			// panel, displays them with single selection and no in-place editing.
			this._model = new CertSelectionModel();
			this._treeTableView.Model = this._model;
			this._treeTableView.Dock = DockStyle.Fill;
			this._treeTableView.KeepColumnWidthsAdjusted = true;
			this._treeTableView.MultiSelect = false;
			this._treeTableView.ShowLines = false;
			this._treeTableView.GridLines = true;
			this._treeTableView.ShowRootLines = false;
			this._treeTableView.OpenEditOnDblClk = false;
			this._treeTableView.Indent = 5;
			// A double-click on a row opens that certificate's details.
			this._treeTableView.DoubleClick += new System.EventHandler(this._treeTableView_DoubleClick);

			this._panelTreeTable.Controls.Add(this._treeTableView);
		}
		#endregion


		#region IEditor.ctor
		/// <summary>
		/// Must run before Reload and the handlers, since they all read the object through the
		/// editor given here.
		/// </summary>
		public void Initialize(IEditor editor)
		{
			if (editor == null) throw new ArgumentNullException("editor");
			_editor = editor;
		}

		#region Properties
		public Control Control {
			get { return this; }
		}

		public int ProjectHandle {
			get { return this._editor.ProjectHandle; }
		}

		public Guid ObjectGuid {
			get { return this._editor.ObjectGuid; }
		}
		#endregion
		#endregion

		#region IPropertiesEditorView methods and properties
		/// <summary>
		/// The arguments are ignored; the object is always reached through the editor passed to
		/// Initialize.
		/// </summary>
		public void SetObject(int nProjectHandle, Guid objectGuid)
		{

			return;
		}

		/// <summary>
		/// Returns at once if a reload is already running. The flags are checked in a fixed order:
		/// if both SimpleEncryption and EncryptedDownload are true, index 1 (simple) is selected.
		/// </summary>
		public void Reload()
		{
			if (_bReloadActive) return;

			try
			{
				this._bReloadActive = true;
				IMetaObject obj = this.GetObjectToRead();

				ApplicationObject appobj = obj.Object as ApplicationObject;
				if (appobj.SimpleEncryption)
				{
					this._dropSelection.SelectedIndex = _INDEX_SIMPLE_ENC;
				}
				else if (appobj.EncryptedDownload)
				{
					this._dropSelection.SelectedIndex = _INDEX_EXT_ENX;
				}
				else if (appobj.EncryptedDownloadWithX509Certificates)
				{
					this._dropSelection.SelectedIndex = _INDEX_X509_ENC;
				}
				else
				{
					this._dropSelection.SelectedIndex = _INDEX_NO_ENC;
				}

				#region check usage of x509
				if (appobj.GetRuntimeVersion() >= new Version(3,5,10,0))
				{
					if (APEnvironment.SecurityMgr.X509CertificateProvider is IX509CertificateProvider2)
					{
						this._bX509EncryptionSupported = APEnvironment.SecurityMgr.X509CertificateProvider.IsUseCaseSupported(X509UseCase.ApplicationDownload);
					}
				}
				#endregion

				#region check usage of dongle
				// Dongle support comes from the target settings of the device the application
				// belongs to; a missing device or missing settings leaves the flag unchanged.
				IMetaObject deviceObj = APEnvironment.ObjectMgr.GetObjectToRead(obj.ProjectHandle, appobj.DeviceGuid);
				if (deviceObj != null && deviceObj.Object is IDeviceObject)
				{
					ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(((IDeviceObject) deviceObj.Object).DeviceIdentification);
					if (targetSettings != null)
					{
						this._bDongleEncryptionSupported = LocalTargetSettings.EncryptedDownloadSupported.GetBoolValue(targetSettings);
					}
				}
				#endregion

				UpdateEncryptionFields(appobj);

			}
			finally
			{
				// Cleared in finally so that an exception during reload does not leave the
				// handlers blocked.
				this._bReloadActive = false;
			}
		}


		private void UpdateEncryptionFields(ApplicationObject appobj)
		{
			Version objRuntimeVersion = appobj.GetRuntimeVersion();
			ITargetSettings targetSettings = appobj.GetTargetSettings();
			bool bDisableComplEnc = targetSettings == null || LocalTargetSettings.CompactDownload.GetBoolValue(targetSettings);

			if ((objRuntimeVersion < new Version(3, 5, 0, 0)) || (bDisableComplEnc))
			{
				this._textFirmCode.Visible = false;
				this._textProductCode.Visible = false;
				this._lbFirmCode.Visible = false;
				this._lbProductCode.Visible = false;
				this._btLoad.Visible = false;
				this._dropSelection.Enabled = false;
				this._dropSelection.SelectedIndex = _INDEX_NO_ENC;
				return;
			}

			// Both groups are made visible again here because the "none" branch below may have
			// hidden them on an earlier call.
			this._grpX509.Visible = true;
			this._grbEncryption.Visible = true;
			// fill list of certs to sign the app
			if (appobj.EncryptedDownloadWithX509Certificates)
			{
				try
				{
					// Loads the certificates matching the stored thumbprints; if this throws, the
					// exception is swallowed and the rows stay as they were, and an empty or null
					// result also leaves them unchanged.
					X509Certificate2Collection currentSigner = ((IX509CertificateProvider2)APEnvironment.SecurityMgr.X509CertificateProvider).CollectCertificates(X509UseCase.ApplicationDownload, appobj.EncryptedDownloadX509Thumbprints);
	
					if (currentSigner != null && currentSigner.Count > 0)
					{
						this._treeTableView.SuspendLayout();
						this._model.Refill(currentSigner);
						this._treeTableView.ResumeLayout();
					}
				}
				catch
				{
				}
			}

			// decide whether app should be signed or not
			if (APEnvironment.SecurityMgr.X509CertificateProvider.IsUseCaseEnforced(X509UseCase.ApplicationSigning))
			{
				// When the provider enforces application signing, the checkbox is locked and
				// checked, whatever the object stores.
				this._cbxSignApplication.Enabled = false;
				this._cbxSignApplication.Checked = true;
			}
			else
			{
				this._cbxSignApplication.Checked = appobj.SignDownloadWithX509Certificate;
			}

			// should we enforce X.509 and disable dongle download?
			if (APEnvironment.SecurityMgr.X509CertificateProvider.IsUseCaseEnforced(X509UseCase.ApplicationDownload))
			{
				// An enforced X.509 download locks the dropdown on the X.509 entry and returns
				// before the firm and product code fields are filled.
				this._dropSelection.SelectedIndex = _INDEX_X509_ENC;
				this._dropSelection.Enabled = false;
				this._grbEncryption.Enabled = false;
				this._grpX509.Enabled = this._bX509EncryptionSupported;
				return;
			}

			// fill other fields
			this._textFirmCode.Text = appobj.FirmCode.ToString();
			this._textProductCode.Text = appobj.ProductCode.ToString();
			// The load button is disabled in every case that reaches this point.
			this._btLoad.Enabled = false;

			// refresh gui depending on selection
			if (this._dropSelection.SelectedIndex == _INDEX_SIMPLE_ENC)
			{
				// For simple encryption the firm code is fixed by the dropdown handler, so only
				// the product code stays editable.
				this._grpX509.Enabled = false;
				this._textFirmCode.Enabled = false;
				this._grbEncryption.Enabled = this._bDongleEncryptionSupported;
			}
			else if (this._dropSelection.SelectedIndex == _INDEX_EXT_ENX)
			{
				// With license management, both firm code and product code can be edited, provided
				// dongle encryption is supported.
				this._grpX509.Enabled = false;
				this._textFirmCode.Enabled = true;
				this._grbEncryption.Enabled = this._bDongleEncryptionSupported;
			}
			else if (this._dropSelection.SelectedIndex == _INDEX_X509_ENC)
			{
				this._grpX509.Enabled = this._bX509EncryptionSupported;
				this._grbEncryption.Enabled = false;
			}
			else
			{
				// none selected
				_grpX509.Visible = false;
				// With no encryption, both groups are hidden rather than disabled.
				_grbEncryption.Visible = false;
			}

			// A white background makes the certificate list look editable only while its group is
			// enabled.
			if (this._grpX509.Enabled)
			{
				this._treeTableView.BackColor = Color.White;
			}
			else
			{
				this._treeTableView.BackColor = this.BackColor;
			}
		}


		/// <summary>
		/// Acts only when exactly one row is selected and the UI provider can display certificate
		/// details.
		/// </summary>
		void _treeTableView_DoubleClick(object sender, EventArgs e)
		{
			if (this._treeTableView.SelectedNodes != null && this._treeTableView.SelectedNodes.Count == 1)
			{
				if (APEnvironment.SecurityMgr.X509UIProvider is IX509UIService)
				{
					// The selected row's index is used to fetch the matching child node of the
					// model's sentinel.
					CertNode node = (CertNode)this._model.Sentinel.GetChild(this._treeTableView.SelectedNodes[0].Index);
					if (node != null && node.Certificate != null)
					{
						((IX509UIService)APEnvironment.SecurityMgr.X509UIProvider).DisplayCertificateDetails(node.Certificate, this.Handle);
					}
				}
			}
		}

		/// <summary>
		/// Nothing is buffered: every handler writes to the object as soon as the user changes a
		/// value.
		/// </summary>
		public void Save(bool bCommit)
		{
			// nothing to do
		}

		public IMetaObject GetObjectToRead()
		{
			return _editor.GetObjectToRead();
		}

		public IMetaObject GetObjectToModify()
		{
			return _editor.GetObjectToModify();
		}
		#endregion

		#region Events
		/// <summary>
		/// Writes the new selection to the object. No encryption zeroes both codes and clears the
		/// thumbprints; simple sets the firm code to ELREVIA_FIRMCODE and clears the thumbprints;
		/// license management keeps the codes and clears the thumbprints; X.509 zeroes the codes
		/// and saves the current rows as thumbprints. The fields are then refreshed.
		/// </summary>
		void _dropSelection_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!_bReloadActive)
			{
				try
				{
					// A null object means it cannot be written, so Reload restores the display
					// from the stored state.
					IMetaObject obj = GetObjectToModify();
					if (obj != null)
					{
						ApplicationObject appobj = obj.Object as ApplicationObject;
						if (appobj != null)
						{
							if (this._dropSelection.SelectedIndex == _INDEX_NO_ENC)
							{
								appobj.FirmCode = 0;
								appobj.ProductCode = 0;
								appobj.SetEncryptedDownloadX509Thumbprints(null);
							}
							else if (this._dropSelection.SelectedIndex == _INDEX_SIMPLE_ENC)
							{
								appobj.FirmCode = ApplicationObject.ELREVIA_FIRMCODE;
								appobj.SetEncryptedDownloadX509Thumbprints(null);
							}
							else if (this._dropSelection.SelectedIndex == _INDEX_EXT_ENX)
							{
								appobj.SetEncryptedDownloadX509Thumbprints(null);
							}
							else if (this._dropSelection.SelectedIndex == _INDEX_X509_ENC)
							{
								appobj.FirmCode = 0;
								appobj.ProductCode = 0;
								if (APEnvironment.SecurityMgr.X509CertificateProvider.IsUseCaseEnforced(X509UseCase.ApplicationSigning))
								{
									// Keeps the checkbox checked under enforced signing before the
									// sign flag is saved along with the thumbprints.
									_cbxSignApplication.Checked = true;
								}
								SaveUpdatedCertificates();
							}
							UpdateEncryptionFields(appobj);
						}
						else
						{
							// error
							Reload();
						}
					}
					else
					{
						// object cannot be written - reload
						Reload();
					}
				}
				catch (Exception ex)
				{
					// Any failure is reported to the user as a message and not rethrown.
					APEnvironment.Engine.MessageService.Error(ex.Message);
				}
			}
		}

		void _textFirmCode_TextChanged(object sender, System.EventArgs e)
		{
			if (!_bReloadActive)
			{
				try
				{
					IMetaObject obj = GetObjectToModify();
					if (obj != null)
					{
						ApplicationObject appobj = obj.Object as ApplicationObject;
						if (appobj != null)
						{
							UInt32 firmCode;
							// Only values that fit UInt32 are stored: "-1", "4294967296" or an
							// empty box fail to parse, show an error next to the box and leave the
							// object's previous firm code in place.
							if (UInt32.TryParse(this._textFirmCode.Text, out firmCode))
							{
								appobj.FirmCode = firmCode;
								// Passing null clears an error shown by an earlier invalid entry.
								this._errorProvider.SetError(this._textFirmCode, null);
							}
							else
							{
								this._errorProvider.SetError(this._textFirmCode, string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidFirmCode")));
							}
						}
						else
						{
							// error
							Reload();
						}
					}
					else
					{
						// object cannot be written - reload
						Reload();
					}
				}
				catch (Exception ex)
				{
					APEnvironment.Engine.MessageService.Error(ex.Message);
				}
			}
		}

		void _textProductCode_TextChanged(object sender, System.EventArgs e)
		{
			if (!_bReloadActive)
			{
				try
				{
					IMetaObject obj = GetObjectToModify();
					if (obj != null)
					{
						ApplicationObject appobj = obj.Object as ApplicationObject;
						if (appobj != null)
						{
							UInt32 productCode;
							// Same rule as the firm code: a value that does not parse as UInt32
							// shows an error and the stored product code stays unchanged.
							if (UInt32.TryParse(this._textProductCode.Text, out productCode))
							{
								appobj.ProductCode = productCode;
								this._errorProvider.SetError(this._textProductCode, null);
							}
							else
							{
								this._errorProvider.SetError(this._textProductCode, string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidProductCode")));
							}
						}
						else
						{
							// error
							Reload();
						}
					}
					else
					{
						// object cannot be written - reload
						Reload();
					}
				}
				catch (Exception ex)
				{
					APEnvironment.Engine.MessageService.Error(ex.Message);
				}
			}
		}

		/// <summary>
		/// Sets the reload flag while the dialog runs, so that a Reload called from inside returns
		/// at once; SaveUpdatedCertificates does not check the flag and still writes.
		/// </summary>
		private void _btnLoadX509_Click(object sender, EventArgs e)
		{
			try
			{
				this._bReloadActive = true;
				if (APEnvironment.SecurityMgr.X509UIProvider is IX509UIService)
				{
					if (APEnvironment.SecurityMgr.X509CertificateProvider is IX509CertificateProvider2)
					{
						ApplicationObject appobj = this.GetObjectToRead().Object as ApplicationObject;
						X509Certificate2Collection currentSigner = ((IX509CertificateProvider2)APEnvironment.SecurityMgr.X509CertificateProvider).CollectCertificates(X509UseCase.ApplicationDownload, appobj.EncryptedDownloadX509Thumbprints);
						// The dialog opens with the currently stored certificates preselected, and
						// its result replaces all rows before being saved.
						X509Certificate2Collection newSigner = ((IX509UIService)APEnvironment.SecurityMgr.X509UIProvider).DisplayAndSelectCertificates(X509UseCase.ApplicationDownload, currentSigner, this.ProjectHandle, this.ObjectGuid, null);
						this._model.Refill(newSigner);
						SaveUpdatedCertificates();
					}
				}
				return;
			}
			catch (Exception exc)
			{
				APEnvironment.Engine.MessageService.Error(exc.Message);
				return;
			}
			finally
			{
				this._bReloadActive = false;
			}
		}

		/// <summary>
		/// This method saves currently selected thumbprints to application object
		/// </summary>
		private void SaveUpdatedCertificates()
		{
			// Thumbprints are collected in row order; with no rows the array stays null until the
			// object is known to be an ApplicationObject.
			String[] thumbprints = null;
			try
			{
				if (this._model.Sentinel.ChildCount > 0)
				{
					thumbprints = new String[this._model.Sentinel.ChildCount];
					for (int i = 0; i < this._model.Sentinel.ChildCount; i++)
					{
						CertNode node = this._model.Sentinel.GetChild(i) as CertNode;
						// Assumes every child of the sentinel is a CertNode holding a certificate,
						// which Refill ensures.
						thumbprints[i] = node.Certificate.Thumbprint;
					}
				}

				IMetaObject obj = GetObjectToModify();
				if (obj != null)
				{
					if (obj.Object is ApplicationObject)
					{
						if (thumbprints == null)
						{
							// a dummy entry is stored instead of an empty thumbprint list
							thumbprints = new string[] { "0" };
						}
						((ApplicationObject)obj.Object).SetEncryptedDownloadX509Thumbprints(thumbprints);
						((ApplicationObject)obj.Object).SignDownloadWithX509Certificate = this._cbxSignApplication.Checked;
					}
					else
					{
						// error
						Reload();
					}
				}
				else
				{
					// object cannot be written - reload
					Reload();
				}
			}
			catch (Exception ex)
			{
				// Errors are shown through the message service together with a key that identifies
				// this save operation.
				APEnvironment.MessageService.Error(ex.Message, "EncryptionProperties_SavingCertificates");
			}
		}


		/// <summary>
		/// A user change to the checkbox is stored through SaveUpdatedCertificates, which also
		/// rewrites the thumbprints from the current rows.
		/// </summary>
		private void _cbxSignApplication_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bReloadActive)
			{
				SaveUpdatedCertificates();
			}
		}
		#endregion
	}

	/// <summary>
	/// The GUID identifies this factory type to the framework that looks up editor view factories.
	/// </summary>
	[TypeGuidAttribute("{468DDFBC-F2BA-4BAD-A046-05C5B875329B}")]
	public class EncryptionPropertiesFactory : IPropertiesEditorViewFactory, IEditorViewFactory
	{
		#region IPropertiesEditorViewFactory methods

		/// <summary>
		/// The stub is ignored; each call returns a new control, which must still be initialized
		/// with its editor.
		/// </summary>
		public IPropertiesEditorView Create(IMetaObjectStub mos)
		{
			return new EncryptionProperties();
		}
		#endregion

		#region IEditorViewFactory methods
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Accepts ApplicationObject and any subclass; a null type is rejected and the embedded
			// types are not checked.
			return objectType != null && typeof(ApplicationObject).IsAssignableFrom(objectType);
		}

		/// <summary>
		/// The same small icon serves both sizes.
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}
		#endregion

		#region IPropertiesEditorViewFactory{IEditorViewFactory methods

		/// <summary>
		/// Description and Name return the same resource string.
		/// </summary>
		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ApplicationEncryptionOptions"); }
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ApplicationEncryptionOptions"); }
		}

		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.ApplicationObject.Resources.ApplicationSmall.ico");
			}
		}
		#endregion
	}

	/// <summary>
	/// Six columns: an icon column with an empty header, then issued for, issued by, valid from,
	/// valid until and thumbprint; each root row is a CertNode for one certificate.
	/// </summary>
	public class CertSelectionModel : AbstractTreeTableModel
	{

		#region ctor

		internal CertSelectionModel()
		{
			base.UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
			base.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EncIssuedFor"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			base.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EncIssuedBy"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			base.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EncValidFrom"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			base.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EncValidUntil"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			base.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EncThumbprint"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}
		#endregion

		/// <summary>
		/// Always clears the existing rows first, so a null collection leaves the list empty.
		/// </summary>
		internal void Refill(X509Certificate2Collection certs)
		{
			base.UnderlyingModel.ClearRootNodes();
			if (certs != null)
			{
				foreach (X509Certificate2 cert in certs)
				{
					CertNode node = new CertNode(cert);
					base.UnderlyingModel.AddRootNode(node);
				}
			}
		}
	}
}

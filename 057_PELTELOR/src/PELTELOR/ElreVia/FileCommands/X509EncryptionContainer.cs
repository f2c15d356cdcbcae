/*
 * Sets up certificate-based encryption for the primary project and applies it on save. On load it
 * asks the security manager's UI provider for a dedicated encryption control. If one is served,
 * that control replaces the built-in label and certificate box inside the panel, and Save hands
 * its work to it. Otherwise the control lists the subjects of the project's certificates, or of a
 * fallback list for application encryption, and Save enables encryption with that list. OnLoad
 * must run before Save, because both paths rely on fields that OnLoad fills.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Reporting;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.FileCommands
{
    public class X509EncryptionContainer : UserControl
    {
        #region data
        /// <summary>
        /// Filled only when no encryption control is served, and stays null if neither source
        /// returns a list.
        /// </summary>
        IList<X509Certificate2> _x509CircleOfTrust;
        PELTELOR.ElreVia.Core.Security.IX509ProjectEncryptionControl _controlProjectEncryption;
        #endregion

        #region ctor
        public X509EncryptionContainer()
        {
            InitializeComponent();
        }
        #endregion

        #region override OnLoad
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            int hPrj = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            // A non-null result puts this control into delegating mode for both display and Save.
            _controlProjectEncryption = APEnvironment.SecurityMgrOrNull.X509UIProvider.ServeProjectEncryptionControl();
            if (_controlProjectEncryption != null)
            {
                _controlProjectEncryption.Initialize(hPrj);
                // The built-in label and certificate box are removed by key so the served control
                // takes their place in the panel.
                _panel.Controls.RemoveByKey(_lbInfo2.Name);
                _panel.Controls.RemoveByKey(_tbCerts.Name);
                _panel.Controls.Add(_controlProjectEncryption.Control);
            }
            else
            {
                _x509CircleOfTrust = APEnvironment.ObjectMgr.GetX509CircleOfTrust(hPrj);
                // Falls back to the application-encryption list when the project has none of its
                // own.
                if (_x509CircleOfTrust == null)
                    _x509CircleOfTrust = APEnvironment.SecurityMgrOrNull.X509CertificateProvider.GetX509CircleOfTrust(X509UseCase.ApplicationEncryption, null);

                if (_x509CircleOfTrust != null && _x509CircleOfTrust.Count > 0)
                {
                    foreach (X509Certificate2 cert in _x509CircleOfTrust)
                    {
                        // Each subject goes on its own line, so three certificates give three
                        // lines in the read-only box.
                        _tbCerts.Text += cert.Subject + Environment.NewLine;
                    }
                }
            }
        }
        #endregion

        #region internal Save
        internal bool Save(ref string stMessage, ref Control failedControl)
        {
            if (_controlProjectEncryption != null)
            {
                // Saving is handed over entirely, and the served control sets the message and the
                // failing control itself.
                return _controlProjectEncryption.Save(ref stMessage, ref failedControl);
            }
            try
            {
                int hPrj = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                APEnvironment.ObjectMgr.EnableX509ProjectEncryption(hPrj, _x509CircleOfTrust);
                // Marks the project dirty so that the encryption change is kept when the project
                // is saved.
                APEnvironment.Engine.Projects.GetProjectByHandle(hPrj).SetDirty();
                return true;
            }
            catch (Exception ex)
            {
                stMessage = ex.Message;
                // Points the caller at the certificate box as the control that failed.
                failedControl = _tbCerts;
                return false;
            }
        } 
        #endregion

        #region component designer part
        private System.ComponentModel.IContainer components;
        private Panel _panel;
        private Label _lbInfo2;
        private TextBox _tbCerts;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(X509EncryptionContainer));
            this._panel = new Panel();
            this._tbCerts = new TextBox();
            this._lbInfo2 = new Label();
            this._panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _panel
            // 
            this._panel.Controls.Add(this._lbInfo2);
            this._panel.Controls.Add(this._tbCerts);
            resources.ApplyResources(this._panel, "_panel");
            this._panel.Name = "_panel";
            // 
            // _tbCerts
            // 
            resources.ApplyResources(this._tbCerts, "_tbCerts");
            this._tbCerts.Name = "_tbCerts";
            this._tbCerts.ReadOnly = true;
            // 
            // _lbInfo2
            // 
            resources.ApplyResources(this._lbInfo2, "_lbInfo2");
            this._lbInfo2.FlatStyle = FlatStyle.System;
            this._lbInfo2.Name = "_lbInfo2";
            // 
            // X509EncryptionContainer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._panel);
            this.Name = "X509EncryptionContainer";
            this._panel.ResumeLayout(false);
            this._panel.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}

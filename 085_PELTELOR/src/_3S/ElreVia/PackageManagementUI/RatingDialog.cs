/*
 * Collects a product review for one SKU, checks the fields and posts them as a URL-encoded form
 * over HTTP. It reads the reply's leading "Fehler:" or "Erfolg:" marker to show an error or an
 * information message. On success, or when a reminder button is used, it changes the
 * rating-reminder options in OptionHelper and disposes itself. Stored account options prefill the
 * email and password, and the UI culture picks the storeview sent with the post.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using System.Web;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.PackageManagementUI
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_package_manager.htm")]
    public class RatingDialog : System.Windows.Forms.Form
    {
        #region Fields

        /// <summary>
        /// Passed in by the constructor and sent URL-encoded as the sku field.
        /// </summary>
        private string _skuNumber;
        /// <summary>
        /// Always "de" or "en" once the full constructor has run, and it selects which storeview
        /// parameter string is posted.
        /// </summary>
        private string _language;
        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructor

        public RatingDialog()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // White pixels of the star image are made transparent, and the same bitmap instance is
            // shown in both rating group boxes.
            Bitmap bmp = Properties.Resources.RatingStars;
            bmp.MakeTransparent(Color.White);
            this.pictureBox1.Image = bmp;
            this.pictureBox2.Image = bmp;

        }

        /// <summary>
        /// Only a German effective culture gives "de"; every other language, such as French, falls
        /// back to "en". Credentials are copied in only when account options exist, otherwise the
        /// boxes stay empty. The two reminder buttons are shown or hidden together.
        /// </summary>
        public RatingDialog(string packageName, string skuNumber, bool showReminderButtons)
            : this()
        {
            this._packageLabel.Text = packageName;
            this._skuNumber = skuNumber;
            if (ComponentManager.Singleton.EffectiveCulture.TwoLetterISOLanguageName == "de")
            {
                this._language = "de";
            }
            else
            {
                this._language = "en";
            }
            if (OptionHelper.HasAccountOptions())
            {
                this._emailTextbox.Text = OptionHelper.StoreLoginname;
                this._passwordTextbox.Text = OptionHelper.StorePassword;
            }
            this._remindNeverButton.Visible = showReminderButtons;
            this._remindLaterButton.Visible = showReminderButtons;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Checks run in a fixed order and stop at the first gap, so the user sees one error at a
        /// time. For each rating group it fails only if none of its six buttons, including button
        /// 0, is checked.
        /// </summary>
        private bool CheckFields()
        {
            if (string.IsNullOrEmpty(this._emailTextbox.Text))
            {
                APEnvironment.Engine.MessageService.Error(Properties.Resources.RatingErrorEmailMissing);
                return false;
            }
            if (string.IsNullOrEmpty(this._passwordTextbox.Text))
            {
                APEnvironment.Engine.MessageService.Error(Properties.Resources.RatingErrorPasswordMissing);
                return false;
            }
            if (string.IsNullOrEmpty(this._nameTextBox.Text))
            {
                APEnvironment.Engine.MessageService.Error(Properties.Resources.RatingErrorNameMissing);
                return false;
            }
            if (string.IsNullOrEmpty(this._titleTextbox.Text))
            {
                APEnvironment.Engine.MessageService.Error(Properties.Resources.RatingErrorTitleMissing);
                return false;
            }
            if (string.IsNullOrEmpty(this._detailTextbox.Text))
            {
                APEnvironment.Engine.MessageService.Error(Properties.Resources.RatinErrorDetailMissing);
                return false;
            }
            if (((!this._qualityRadioButton0.Checked && !this._qualityRadioButton1.Checked) && (!this._qualityRadioButton2.Checked && !this._qualityRadioButton3.Checked)) && 
                (!this._qualityRadioButton4.Checked && !this._qualityRadioButton5.Checked))
            {
                APEnvironment.Engine.MessageService.Error(Properties.Resources.RatingErrorQualityRatingMissing);
                return false;
            }
            if (((!this._functionalityRadioButton0.Checked && !this._functionalityRadioButton1.Checked) && 
                (!this._functionalityRadioButton2.Checked && !this._functionalityRadioButton3.Checked)) && 
                (!this._functionalityRadioButton4.Checked && !this._functionalityRadioButton5.Checked))
            {
                APEnvironment.Engine.MessageService.Error(Properties.Resources.RatingErrorFunctionalRatingMissing);
                return false;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Nothing is sent unless CheckFields passes.
        /// </summary>
        private void _sendButton_Click(object sender, System.EventArgs e)
        {
            if (CheckFields())
            {
                try
                {
                    using (WebClient webclient = new WebClient())
                    {
                        const string STOREVIEW_POST_PARAMETER_DE = "&storeview=integrated_de&additional_storeviews=default (de)";
                        const string STOREVIEW_POST_PARAMETER_EN = "&storeview=integrated_en&additional_storeviews=en";
                        const string RATING_POST_URL = "https://store.example/apps/review_product/post/";
                        const string USER_AGENT_HEADER = "user-agent";
                        const string USER_AGENT = "ELREVIA";
                        //header definition
                        webclient.Headers.Add(USER_AGENT_HEADER, USER_AGENT);
                        // Single-string "name: value" form of Add. It declares the body as form
                        // data, which is the format postData is built in.
                        webclient.Headers.Add("Content-Type: application/x-www-form-urlencoded\r\n");

                        //Post data
                        string storeviewString = STOREVIEW_POST_PARAMETER_EN;
                        if (this._language == "de")
                        {
                            storeviewString = STOREVIEW_POST_PARAMETER_DE;
                        }

                        //rating settings
                        int functionalRatingValue = 1;
                        if (this._functionalityRadioButton1.Checked)
                        {
                            functionalRatingValue = 1;
                        }
                        else if (this._functionalityRadioButton2.Checked)
                        {
                            functionalRatingValue = 2;
                        }
                        else if (this._functionalityRadioButton3.Checked)
                        {
                            functionalRatingValue = 3;
                        }
                        else if (this._functionalityRadioButton4.Checked)
                        {
                            functionalRatingValue = 4;
                        }
                        else if (this._functionalityRadioButton5.Checked)
                        {
                            functionalRatingValue = 5;
                        }
                        // Mapped the same way as the functionality rating: buttons 1 to 5 give 1
                        // to 5, and button 0 leaves the starting value 1.
                        int qualityRatingValue = 1;
                        if (this._qualityRadioButton1.Checked)
                        {
                            qualityRatingValue = 1;
                        }
                        else if (this._qualityRadioButton2.Checked)
                        {
                            qualityRatingValue = 2;
                        }
                        else if (this._qualityRadioButton3.Checked)
                        {
                            qualityRatingValue = 3;
                        }
                        else if (this._qualityRadioButton4.Checked)
                        {
                            qualityRatingValue = 4;
                        }
                        else if (this._qualityRadioButton5.Checked)
                        {
                            qualityRatingValue = 5;
                        }

                        //encoding
                        UTF8Encoding encoding = new UTF8Encoding();
                        // Every user value is URL-encoded, so for example "a b@x" is sent as
                        // "a+b%40x". The storeview string is appended as written. The
                        // functionality rating goes in ratings[6] and the quality rating in
                        // ratings[5].
                        string postData = "&email=" + HttpUtility.UrlEncode(this._emailTextbox.Text) +
                            "&password=" + HttpUtility.UrlEncode(this._passwordTextbox.Text) +
                            storeviewString +
                            "&sku=" + HttpUtility.UrlEncode(this._skuNumber) +
                            "&nickname=" + HttpUtility.UrlEncode(this._nameTextBox.Text) +
                            "&title=" + HttpUtility.UrlEncode(this._titleTextbox.Text) +
                            "&detail=" + HttpUtility.UrlEncode(this._detailTextbox.Text) +
                            "&ratings[6]=" + HttpUtility.UrlEncode(functionalRatingValue.ToString()) +
                            "&ratings[5]=" + HttpUtility.UrlEncode(qualityRatingValue.ToString());
                        // The body is sent as UTF-8, and the reply is decoded with the same
                        // encoding below.
                        byte[] postDataBytes = encoding.GetBytes(postData);

                        //Upload and get response message
                        byte[] responseBytes = webclient.UploadData(RATING_POST_URL, "POST", postDataBytes);
                        string responseString = encoding.GetString(responseBytes, 0, responseBytes.Length);
                        // Replace removes every occurrence of the marker, not only the leading
                        // one. A reply with neither marker shows nothing and leaves the dialog
                        // open.
                        if (responseString.StartsWith("Fehler:"))
                        {
                            responseString = responseString.Replace("Fehler:", string.Empty);
                            APEnvironment.Engine.MessageService.Error(responseString);
                        }
                        else if (responseString.StartsWith("Erfolg:"))
                        {
                            responseString = responseString.Replace("Erfolg:", string.Empty);
                            APEnvironment.Engine.MessageService.Information(responseString);
                            // Setting the reminder date to the largest possible value pushes the
                            // next reminder out indefinitely after a successful rating.
                            OptionHelper.ReminderDate = DateTime.MaxValue;
                            this.Dispose();
                        }
                    }
                }
                catch (Exception ex)
                {
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                }
            }            
        }

        /// <summary>
        /// Fourteen days are added to the stored reminder date, not to today. A stored day D
        /// therefore becomes D+14 even if D is already past.
        /// </summary>
        private void _rememberLaterButton_Click(object sender, System.EventArgs e)
        {
            OptionHelper.ReminderDate = OptionHelper.ReminderDate.AddDays(14);
            this.Dispose();
        }

        /// <summary>
        /// Sets the persistent suppression flag instead of changing the reminder date.
        /// </summary>
        private void _remeberNeverButton_Click(object sender, System.EventArgs e)
        {
            OptionHelper.SuppressRatingReminder = true;
            this.Dispose();
        }

        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (components != null)
                    components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout, texts and sizes come from the form's resources. The cancel button closes the
        /// form via DialogResult and CancelButton, and it has no Click handler.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RatingDialog));
            this._emailLabel = new System.Windows.Forms.Label();
            this._ratingDetailLabel = new System.Windows.Forms.Label();
            this._ratingTitel = new System.Windows.Forms.Label();
            this._nicknameLabel = new System.Windows.Forms.Label();
            this._passwordLabel = new System.Windows.Forms.Label();
            this._emailTextbox = new System.Windows.Forms.TextBox();
            this._passwordTextbox = new System.Windows.Forms.TextBox();
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this._titleTextbox = new System.Windows.Forms.TextBox();
            this._detailTextbox = new System.Windows.Forms.TextBox();
            this._groupBox1 = new System.Windows.Forms.GroupBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this._functionalityRadioButton5 = new System.Windows.Forms.RadioButton();
            this._functionalityRadioButton4 = new System.Windows.Forms.RadioButton();
            this._functionalityRadioButton3 = new System.Windows.Forms.RadioButton();
            this._functionalityRadioButton2 = new System.Windows.Forms.RadioButton();
            this._functionalityRadioButton1 = new System.Windows.Forms.RadioButton();
            this._functionalityRadioButton0 = new System.Windows.Forms.RadioButton();
            this._groupBox2 = new System.Windows.Forms.GroupBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this._qualityRadioButton5 = new System.Windows.Forms.RadioButton();
            this._qualityRadioButton4 = new System.Windows.Forms.RadioButton();
            this._qualityRadioButton3 = new System.Windows.Forms.RadioButton();
            this._qualityRadioButton2 = new System.Windows.Forms.RadioButton();
            this._qualityRadioButton1 = new System.Windows.Forms.RadioButton();
            this._qualityRadioButton0 = new System.Windows.Forms.RadioButton();
            this._cancelButton = new System.Windows.Forms.Button();
            this._sendButton = new System.Windows.Forms.Button();
            this._infoLabel = new System.Windows.Forms.Label();
            this._productLabel = new System.Windows.Forms.Label();
            this._packageLabel = new System.Windows.Forms.Label();
            this._remindLaterButton = new System.Windows.Forms.Button();
            this._remindNeverButton = new System.Windows.Forms.Button();
            this._groupBox3 = new System.Windows.Forms.GroupBox();
            this._groupBox4 = new System.Windows.Forms.GroupBox();
            this._groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this._groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this._groupBox3.SuspendLayout();
            this._groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // _emailLabel
            // 
            resources.ApplyResources(this._emailLabel, "_emailLabel");
            this._emailLabel.Name = "_emailLabel";
            // 
            // _ratingDetailLabel
            // 
            resources.ApplyResources(this._ratingDetailLabel, "_ratingDetailLabel");
            this._ratingDetailLabel.Name = "_ratingDetailLabel";
            // 
            // _ratingTitel
            // 
            resources.ApplyResources(this._ratingTitel, "_ratingTitel");
            this._ratingTitel.Name = "_ratingTitel";
            // 
            // _nicknameLabel
            // 
            resources.ApplyResources(this._nicknameLabel, "_nicknameLabel");
            this._nicknameLabel.Name = "_nicknameLabel";
            // 
            // _passwordLabel
            // 
            resources.ApplyResources(this._passwordLabel, "_passwordLabel");
            this._passwordLabel.Name = "_passwordLabel";
            // 
            // _emailTextbox
            // 
            resources.ApplyResources(this._emailTextbox, "_emailTextbox");
            this._emailTextbox.Name = "_emailTextbox";
            // 
            // _passwordTextbox
            // 
            resources.ApplyResources(this._passwordTextbox, "_passwordTextbox");
            this._passwordTextbox.Name = "_passwordTextbox";
            // 
            // _nameTextBox
            // 
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.Name = "_nameTextBox";
            // 
            // _titleTextbox
            // 
            resources.ApplyResources(this._titleTextbox, "_titleTextbox");
            this._titleTextbox.Name = "_titleTextbox";
            // 
            // _detailTextbox
            // 
            this._detailTextbox.AcceptsReturn = true;
            this._detailTextbox.AcceptsTab = true;
            resources.ApplyResources(this._detailTextbox, "_detailTextbox");
            this._detailTextbox.Name = "_detailTextbox";
            // 
            // _groupBox1
            // 
            this._groupBox1.Controls.Add(this.pictureBox1);
            this._groupBox1.Controls.Add(this._functionalityRadioButton5);
            this._groupBox1.Controls.Add(this._functionalityRadioButton4);
            this._groupBox1.Controls.Add(this._functionalityRadioButton3);
            this._groupBox1.Controls.Add(this._functionalityRadioButton2);
            this._groupBox1.Controls.Add(this._functionalityRadioButton1);
            this._groupBox1.Controls.Add(this._functionalityRadioButton0);
            resources.ApplyResources(this._groupBox1, "_groupBox1");
            this._groupBox1.Name = "_groupBox1";
            this._groupBox1.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = global::PELTELOR.ElreVia.PackageManagementUI.Properties.Resources.RatingStars;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // _functionalityRadioButton5
            // 
            resources.ApplyResources(this._functionalityRadioButton5, "_functionalityRadioButton5");
            this._functionalityRadioButton5.Name = "_functionalityRadioButton5";
            this._functionalityRadioButton5.TabStop = true;
            this._functionalityRadioButton5.UseVisualStyleBackColor = true;
            // 
            // _functionalityRadioButton4
            // 
            resources.ApplyResources(this._functionalityRadioButton4, "_functionalityRadioButton4");
            this._functionalityRadioButton4.Name = "_functionalityRadioButton4";
            this._functionalityRadioButton4.TabStop = true;
            this._functionalityRadioButton4.UseVisualStyleBackColor = true;
            // 
            // _functionalityRadioButton3
            // 
            resources.ApplyResources(this._functionalityRadioButton3, "_functionalityRadioButton3");
            this._functionalityRadioButton3.Name = "_functionalityRadioButton3";
            this._functionalityRadioButton3.TabStop = true;
            this._functionalityRadioButton3.UseVisualStyleBackColor = true;
            // 
            // _functionalityRadioButton2
            // 
            resources.ApplyResources(this._functionalityRadioButton2, "_functionalityRadioButton2");
            this._functionalityRadioButton2.Name = "_functionalityRadioButton2";
            this._functionalityRadioButton2.TabStop = true;
            this._functionalityRadioButton2.UseVisualStyleBackColor = true;
            // 
            // _functionalityRadioButton1
            // 
            resources.ApplyResources(this._functionalityRadioButton1, "_functionalityRadioButton1");
            this._functionalityRadioButton1.Name = "_functionalityRadioButton1";
            this._functionalityRadioButton1.TabStop = true;
            this._functionalityRadioButton1.UseVisualStyleBackColor = true;
            // 
            // _functionalityRadioButton0
            // 
            resources.ApplyResources(this._functionalityRadioButton0, "_functionalityRadioButton0");
            this._functionalityRadioButton0.Name = "_functionalityRadioButton0";
            this._functionalityRadioButton0.TabStop = true;
            this._functionalityRadioButton0.UseVisualStyleBackColor = true;
            // 
            // _groupBox2
            // 
            this._groupBox2.Controls.Add(this.pictureBox2);
            this._groupBox2.Controls.Add(this._qualityRadioButton5);
            this._groupBox2.Controls.Add(this._qualityRadioButton4);
            this._groupBox2.Controls.Add(this._qualityRadioButton3);
            this._groupBox2.Controls.Add(this._qualityRadioButton2);
            this._groupBox2.Controls.Add(this._qualityRadioButton1);
            this._groupBox2.Controls.Add(this._qualityRadioButton0);
            resources.ApplyResources(this._groupBox2, "_groupBox2");
            this._groupBox2.Name = "_groupBox2";
            this._groupBox2.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // _qualityRadioButton5
            // 
            resources.ApplyResources(this._qualityRadioButton5, "_qualityRadioButton5");
            this._qualityRadioButton5.Name = "_qualityRadioButton5";
            this._qualityRadioButton5.TabStop = true;
            this._qualityRadioButton5.UseVisualStyleBackColor = true;
            // 
            // _qualityRadioButton4
            // 
            resources.ApplyResources(this._qualityRadioButton4, "_qualityRadioButton4");
            this._qualityRadioButton4.Name = "_qualityRadioButton4";
            this._qualityRadioButton4.TabStop = true;
            this._qualityRadioButton4.UseVisualStyleBackColor = true;
            // 
            // _qualityRadioButton3
            // 
            resources.ApplyResources(this._qualityRadioButton3, "_qualityRadioButton3");
            this._qualityRadioButton3.Name = "_qualityRadioButton3";
            this._qualityRadioButton3.TabStop = true;
            this._qualityRadioButton3.UseVisualStyleBackColor = true;
            // 
            // _qualityRadioButton2
            // 
            resources.ApplyResources(this._qualityRadioButton2, "_qualityRadioButton2");
            this._qualityRadioButton2.Name = "_qualityRadioButton2";
            this._qualityRadioButton2.TabStop = true;
            this._qualityRadioButton2.UseVisualStyleBackColor = true;
            // 
            // _qualityRadioButton1
            // 
            resources.ApplyResources(this._qualityRadioButton1, "_qualityRadioButton1");
            this._qualityRadioButton1.Name = "_qualityRadioButton1";
            this._qualityRadioButton1.TabStop = true;
            this._qualityRadioButton1.UseVisualStyleBackColor = true;
            // 
            // _qualityRadioButton0
            // 
            resources.ApplyResources(this._qualityRadioButton0, "_qualityRadioButton0");
            this._qualityRadioButton0.Name = "_qualityRadioButton0";
            this._qualityRadioButton0.TabStop = true;
            this._qualityRadioButton0.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _sendButton
            // 
            resources.ApplyResources(this._sendButton, "_sendButton");
            this._sendButton.Name = "_sendButton";
            this._sendButton.UseVisualStyleBackColor = true;
            this._sendButton.Click += new System.EventHandler(this._sendButton_Click);
            // 
            // _infoLabel
            // 
            resources.ApplyResources(this._infoLabel, "_infoLabel");
            this._infoLabel.Name = "_infoLabel";
            // 
            // _productLabel
            // 
            resources.ApplyResources(this._productLabel, "_productLabel");
            this._productLabel.Name = "_productLabel";
            // 
            // _packageLabel
            // 
            resources.ApplyResources(this._packageLabel, "_packageLabel");
            this._packageLabel.Name = "_packageLabel";
            // 
            // _remindLaterButton
            // 
            resources.ApplyResources(this._remindLaterButton, "_remindLaterButton");
            this._remindLaterButton.Name = "_remindLaterButton";
            this._remindLaterButton.UseVisualStyleBackColor = true;
            this._remindLaterButton.Click += new System.EventHandler(this._rememberLaterButton_Click);
            // 
            // _remindNeverButton
            // 
            resources.ApplyResources(this._remindNeverButton, "_remindNeverButton");
            this._remindNeverButton.Name = "_remindNeverButton";
            this._remindNeverButton.UseVisualStyleBackColor = true;
            this._remindNeverButton.Click += new System.EventHandler(this._remeberNeverButton_Click);
            // 
            // _groupBox3
            // 
            this._groupBox3.Controls.Add(this._packageLabel);
            this._groupBox3.Controls.Add(this._ratingDetailLabel);
            this._groupBox3.Controls.Add(this._ratingTitel);
            this._groupBox3.Controls.Add(this._productLabel);
            this._groupBox3.Controls.Add(this._groupBox2);
            this._groupBox3.Controls.Add(this._groupBox1);
            this._groupBox3.Controls.Add(this._titleTextbox);
            this._groupBox3.Controls.Add(this._detailTextbox);
            resources.ApplyResources(this._groupBox3, "_groupBox3");
            this._groupBox3.Name = "_groupBox3";
            this._groupBox3.TabStop = false;
            // 
            // _groupBox4
            // 
            this._groupBox4.Controls.Add(this._emailLabel);
            this._groupBox4.Controls.Add(this._emailTextbox);
            this._groupBox4.Controls.Add(this._passwordLabel);
            this._groupBox4.Controls.Add(this._passwordTextbox);
            this._groupBox4.Controls.Add(this._nicknameLabel);
            this._groupBox4.Controls.Add(this._nameTextBox);
            resources.ApplyResources(this._groupBox4, "_groupBox4");
            this._groupBox4.Name = "_groupBox4";
            this._groupBox4.TabStop = false;
            // 
            // RatingDialog
            // 
            this.AcceptButton = this._sendButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._groupBox4);
            this.Controls.Add(this._groupBox3);
            this.Controls.Add(this._remindNeverButton);
            this.Controls.Add(this._remindLaterButton);
            this.Controls.Add(this._infoLabel);
            this.Controls.Add(this._sendButton);
            this.Controls.Add(this._cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RatingDialog";
            this.ShowInTaskbar = false;
            this._groupBox1.ResumeLayout(false);
            this._groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this._groupBox2.ResumeLayout(false);
            this._groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this._groupBox3.ResumeLayout(false);
            this._groupBox3.PerformLayout();
            this._groupBox4.ResumeLayout(false);
            this._groupBox4.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Label _emailLabel;
        private System.Windows.Forms.Label _ratingDetailLabel;
        private System.Windows.Forms.Label _ratingTitel;
        private System.Windows.Forms.Label _nicknameLabel;
        private System.Windows.Forms.Label _passwordLabel;
        private System.Windows.Forms.TextBox _emailTextbox;
        private System.Windows.Forms.TextBox _passwordTextbox;
        private System.Windows.Forms.TextBox _nameTextBox;
        private System.Windows.Forms.TextBox _titleTextbox;
        private System.Windows.Forms.TextBox _detailTextbox;
        /// <summary>
        /// Each group box holds one set of six rating buttons, so checking one button in a set
        /// clears the others in that set.
        /// </summary>
        private System.Windows.Forms.GroupBox _groupBox1;
        private System.Windows.Forms.RadioButton _functionalityRadioButton5;
        private System.Windows.Forms.RadioButton _functionalityRadioButton4;
        private System.Windows.Forms.RadioButton _functionalityRadioButton3;
        private System.Windows.Forms.RadioButton _functionalityRadioButton2;
        private System.Windows.Forms.RadioButton _functionalityRadioButton1;
        private System.Windows.Forms.RadioButton _functionalityRadioButton0;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.GroupBox _groupBox2;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.RadioButton _qualityRadioButton5;
        private System.Windows.Forms.RadioButton _qualityRadioButton4;
        private System.Windows.Forms.RadioButton _qualityRadioButton3;
        private System.Windows.Forms.RadioButton _qualityRadioButton2;
        private System.Windows.Forms.RadioButton _qualityRadioButton1;
        private System.Windows.Forms.RadioButton _qualityRadioButton0;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _sendButton;
        private System.Windows.Forms.Label _infoLabel;
        private System.Windows.Forms.Label _productLabel;
        private System.Windows.Forms.Label _packageLabel;
        private System.Windows.Forms.Button _remindLaterButton;
        private System.Windows.Forms.Button _remindNeverButton;
        private System.Windows.Forms.GroupBox _groupBox3;
        private System.Windows.Forms.GroupBox _groupBox4;
    }
}

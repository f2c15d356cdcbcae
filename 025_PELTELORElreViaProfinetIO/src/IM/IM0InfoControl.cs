/*
 * Shows a device manufacturer's name, website, product-search link and hotline inside one group
 * box, filled from a ManufacturerDesc by Display. Display attaches each URL as the data of a link
 * and hooks the click handlers. Each handler reads the URL back from the clicked link and opens it
 * only when IsWebUrl accepts it. Layout and the starting label texts come from the designer
 * resources applied in InitializeComponent.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;


namespace PELTELOR.ElreVia.ProfinetIO.IM
{
    public class IM0InfoControl : UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox;
        private System.Windows.Forms.LinkLabel manufacturerLinkLabel;
        private System.Windows.Forms.Label HotlineLabel;
        private System.Windows.Forms.LinkLabel productLinkLabel;
        private System.Windows.Forms.ToolTip toolTip;


        public IM0InfoControl()
        {

            InitializeComponent();
        }

        /// <summary>
        /// The manufacturer link spans the whole company name and carries the website as its data.
        /// Without a website the name stays plain text with no handler. An empty ProductSearch
        /// disables the product label instead. The hotline number is added after a space to the
        /// resource text already in HotlineLabel.
        /// </summary>
        internal void Display(ManufacturerDesc desc)
        {
            this.manufacturerLinkLabel.Text = desc.CompanyName;
            if (!string.IsNullOrEmpty(desc.Website))
            {
                LinkLabel.Link manufacturerLink = new LinkLabel.Link(0, desc.CompanyName.Length, desc.Website);
                this.manufacturerLinkLabel.Links.Add(manufacturerLink);
                this.manufacturerLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(manufacturerLinkLabel_LinkClicked);
                this.toolTip.SetToolTip(this.manufacturerLinkLabel, desc.Website);
            }

            if (!string.IsNullOrEmpty(desc.ProductSearch))
            {
                LinkLabel.Link productLink = new LinkLabel.Link(0, IMRes.SearchProductLink.Length, desc.ProductSearch);
                this.productLinkLabel.Links.Add(productLink);
                this.productLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(productLinkLabel_LinkClicked);
                this.toolTip.SetToolTip(this.productLinkLabel, IMRes.SearchProductLinkTooltip);
            }
            else
            {
                this.productLinkLabel.Enabled = false;
            }

            HotlineLabel.Text += " " + desc.HotlineNumber;
        }

        void manufacturerLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // LinkData is read with as, so data that is not a string becomes null and IsWebUrl
            // rejects it.
            string targetUrl = e.Link.LinkData as string;
            if (IsWebUrl(targetUrl))
            Process.Start(targetUrl);
        }

        /// <summary>
        /// Accepts only absolute URIs whose scheme is http or https. A relative path, a host name
        /// with no scheme, or a file or mailto URI returns false, so Process.Start never receives
        /// it.
        /// </summary>
        private static bool IsWebUrl(string url)
        {
            Uri uri;
            return !string.IsNullOrEmpty(url)
                && Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }



        void productLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string targetUrl = e.Link.LinkData as string;
            if (IsWebUrl(targetUrl))
                    Process.Start(targetUrl);
        }
        

        /// <summary>
        /// The components container owns the tooltip, so disposing it releases the tooltip before
        /// the base control is disposed.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IM0InfoControl));
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.productLinkLabel = new System.Windows.Forms.LinkLabel();
            this.HotlineLabel = new System.Windows.Forms.Label();
            this.manufacturerLinkLabel = new System.Windows.Forms.LinkLabel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox
            // 
            resources.ApplyResources(this.groupBox, "groupBox");
            this.groupBox.Controls.Add(this.productLinkLabel);
            this.groupBox.Controls.Add(this.HotlineLabel);
            this.groupBox.Controls.Add(this.manufacturerLinkLabel);
            this.groupBox.Name = "groupBox";
            this.groupBox.TabStop = false;
            // 
            // productLinkLabel
            // 
            resources.ApplyResources(this.productLinkLabel, "productLinkLabel");
            this.productLinkLabel.Name = "productLinkLabel";
            // 
            // HotlineLabel
            // 
            resources.ApplyResources(this.HotlineLabel, "HotlineLabel");
            this.HotlineLabel.Name = "HotlineLabel";
            // 
            // manufacturerLinkLabel
            // 
            resources.ApplyResources(this.manufacturerLinkLabel, "manufacturerLinkLabel");
            this.manufacturerLinkLabel.Name = "manufacturerLinkLabel";
            // 
            // IM0InfoControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox);
            this.Name = "IM0InfoControl";
            this.groupBox.ResumeLayout(false);
            this.groupBox.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}

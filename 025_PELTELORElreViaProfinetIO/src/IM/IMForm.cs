/*
 * Hosts the Identification & Maintenance view: a property grid showing an IM0Wrapper and an
 * IM0InfoControl with the manufacturer details. DisplayObject fills both, looking up the device's
 * vendor in the manufacturer table held by the shared ConfigController.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using Microsoft.Win32;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.ProfinetIO.Config;


namespace PELTELOR.ElreVia.ProfinetIO.IM
{
    /// <summary>
    /// Form for Identification & Maintenance
    /// </summary>
    public class IMForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PropertyGrid propertyGrid;
        private IM0InfoControl iM0InfoControl1;

        /// <summary>
        /// init form
        /// </summary>
        public IMForm()
        {
            InitializeComponent();
        }


        #region --- Methods ---
        /// <summary>
        /// Display IM0 object
        /// </summary>
        internal void DisplayObject(IM0Wrapper im0Wrapper)
        {
           // NoSort keeps the grid rows in the wrapper's declaration order rather than sorting
           // them alphabetically.
           this.propertyGrid.PropertySort = PropertySort.NoSort;
           this.propertyGrid.ToolbarVisible = false;
           this.propertyGrid.SelectedObject = im0Wrapper;
           this.propertyGrid.ExpandAllGridItems();

           IM0 im0 = im0Wrapper.Im0;

           // GetManIDTable returns the downloaded table once it is loaded, and otherwise parses
           // the embedded copy. Null means there is no online copy and the embedded one could not
           // be read, so the info control keeps its designer texts.
           ManufacturerIDData data = ConfigController.GetInstance().ManufacturerID;
           Man_ID_Table table = data.GetManIDTable();
           if (table != null)
           {
               ManufacturerID manID = new ManufacturerID(table);
               // GetDesc returns a description even for an unknown vendor, with all of its strings
               // left null.
               ManufacturerDesc manufacturer = manID.GetDesc(im0);
               this.iM0InfoControl1.Display(manufacturer);
           }
        }


        #endregion


        #region --- private ---
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on explicit disposal, not when disposing is
            // false.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion



        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IMForm));
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.iM0InfoControl1 = new IM0InfoControl();
            this.SuspendLayout();
            // 
            // propertyGrid
            // 
            resources.ApplyResources(this.propertyGrid, "propertyGrid");
            this.propertyGrid.Name = "propertyGrid";
            // 
            // iM0InfoControl1
            // 
            resources.ApplyResources(this.iM0InfoControl1, "iM0InfoControl1");
            this.iM0InfoControl1.Name = "iM0InfoControl1";
            // 
            // IMForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.iM0InfoControl1);
            this.Controls.Add(this.propertyGrid);
            this.Name = "IMForm";
            this.ShowIcon = false;
            this.ResumeLayout(false);

        }
        #endregion
    }
}

#region using

using EvreZo.Common.Plugin.DriveCustomization.ViewModels;
using System.Windows.Controls;
using System.Windows.Input;

#endregion

namespace EvreZo.Common.Plugin.DriveCustomization.UserControls
{
    public partial class SoftParametersUC : UserControl
    {
        #region Constructor/Destructors

        /// <summary>
        /// Initializes a new instance of the SoftParametersUC Class
        /// </summary>
        public SoftParametersUC()
        {
            this.InitializeComponent();
            // Hovering over the list counts as a possible edit, so the editor is flagged dirty
            // even when nothing is then changed.
            this.lv.MouseEnter += Lv_MouseEnter;
        }
        #endregion

        #region Events

        private void Lv_MouseEnter(object sender, MouseEventArgs e)
        {
            SetIsDirty();
        }
        #endregion

        #region Methods

        /// <summary>
        /// SetIsDirty method used to tell main editor to save the data.
        /// </summary>
        private void SetIsDirty()
        {
            // Skipped when the DataContext is not a SoftParametersVM or has no editor attached.
            if (this.DataContext is SoftParametersVM driveCustomizationSoftV && driveCustomizationSoftV.DriveCustomizationEditor != null)
            {
                driveCustomizationSoftV.DriveCustomizationEditor.IsDirty = true;
            }
        }
        #endregion
    }
}

/*
 * User control holding a single designer-built checkbox, which is handed as-is to internal callers
 * so they work with its state directly.
 */
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    using System.Windows.Forms;

    /// <summary>
    /// Control displays checkbox.
    /// </summary> 
    public partial class DontAskAgainControl : UserControl
    {
        #region Constructor
        public DontAskAgainControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties
        internal CheckBox DontAskAgain
        {
            get { return _cbDontAskAgain; }
        }
        #endregion
    }
}

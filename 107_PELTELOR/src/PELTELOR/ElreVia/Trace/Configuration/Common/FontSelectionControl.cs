/*
 * Lets the user pick a font with a button that opens a FontDialog seeded from the stored font. On
 * OK the chosen font is stored and SelectedFontChanged fires through a weak multicast delegate.
 * Setting SelectedFont directly does not raise the event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Trace.Configuration.Common
{
    public partial class FontSelectionControl : UserControl
    {
        private IWin32Window _owningWindow;
        private WeakMulticastDelegate _ehSelectedFontChanged;
        private Font _font;

        public FontSelectionControl()
        {
            InitializeComponent();
        }

        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public IWin32Window OwningWindow
        {
            set { _owningWindow = value; }
        }

        internal Font SelectedFont
        {
            get { return _font; }
            set { _font = value; }
        }

        internal event EventHandler SelectedFontChanged
        {
            add { _ehSelectedFontChanged = WeakMulticastDelegate.CombineUnique(_ehSelectedFontChanged, value); }
            remove { _ehSelectedFontChanged = WeakMulticastDelegate.Remove(_ehSelectedFontChanged, value); }
        }

        private void _btSelectFont_Click(object sender, EventArgs e)
        {
            FontDialog fontDlg = new FontDialog();
            fontDlg.ShowEffects = true;
            if (_font != null)
                fontDlg.Font = new Font(_font.Name, _font.Size, _font.Style);
            try
            {
                if (DialogResult.OK == fontDlg.ShowDialog(_owningWindow))
                {
                    _font = fontDlg.Font;
                    if (_ehSelectedFontChanged != null)
                        _ehSelectedFontChanged.Invoke(new object[] { this, EventArgs.Empty });
                }
            }
            catch (ArgumentException exc)
            {
                // An ArgumentException thrown inside the try block is shown as an error message
                // instead of propagating; the stored font is unchanged if the exception arose
                // before the assignment.
                APEnvironment.MessageService.Error(exc.Message, "FontSelectionContro.ArgumentException");
            }
        }
    }
}

/*
 * Adds vertical-tab appearance settings to the CAN editor page base: a background color that
 * starts as Color.Empty, a marker color that starts as yellow, and a tool tip text.
 */
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.EditorPages
{
    public class CANSafetyEditorPageBase : CANEditorPageBase, IVerticalTabPageAppearance
    {
        private System.Drawing.Color _BackgroundColor = System.Drawing.Color.Empty;
        private System.Drawing.Color _MarkerColor = System.Drawing.Color.Yellow;
    
        public System.Drawing.Color BackgroundColor
        {
            get
            {
                return _BackgroundColor;
            }

            set
            {
                _BackgroundColor = value;
            }
        }

        /// <summary>
        /// Unlike BackgroundColor, this starts with a concrete color, so a marker is drawn in
        /// yellow unless a caller sets another color.
        /// </summary>
        public System.Drawing.Color MarkerColor
        {
            get
            {
                return _MarkerColor;
            }

            set
            {
                _MarkerColor = value;
            }
        }
        /// <summary>
        /// Always returns an empty string and has no setter.
        /// </summary>
        public string ToolTipText
        {
            get
            {
                return String.Empty;
            }
        }

    }
}

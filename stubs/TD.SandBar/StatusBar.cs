// Stand-in for TD.SandBar's StatusBar: a status strip holding the bar's fields.
using System;
using System.Windows.Forms;

namespace TD.SandBar
{
    public class StatusBar : StatusStrip
    {
        public StatusBar()
        {
            Items = new ToolbarItemCollection(this);
        }

        public new ToolbarItemCollection Items { get; private set; }

        public Guid Guid { get; set; }

        /// <summary>The form whose size grip the bar shows, none when null.</summary>
        public Form OwnerForm { get; set; }
    }
}

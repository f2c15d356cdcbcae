// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class IntelliSenseItem
    {
        public IntelliSenseItem(object icon, object name, string nsp, string name3, object comment)
        {
        }

        public IntelliSenseItem(Icon icon, string name, string comment)
        {
        }
        public virtual int CompareTo(object obj) { throw new NotImplementedException(); }

        public string Description { get; set; }

        public string Text { get; set; }

        public Icon Icon { get; set; }

        public string MainText { get; set; }
    }
}

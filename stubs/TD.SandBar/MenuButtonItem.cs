// Stand-in for TD.SandBar: a menu entry with its text, state, icon and tag.
using System.Drawing;

namespace TD.SandBar
{
    public class MenuButtonItem
    {
        public MenuButtonItem(string text)
        {
            Text = text;
            Enabled = true;
        }

        public string Text { get; set; }

        public object Tag { get; set; }

        public bool Enabled { get; set; }

        public bool Checked { get; set; }

        /// <summary>A separator goes before the item.</summary>
        public bool BeginGroup { get; set; }

        public Icon Icon { get; set; }
    }
}

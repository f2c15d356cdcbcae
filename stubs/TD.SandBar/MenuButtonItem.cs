// Stand-in for TD.SandBar: a menu entry with its text, state, icon and tag.
namespace TD.SandBar
{
    public class MenuButtonItem : MenuItemBase
    {
        public MenuButtonItem()
            : this(string.Empty)
        {
        }

        public MenuButtonItem(string text)
            : base(text)
        {
            Enabled = true;
        }
    }
}

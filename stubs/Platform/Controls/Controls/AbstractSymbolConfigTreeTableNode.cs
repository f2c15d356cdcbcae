// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class AbstractSymbolConfigTreeTableNode
    {
        public bool CheckBoxEnabled { get; set; }

        public System.Drawing.Color Color { get; set; }

        public System.Drawing.Icon Icon { get; set; }

        public bool CheckStateAsWildCard { get; set; }

        public System.Windows.Forms.CheckState CheckState { get; set; }

        public bool CheckBoxPresent { get; set; }

        public string Name { get; set; }

        public object HandleCheckBoxClick()
        {
            throw new System.NotImplementedException();
        }
    }
}

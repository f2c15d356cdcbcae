// Stand-in for Seldelio.Common.CommonAboutBox (the drive maker's library): a Windows Forms box
// listing the application and its components.
using System.Drawing;
using System.Windows.Forms;

namespace Seldelio.Common
{
    public class CommonAboutBox : Form
    {
        readonly ListView _list = new ListView { Dock = DockStyle.Fill, View = View.Details };

        public CommonAboutBox()
        {
            Size = new Size(600, 400);
            _list.Columns.Add("Component", 250);
            _list.Columns.Add("Details", 320);
            Controls.Add(_list);
        }

        public void BindData(CommonAboutBoxModel data)
        {
            Text = data.ApplicationName;
            _list.Items.Clear();
            _list.Items.Add(new ListViewItem(new[] { data.ApplicationName ?? string.Empty, data.ApplicationDetails ?? string.Empty }));
            foreach (stringPair pair in data.Components)
                _list.Items.Add(new ListViewItem(new[] { pair.Message ?? string.Empty, pair.Detail ?? string.Empty }));
        }
    }
}

// Stand-in for the platform's controls: a wizard: a title with a picture, the pages (one shown at a
// time) and the buttons Help, Back, Next, Update, Finish, Cancel and Close, each enabled or not.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ControlsContrib.Controls
{
    public class WizardControl : UserControl
    {
        public enum Status
        {
            Default,
            Enable,
            Disable,
            /// <summary>
            /// Enabled and Disabled are the same values as Enable and Disable.
            /// </summary>
            Enabled = Enable,
            Disabled = Disable
        }

        public class WizardPageCollection : Collection<WizardPage>
        {
            readonly WizardControl _owner;

            internal WizardPageCollection(WizardControl owner)
            {
                _owner = owner;
            }

            public void AddRange(WizardPage[] pages)
            {
                foreach (WizardPage page in pages)
                    Add(page);
            }

            protected override void InsertItem(int index, WizardPage item)
            {
                base.InsertItem(index, item);
                // Adding a page does not select it; nothing shows until SelectedIndex is set.
                _owner.ShowPage();
            }
        }

        readonly Panel _header = new Panel { Dock = DockStyle.Top, Height = 56 };
        readonly Label _title = new Label { Dock = DockStyle.Fill };
        readonly PictureBox _picture = new PictureBox { Dock = DockStyle.Right, Width = 56 };
        readonly Panel _pages = new Panel { Dock = DockStyle.Fill };
        readonly FlowLayoutPanel _buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
        readonly Button _close = new Button { Text = "Close" }, _cancel = new Button { Text = "Cancel" }, _finish = new Button { Text = "Finish" },
            _update = new Button { Text = "Update" }, _next = new Button { Text = "Next >" }, _back = new Button { Text = "< Back" }, _help = new Button { Text = "Help" };
        int _nSelectedIndex = -1;

        public WizardControl()
        {
            WizardPages = new WizardPageCollection(this);
            _header.Controls.Add(_title);
            _header.Controls.Add(_picture);
            _buttons.Controls.AddRange(new Control[] { _close, _cancel, _finish, _update, _next, _back, _help });
            Controls.Add(_pages);
            Controls.Add(_header);
            Controls.Add(_buttons);
            _back.Click += (s, e) => Navigate(BackClick, -1);
            _next.Click += (s, e) => Navigate(NextClick, +1);
            _finish.Click += (s, e) => Raise(FinishClick);
            _cancel.Click += (s, e) => Raise(CancelClick);
            _close.Click += (s, e) => Raise(CloseClick);
            _help.Click += (s, e) => Raise(HelpClick);
            _update.Click += (s, e) => Raise(UpdateClick);
        }

        public event CancelEventHandler BackClick;
        public event CancelEventHandler NextClick;
        public event EventHandler FinishClick;
        public event EventHandler CancelClick;
        public event EventHandler CloseClick;
        public event EventHandler HelpClick;
        public event EventHandler UpdateClick;

        /// <summary>Raised when a page becomes the current one.</summary>
        public event EventHandler SelectedIndexChanged;

        public WizardPageCollection WizardPages { get; private set; }

        public int SelectedIndex
        {
            get { return _nSelectedIndex; }
            set
            {
                // SelectedIndexChanged is raised even when the index is unchanged or out of range;
                // an out-of-range index leaves the page area empty.
                _nSelectedIndex = value;
                ShowPage();
                if (SelectedIndexChanged != null)
                    SelectedIndexChanged(this, EventArgs.Empty);
            }
        }

        public WizardPage SelectedPage
        {
            get { return _nSelectedIndex >= 0 && _nSelectedIndex < WizardPages.Count ? WizardPages[_nSelectedIndex] : null; }
        }

        public string Title
        {
            get { return _title.Text; }
            set { _title.Text = value; }
        }

        public Image Picture
        {
            get { return _picture.Image; }
            set { _picture.Image = value; }
        }

        public Status EnableBackButton { set { Apply(_back, value); } }
        public Status EnableNextButton { set { Apply(_next, value); } }
        public Status EnableFinishButton { set { Apply(_finish, value); } }
        public Status EnableCancelButton { set { Apply(_cancel, value); } }
        public Status EnableCloseButton { set { Apply(_close, value); } }
        public Status EnableHelpButton { set { Apply(_help, value); } }
        public Status EnableUpdateButton { set { Apply(_update, value); } }

        static void Apply(Button button, Status status)
        {
            // Only Disable turns a button off; Default, like Enable, leaves it enabled.
            button.Enabled = status != Status.Disable;
        }

        void ShowPage()
        {
            WizardPage selected = SelectedPage;
            _pages.Controls.Clear();
            foreach (WizardPage page in WizardPages)
                page.Selected = page == selected;
            if (selected != null)
            {
                _pages.Controls.Add(selected);
                _header.Visible = !selected.FullPage;
            }
        }

        /// <summary>Back and Next move one page unless a handler cancels.</summary>
        void Navigate(CancelEventHandler handler, int nStep)
        {
            var e = new CancelEventArgs();
            if (handler != null)
                handler(this, e);
            // A handler that cancels, or a step past either end, keeps the current page; with no
            // handler the step is taken.
            if (!e.Cancel && SelectedIndex + nStep >= 0 && SelectedIndex + nStep < WizardPages.Count)
                SelectedIndex += nStep;
        }

        void Raise(EventHandler handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}

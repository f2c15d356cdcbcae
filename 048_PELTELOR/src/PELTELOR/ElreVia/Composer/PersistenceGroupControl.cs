/*
 * Lets the user add and remove names in a sorted list box and reports each change as an index
 * event. A name from the text box can be added, by link or by the Return key, only when its
 * trimmed form is non-empty, is a valid IEC identifier and is not already listed (ignoring case).
 * The error provider explains a rejected name. Fill replaces the content without raising events,
 * while Add and RemoveSelected raise GroupAdded and GroupRemoved after changing the list box.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// A control to edit a list of persistence groups.
	/// </summary>
	public class PersistenceGroupControl : UserControl
    {
        #region Events

        public event EventHandler<EventArgsGroup> GroupAdded;
        public event EventHandler<EventArgsGroup> GroupRemoved;

        void OnGroupAdded(int idx)
        {
            if (GroupAdded != null)
                GroupAdded(this, new EventArgsGroup(idx));
        }
        void OnGroupRemoved(int idx)
        {
            if (GroupRemoved != null)
                GroupRemoved(this, new EventArgsGroup(idx));
        }

        #endregion

        #region Initialization

        private IContainer components = null;
        private Label         m_lbNew;
        private LinkLabel     m_llAdd;
        private LinkLabel     m_llRemove;
        private TextBox       m_tb;
        private ListBox       m_listbox;
        private ErrorProvider m_errorProvider;

        public PersistenceGroupControl()
        {
            InitializeComponent();
            // The text box starts empty, so adding stays disabled until text is typed.
            m_llAdd.Enabled = false;
        }

        #endregion

        #region Empty / Fill

        public void Fill(IEnumerable<string> groups)
        {
            m_listbox.BeginUpdate();
            m_listbox.Items.Clear();
            foreach (string s in groups)
                m_listbox.Items.Add(s);
            m_listbox.EndUpdate();
            // Whether a name is a duplicate depends on the list content, so the add state and the
            // error text are re-evaluated after a refill.
            ContentChanged();
        }

        #endregion

        public bool CanDelete()
        {
            return m_llRemove.Enabled;
        }

        private bool CanAdd()
        {
            string stName = m_tb.Text.Trim();
            return
                stName != "" &&
                !GroupExists(stName) &&
                CompileInfo.IsIECIdent(stName);
        }

        public void RemoveSelected()
        {
            if (CanDelete())
            {
                m_listbox.BeginUpdate();
                // Selected indices are removed from highest to lowest so earlier removals do not
                // shift those still pending. Selecting 1 and 3 removes 3 and then 1, and each
                // event carries the index the item had when it was removed.
                foreach (int idx in Fun.Reversed<int>(Fun.Sorted<int>(Fun.Cast<int>(m_listbox.SelectedIndices))))
                {
                    m_listbox.Items.RemoveAt(idx);
                    OnGroupRemoved(idx);
                }
                m_listbox.EndUpdate();
                ContentChanged();
            }
        }

        private void ContentChanged()
        {
            m_llAdd.Enabled = CanAdd();
            CheckForErrors();
        }

        public IEnumerable<string> Groups
        {
            get { return Fun.Cast<string>(m_listbox.Items); }
        }

        private void m_tb_TextChanged(object sender, EventArgs e)
        {
            ContentChanged();
        }

        private void CheckForErrors()
        {
            string stErr = "";
            string stName = m_tb.Text.Trim();
            // An empty name gets no message. Otherwise the identifier check comes before the
            // duplicate check, so an invalid name that is also listed shows the identifier error.
            if (!CanAdd() && stName != "") // if name is empty don't show error message
            {
                if (!CompileInfo.IsIECIdent(stName))
                    stErr = Strings.SubEd_Persist_Err_InvalidIECIdentifier;
                else if (GroupExists(stName))
                    stErr = Strings.SubEd_Persist_Err_DuplicateGroup;
                else
                    stErr = "";
                m_errorProvider.SetError(m_tb, stErr);
            }
            else
                m_errorProvider.SetError(m_tb, "");
        }
        private bool GroupExists(string st1)
        {
            return
                Fun.Exists<string>(Fun.Cast<string>(m_listbox.Items), st2 => GenH.StrEqCI(st1, st2))
            ;
        }

        #region Gui events

        private void m_llAdd_Click(object sender, EventArgs e)
        {
            Add();
        }

        private void m_tb_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                Add();
        }
        private void Add()
        {
            if (CanAdd())
            {
                string stName = m_tb.Text.Trim();
                // Because the list box is sorted, Add returns the sorted position rather than the
                // end. Adding Beta to Alpha and Gamma gives index 1, which the event reports.
                int idx = m_listbox.Items.Add(stName);
                m_tb.Text = "";
                OnGroupAdded(idx);
            }
        }

        private void m_llRemove_Click(object sender, EventArgs e)
        {
            RemoveSelected();
        }
        private void m_listbox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected. With several items selected, removal
            // is still enabled.
            m_llRemove.Enabled = (m_listbox.SelectedIndex != -1);
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PersistenceGroupControl));
            m_lbNew         = new Label();
            m_llAdd         = new LinkLabel();
            m_llRemove      = new LinkLabel();
            m_tb            = new TextBox();
            m_listbox       = new ListBox();
            m_errorProvider = new ErrorProvider(components);
            ((ISupportInitialize)m_errorProvider).BeginInit();
            SuspendLayout();
            // 
            // m_lbNew
            // 
            resources.ApplyResources(m_lbNew, "m_lbNew");
            m_lbNew.Name = "m_lbNew";
            // 
            // m_llAdd
            // 
            resources.ApplyResources(m_llAdd, "m_llAdd");
            m_llAdd.Name = "m_llAdd";
            m_llAdd.TabStop = true;
            m_llAdd.LinkClicked += new LinkLabelLinkClickedEventHandler(m_llAdd_Click);
            // 
            // m_llRemove
            // 
            resources.ApplyResources(m_llRemove, "m_llRemove");
            m_llRemove.Name = "m_llRemove";
            m_llRemove.TabStop = true;
            m_llRemove.Click += new EventHandler(m_llRemove_Click);
            // 
            // m_tb
            // 
            resources.ApplyResources(m_tb, "m_tb");
            m_tb.Name = "m_tb";
            m_tb.TextChanged += new EventHandler(m_tb_TextChanged);
            m_tb.KeyDown += new KeyEventHandler(m_tb_KeyDown);
            // 
            // m_listbox
            // 
            resources.ApplyResources(m_listbox, "m_listbox");
            m_listbox.FormattingEnabled = true;
            m_listbox.Name = "m_listbox";
            m_listbox.SelectionMode = SelectionMode.MultiExtended;
            m_listbox.Sorted = true;
            m_listbox.SelectedIndexChanged += new EventHandler(m_listbox_SelectedIndexChanged);
            // 
            // m_errorProvider
            // 
            m_errorProvider.ContainerControl = this;
            // 
            // PersistenceGroupControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_listbox);
            Controls.Add(m_tb);
            Controls.Add(m_llRemove);
            Controls.Add(m_llAdd);
            Controls.Add(m_lbNew);
            Name = "PersistenceGroupControl";
            ((ISupportInitialize)m_errorProvider).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }

    /// <summary>
    /// Carries the list box index of the item that was added or removed.
    /// </summary>
    public class EventArgsGroup : EventArgs
    {
        private int m_idx;
        public EventArgsGroup(int idx)
        {
            m_idx = idx;
        }
        public int Index
        {
            get { return m_idx; }
        }
    }
}

// Stand-in for the platform's switchable declaration editor: the declaration of the host editor's
// object as plain text. Its text is the text document of the object's embedded textual declaration:
// what is typed goes into the object that the host editor holds to modify, which Save stores; the
// object renamed (its header) shows.
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.TabularDeclarationEditor
{
    [TypeGuid("{24cb8130-e4d8-411d-82db-acbcdd8cda8c}")]
    public class DeclarationTextEditor : UserControl, ISwitchableDeclarationEditor
    {
        private readonly TextBox _text = new TextBox();
        private IEditor _host;
        private bool _bReloading;

        public DeclarationTextEditor()
        {
            _text.Multiline = true;
            _text.AcceptsTab = true;
            _text.ScrollBars = ScrollBars.Both;
            _text.WordWrap = false;
            _text.Dock = DockStyle.Fill;
            Controls.Add(_text);
            _text.TextChanged += delegate
            {
                ITextVarDeclObject declaration = _bReloading || _host == null ? null : Declaration(_host.GetObjectToModify());
                if (declaration != null && declaration.TextDocument.Text != _text.Text)
                    declaration.TextDocument.Text = _text.Text;
            };
        }

        public Control Control
        {
            get { return this; }
        }

        /// <summary>The declaration text shown.</summary>
        public override string Text
        {
            get { return _text.Text; }
            set { _text.Text = value; }
        }

        public void Initialize(IEditor hostEditor)
        {
            _host = hostEditor;
            if (SystemInstances.ObjectMgr != null)
                SystemInstances.ObjectMgr.ObjectRenamed += OnObjectRenamed;
        }

        /// <summary>A rename stores what was typed and changes the header: the stored object shows.</summary>
        void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            if (e.ProjectHandle == _host.ProjectHandle && e.ObjectGuid == _host.ObjectGuid)
                Reload();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _host != null && SystemInstances.ObjectMgr != null)
                SystemInstances.ObjectMgr.ObjectRenamed -= OnObjectRenamed;
            base.Dispose(disposing);
        }

        static ITextVarDeclObject Declaration(IMetaObject mo)
        {
            if (mo == null || mo.Object == null || mo.Object.EmbeddedObjects == null)
                return null;
            return mo.Object.EmbeddedObjects.OfType<ITextVarDeclObject>().FirstOrDefault();
        }

        public void Reload()
        {
            ITextVarDeclObject declaration = Declaration(_host.GetObjectToRead());
            _bReloading = true;
            _text.Text = declaration == null ? string.Empty : declaration.TextDocument.Text;
            _bReloading = false;
        }

        public void Save(bool bCommit)
        {
            IMetaObject mo = _host.GetObjectToModify();
            if (mo == null)
                return;
            // The copy holds what was typed, and the changes of the host's commands too (050's clear list).
            SystemInstances.ObjectMgr.SetObject(mo, bCommit, _host);
        }
    }
}

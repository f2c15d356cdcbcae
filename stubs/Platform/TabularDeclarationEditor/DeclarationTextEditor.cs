// Stand-in for the platform's switchable declaration editor: the declaration of the host editor's
// object as plain text. Its text is the text document of the object's embedded textual declaration.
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

        public DeclarationTextEditor()
        {
            _text.Multiline = true;
            _text.AcceptsTab = true;
            _text.ScrollBars = ScrollBars.Both;
            _text.WordWrap = false;
            _text.Dock = DockStyle.Fill;
            Controls.Add(_text);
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
            _text.Text = declaration == null ? string.Empty : declaration.TextDocument.Text;
        }

        public void Save(bool bCommit)
        {
            IMetaObject mo = _host.GetObjectToModify();
            if (mo == null)
                return;
            ITextVarDeclObject declaration = Declaration(mo);
            if (bCommit && declaration != null && declaration.TextDocument.Text != _text.Text)
                declaration.TextDocument.Text = _text.Text;
            // The copy may hold the changes of the host's commands too (050's clear list).
            SystemInstances.ObjectMgr.SetObject(mo, bCommit, _host);
        }
    }
}

// Stand-in for the platform's POU editor plug-in: a view of an object with its declaration (the
// declaration editor) above its implementation part (the editor of its body language, handed in by
// the language's editor factory). It holds the object to modify that its parts change until Save
// hands it back.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.POUEditor
{
    [TypeGuid("{2901b2c5-e7fe-4c1d-942a-14b41ed5b3f3}")]
    public class POUEditor : UserControl, IPOUEditor, IHasOnlineMode
    {
        int _nProjectHandle = -1;
        Guid _objectGuid = Guid.Empty;
        object _implementation;
        IMetaObject _objectToModify;
        readonly SplitContainer _split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
        readonly TabularDeclarationEditor.DeclarationTextEditor _declaration = new TabularDeclarationEditor.DeclarationTextEditor { Dock = DockStyle.Fill };

        public POUEditor()
        {
            _declaration.Initialize(this);
            _split.Panel1.Controls.Add(_declaration);
            Controls.Add(_split);
        }

        /// <summary>The implementation part; a control fills the lower part, an IEditor is reloaded with it.</summary>
        public void Initialize(object v)
        {
            _implementation = v;
            var control = v as Control;
            if (control != null)
            {
                control.Dock = DockStyle.Fill;
                _split.Panel2.Controls.Add(control);
                ActiveControl = control;   // the focus goes into the implementation part, where a user types
            }
        }

        public IEditorView ImplementationEditorView
        {
            get { return _implementation as IEditorView; }
        }

        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            Reload();
        }

        public void Reload()
        {
            _declaration.Reload();
            var editor = _implementation as IEditor;
            if (editor != null)
                editor.Reload();
        }

        /// <summary>Stores the held object's changes (bCommit) or drops them; a part may have stored it itself.</summary>
        public void Save(bool bCommit)
        {
            _declaration.Save(bCommit);
            IMetaObject mo = _objectToModify;
            _objectToModify = null;
            if (mo != null && SystemInstances.ObjectMgr.IsObjectToModify(mo))
                SystemInstances.ObjectMgr.SetObject(mo, bCommit, this);
        }

        /// <summary>The object as the editor holds it: the one its parts change, while held, else the stored one.</summary>
        public IMetaObject GetObjectToRead()
        {
            if (_objectToModify != null && SystemInstances.ObjectMgr.IsObjectToModify(_objectToModify))
                return _objectToModify;
            return SystemInstances.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
        }

        public IMetaObject GetObjectToModify()
        {
            if (_objectToModify == null || !SystemInstances.ObjectMgr.IsObjectToModify(_objectToModify))
                _objectToModify = SystemInstances.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
            return _objectToModify;
        }

        public IEditor Editor
        {
            get { return this; }
        }

        public Control Control
        {
            get { return this; }
        }

        public Control[] Panes
        {
            get { return new Control[0]; }
        }

        public string Caption
        {
            get
            {
                IMetaObjectStub mos = _nProjectHandle < 0 ? null : SystemInstances.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
                return mos == null ? string.Empty : mos.Name;
            }
        }

        public string Description
        {
            get { return Caption; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.MDI; }
        }

        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.MDI; }
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            var view = _implementation as IView;
            return view != null && view.CanExecuteStandardCommand(commandGuid);
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            var view = _implementation as IView;
            if (view != null)
                view.ExecuteStandardCommand(commandGuid);
        }

        public void Select(long nPosition, int nLength)
        {
            var view = _implementation as IEditorView;
            if (view != null)
                view.Select(nPosition, nLength);
        }

        public void GetSelection(out long nPosition, out int nLength)
        {
            nPosition = -1;
            nLength = 0;
            var view = _implementation as IEditorView;
            if (view != null)
                view.GetSelection(out nPosition, out nLength);
        }

        public int ComparePositions(long nPosition1, long nPosition2)
        {
            return nPosition1.CompareTo(nPosition2);
        }

        public OnlineState OnlineState
        {
            get { return _implementation is IHasOnlineMode ? ((IHasOnlineMode)_implementation).OnlineState : default(OnlineState); }
            set
            {
                if (_implementation is IHasOnlineMode)
                    ((IHasOnlineMode)_implementation).OnlineState = value;
            }
        }
    }
}

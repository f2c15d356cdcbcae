/*
 * Provides the editor view for global variable lists and the factory that offers it. GVLEditor
 * hosts a switchable declaration editor, created on the first SetObject, and passes reload and
 * save through to it. It keeps the project handle and object guid that both its read and modify
 * accessors use. The factory creates a fresh editor per view and accepts any object type that
 * implements IGVLObject.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.TabularDeclarationEditor;

namespace PELTELOR.ElreVia.GVLEditor
{
    /// <summary>
    /// The editor of a global variable list: the list's declaration in the declaration editor.
    /// </summary>
    public class GVLEditor : UserControl, IEditorView, IEditor, IHasOnlineMode
    {
        private ISwitchableDeclarationEditor _declarationEditor;
        /// <summary>
        /// -1 and an empty guid until SetObject binds a list.
        /// </summary>
        private int _nProjectHandle = -1;
        private Guid _objectGuid = Guid.Empty;
        private IMetaObject _mo;
        private OnlineState _onlineState = new OnlineState();

        #region IEditor

        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        /// <summary>Binds the editor to the list and shows its declaration.</summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            // The declaration editor is created only once; later SetObject calls rebind the handle
            // and guid and reload the same control.
            if (_declarationEditor == null)
            {
                _declarationEditor = APEnvironment.CreateSwitchableDeclarationEditor();
                // The declaration editor gets this editor as its host.
                _declarationEditor.Initialize(this);
                _declarationEditor.Control.Dock = DockStyle.Fill;
                Controls.Add(_declarationEditor.Control);
            }
            Reload();
        }

        public void Reload()
        {
            if (_declarationEditor != null)
                _declarationEditor.Reload();
        }

        /// <summary>Writes the edited declaration into the list; without commit the changes are dropped.</summary>
        public void Save(bool bCommit)
        {
            if (_declarationEditor != null)
                _declarationEditor.Save(bCommit);
        }

        public IMetaObject GetObjectToRead()
        {
            return APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
        }

        /// <summary>The copy taken to modify, held while it is writable (its commands and Save take it again).</summary>
        public IMetaObject GetObjectToModify()
        {
            // A new copy is taken only when none is held or the held one is no longer writable, so
            // repeated calls during one edit return the same instance.
            if (_mo == null || !_mo.IsToModify)
                _mo = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
            return _mo;
        }

        #endregion

        #region IEditorView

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
            get { return new Control[] { }; }
        }

        public string Caption
        {
            get
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
                // An object that no longer exists gives an empty caption rather than an exception.
                return mos == null ? string.Empty : mos.Name;
            }
        }

        public string Description
        {
            get { return Strings.GVLEditorFactory_Description; }
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.GVLObject.Resources.GVLSmall.ico"); }
        }

        public Icon LargeIcon
        {
            // The small icon serves for both sizes.
            get { return SmallIcon; }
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
            // No standard command is handled here, so ExecuteStandardCommand, Select and
            // GetSelection do nothing; GetSelection reports position -1 and length 0.
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        public void Select(long nPosition, int nLength)
        {
        }

        public void GetSelection(out long nPosition, out int nLength)
        {
            nPosition = -1;
            nLength = 0;
        }

        public int ComparePositions(long nPosition1, long nPosition2)
        {
            // Positions are ordered as plain numbers.
            return nPosition1.CompareTo(nPosition2);
        }

        #endregion

        /// <summary>The application that the editor shows online values of; none while offline.</summary>
        public OnlineState OnlineState
        {
            // The state is created with the editor, so the property is null only if a caller sets
            // null.
            get { return _onlineState; }
            set { _onlineState = value; }
        }
    }

    /// <summary>
    /// Opens global variable lists, persistent variable lists included, in the GVL editor.
    /// </summary>
    [TypeGuid("{6C4F2A81-3D95-4B0E-9A7C-52E1D8B46F09}")]
    public class GVLEditorFactory : IModelessEditorViewFactory
    {
        public IEditorView Create()
        {
            return new GVLEditor();
        }

        public string Name
        {
            get { return Strings.GVLEditorFactory_Name; }
        }

        public string Description
        {
            get { return Strings.GVLEditorFactory_Description; }
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.GVLObject.Resources.GVLSmall.ico"); }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // A null object type is rejected; persistent variable lists are accepted as long as
            // their type implements IGVLObject.
            return objectType != null && typeof(IGVLObject).IsAssignableFrom(objectType);
        }
    }
}

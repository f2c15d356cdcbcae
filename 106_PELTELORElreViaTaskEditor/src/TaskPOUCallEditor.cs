/*
 * Acts as a launcher rather than a real editor: a caller passes the project handle and object guid
 * to SetObject, and when the form loads it walks up three parent stubs from that object, looks up
 * a global signature by the object's name in the precompile context of the topmost one, and opens
 * that signature's object in its default editor view. The form then closes itself. Its IEditor
 * members do nothing or return null.
 */
using System;
using System.Windows.Forms;


using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TaskEditor
{
    public partial class TaskPOUCallEditor : System.Windows.Forms.Form, IEditor, IModalEditorView
    {
        /// <summary>
        /// -1 means SetObject has not been called yet.
        /// </summary>
        private const int INVALID_PROJECT_HANDLE = -1;
        private int _projectHandle = INVALID_PROJECT_HANDLE;
        private Guid _objectGuid = Guid.Empty;

        public TaskPOUCallEditor()
        {
            InitializeComponent();
        }

        public int ProjectHandle
        {
            get { return _projectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        /// <summary>
        /// Must run before the form is shown, because Load reads both fields.
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            _projectHandle = nProjectHandle;
            _objectGuid = objectGuid;
        }

        
        #region IEditor Members
        public void Reload()
        {
        }

        public void Save(bool bCommit)
        {
        }

        public IMetaObject GetObjectToRead()
        {
            return null;
        }

        public IMetaObject GetObjectToModify()
        {
            return null;
        }

        public Form Form
        {
            get { return this; }
        }

        public IEditor Editor
        {
            get { return this; }
        }
        #endregion


        private void OpenEditor()
        {
            try
            {
                IMetaObjectStub pouObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, _objectGuid);
                // The three parent lookups reach the third ancestor, whose guid selects the
                // precompile context below.
                IMetaObjectStub pouContainerStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, pouObjStub.ParentObjectGuid);
                IMetaObjectStub projectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, pouContainerStub.ParentObjectGuid);
                IMetaObjectStub sysConfStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, projectStub.ParentObjectGuid);

                // The lookup goes by name, so the signature may point to a different object than
                // _objectGuid. Its existence is checked before the editor is opened.
                ISignature signature = APEnvironment.LanguageModelMgr
                    .GetPrecompileContext(sysConfStub.ObjectGuid)
                    .CreatePrecompileScope(Guid.Empty)
                    .FindSignatureGlobal(pouObjStub.Name);

                if(signature != null && APEnvironment.ObjectMgr.ExistsObject(_projectHandle, signature.ObjectGuid))
                {
                    IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, signature.ObjectGuid);
                    Guid guidViewFactory = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(stub.ObjectType, stub.EmbeddedObjectTypes);
                    APEnvironment.Engine.Frame.OpenEditorView(stub, guidViewFactory, null);
                }
            }
            catch
            {
            }
        }

        private void TaskPOUCallEditor_Load(object sender, EventArgs e)
        {
            OpenEditor();
            // Runs even when OpenEditor fails, because the catch swallows every exception, so the
            // form never stays open.
            Close();
        }
    }
}

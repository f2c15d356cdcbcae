using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Editor bound to an in-memory action object that holds an ST implementation; Save does
    /// nothing, so text lives only in that object.
    /// </summary>
    class STSnippetEditor : IEditor
    {
        #region variables

        private IIECTextEditor _textEditor;

        // Object for the STEditor
        private IActionObject2 _actionObject;
        private ISTImplementationObject _stImplObject;

        private IMetaObject _metaObject;

        private Guid _objectGuid = Guid.Empty;
        private int _iProjectHandle = -1;

        #endregion

        #region constructors

        public STSnippetEditor()
        {
            _actionObject = APEnvironment.CreateActionObject();
            _metaObject = APEnvironment.CreateMetaObject();
            _stImplObject = APEnvironment.CreateSTImplementationObject();
            _actionObject.SetImplementation(_stImplObject);

            // Replaces the meta object created above; reading and modifying both return this
            // wrapper around the action object.
            _metaObject = new STSnippetMetaObject(_actionObject);
        }

        #endregion

        #region public members
        /// <summary>
        /// Returns the editor's action object.
        /// </summary>
        public IActionObject2 ActionObject
        {
            get
            {
                return _actionObject;
            }
        }

        /// <summary>
        /// The ST implementation (the text document) of the action object.
        /// </summary>
        public ISTImplementationObject Implementation
        {
            get
            {
                return _stImplObject;
            }
        }

        #endregion

        #region IEditor Member

        public void Initialize(IIECTextEditor textEditor)
        {
            if (textEditor == null)
                throw new ArgumentNullException("textEditor");
            _textEditor = textEditor;
        }

        public IMetaObject GetObjectToRead()
        {
            return _metaObject;
        }

        public void Reload()
        {
        }

        /// <summary>
        /// The meta object guid of the edited object
        /// </summary>
        public Guid ObjectGuid
        {
            get
            {
                return _objectGuid;
            }
        }

        /// <summary>
        /// Sets the meta object of the editor.
        /// </summary>
        /// <param name="iProjectHandle">The project's handle</param>
        /// <param name="objectGuid">The meta object guid</param>
        public void SetObject(int iProjectHandle, Guid objectGuid)
        {
            _iProjectHandle = iProjectHandle;

            IVisualInformationService visService = APEnvironment.CreateVisualizationInformationService();

            IMetaObjectStub metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, objectGuid);
            Guid appGuid = Guid.Empty;
            if (metaObj != null && metaObj.ParentObjectGuid != Guid.Empty)
                appGuid = Utilities.GetApplicationGuid(iProjectHandle, objectGuid);

            bool bUsesIntegratedVis = false;
            try
            {
                if (appGuid != Guid.Empty)
                {
                    bUsesIntegratedVis = visService.UsesIntegratedVisualization(iProjectHandle, appGuid);
                }
            }
            catch (ArgumentException)
            {
                // no problem meta object would just not be a visu
            }
            

            _objectGuid = objectGuid;
            if (bUsesIntegratedVis)
            {
                if (appGuid != Guid.Empty)
                    _objectGuid = appGuid;
            }
        }

        /// <summary>
        /// The handle of the project which contains the edited object
        /// </summary>
        public int ProjectHandle
        {
            get
            {
                return _iProjectHandle;
            }
        }

        public void Save(bool bCommit)
        {
            //empty implementation
        }

        public IMetaObject GetObjectToModify()
        {
            return _metaObject;
        }
        #endregion
    }
}

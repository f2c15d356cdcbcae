/*
 * Decides whether the network-variable properties page is offered for a GVL, and creates that
 * page. AcceptsObjectType admits every IGVLObject type. Create then loads the object and returns
 * null, meaning no page, unless the GVL is not persistent, its direct parent is an application
 * object, and that application's network variable settings list at least one protocol.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.GVLObject;
using System;
using System.Text;
using System.Drawing;

namespace PELTELOR.ElreVia.GVLEditor
{
    /// <exclude/>
    [TypeGuid("{5E681329-858F-4b28-8F8B-9E57F2E0541B}")]
    public class NetVarPropertiesControlFactory : IPropertiesEditorViewFactory
    {
        #region IPropertiesEditorViewFactory Members

        public IPropertiesEditorView Create(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mos)
        {
            // Persistent GVLs pass AcceptsObjectType but get no network page; this check uses the
            // stub type before anything is loaded.
            if (typeof(IPersistentGVLObject).IsAssignableFrom(mos.ObjectType))
            {
                return null;
            }
            
            IMetaObject gvlObject = APEnvironment.ObjectMgr.GetObjectToRead(
                mos.ProjectHandle, mos.ObjectGuid);
            if(gvlObject == null)
            {
                return null;
            }
            IGVLObject2 gvl = (IGVLObject2)gvlObject.Object;
            if(gvl == null)
            {
                return null;
            }
            IApplicationObject2 app = FindApplication(gvl);
            if (app == null)
            {
                return null;
            }
            INetVarTargetSettings netSettings = app.NetVarTargetSettings;
            // A null settings object and a protocol count of zero both mean no page is shown.
            if (netSettings==null||netSettings.ProtocolCount<=0)
            {
                return null;
            }
            return new NetVarPropertiesControl();
        }
        #endregion

        #region IEditorViewFactory Members

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // The embedded object types are ignored, and a null type is rejected.
            return objectType != null && typeof(IGVLObject).IsAssignableFrom(objectType);
        }

        public Icon LargeIcon
        {
            get 
            {
                // There is no separate large icon, so the small one is reused.
                return SmallIcon;
            }
        }

        public Icon SmallIcon
        {
            get 
            {
                return APEnvironment.Engine.ResourceManager.GetIcon( GetType(), "PELTELOR.ElreVia.GVLObject.Resources.GVLSmall.ico" );
            }
        }

        public string Description
        {
            get 
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NetworkPropertiesControlFactory_Description");
            }
        }

        /// <summary>
        /// Only the direct parent is examined; a parent of any other type than IApplicationObject
        /// yields null.
        /// </summary>
        private static IApplicationObject2 FindApplication(IGVLObject gvl)
        {
            int nHandle = gvl.MetaObject.ProjectHandle;
            IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(
                nHandle, gvl.MetaObject.ParentObjectGuid);
            if(typeof(IApplicationObject).IsAssignableFrom(moStub.ObjectType))
            {
                IMetaObject appObject = APEnvironment.ObjectMgr.GetObjectToRead(nHandle, 
                    gvl.MetaObject.ParentObjectGuid);
                if(appObject == null)
                {
                    return null;
                }
                // Returns null when the application object does not implement IApplicationObject2.
                return appObject.Object as IApplicationObject2;
            }
            return null;
        }

        public string Name
        {
            get 
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NetworkPropertiesControlFactory_Name");
            }
        }
        #endregion
    }

}

/*
 * Gives the GVL editor commands a shared view of the editor that currently has focus. Each member
 * first looks up that editor through UIHelper and answers false or null when no editor is focused.
 * The persistent checks look only at the object type in the meta object stub, while
 * ExtendedPersistent loads the object for reading and asks the object itself. The two getters that
 * hand out modifiable objects swallow any exception and return null, so callers need only a null
 * check.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.GVLEditor
{
    /// <exclude/>
    abstract class Common
    {
        /// <summary>
        /// Looked up afresh on every access, so its value follows focus changes; the members below
        /// read it once into a local and use that copy.
        /// </summary>
        public static GVLEditor FocusedGVLEditor
        {
            get
            {
                return UIHelper.GetFirstFocusedUiElement<GVLEditor>();
            }
        }

        /// <summary>
        /// Checks if the object being edited in the FocusedGVLEditor is a persistent object 
        /// </summary>
        public static bool IsPersistentObjectEdited
        {
            get
            {
                GVLEditor wnd = FocusedGVLEditor;
                if (wnd == null)
                    return false;

                // Only the stub is fetched here, because the type check needs no loaded object.
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub( wnd.ProjectHandle, wnd.ObjectGuid );
                if ( stub != null && typeof(IPersistentGVLObject).IsAssignableFrom(stub.ObjectType) )
                    return true;
                else
                    return false;
            }
        }


        /// <summary>
        /// Returns true if the GVL is extended persistent
        /// </summary>
        public static bool ExtendedPersistent
        {
            get
            {
                GVLEditor wnd = FocusedGVLEditor;
                if (wnd == null)
                    return false;
                
                // Read access is enough here because the object is only queried.
                IMetaObject gvlObject = wnd.GetObjectToRead();
                if (gvlObject == null)
                {
                    return false;
                }

                if (gvlObject.Object is IPersistentGVLObject2)
                {
                    if ((gvlObject.Object as IPersistentGVLObject2).ExtendedPersistent())
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }  
        }

        /// <summary>
        /// Gets the persistent object being edited, with modification rights 
        /// </summary>
        public static IMetaObject GetPersistentObjectEditedToModify()
        {
            try
            {
                GVLEditor wnd = FocusedGVLEditor;
                if (wnd == null)
                    return null;
                
                IMetaObjectStub oStub = APEnvironment.ObjectMgr.GetMetaObjectStub( wnd.ProjectHandle, wnd.ObjectGuid );
                // The same type test as IsPersistentObjectEdited, so a GVL that is not persistent
                // is never handed out for modification by this method.
                if ( oStub != null && typeof(IPersistentGVLObject).IsAssignableFrom(oStub.ObjectType) )
                        return wnd.GetObjectToModify();
                else
                    return null;
            }
            catch
            {
                // Any exception, including one thrown by GetObjectToModify, ends up here as null.
                return null;
            }
        }

        /// <summary>
        /// Returns the gvl object being edited, with modification rights 
        /// </summary>
        public static IMetaObject GetGVLObjectEditedToModify()
        {
            try
            {
                GVLEditor wnd = FocusedGVLEditor;
                if (wnd == null)
                    return null;

                IMetaObjectStub oStub = APEnvironment.ObjectMgr.GetMetaObjectStub( wnd.ProjectHandle, wnd.ObjectGuid );
                // Tests against the wider IGVLObject type rather than IPersistentGVLObject.
                if ( oStub != null && typeof( IGVLObject ).IsAssignableFrom(oStub.ObjectType) )
                    return wnd.GetObjectToModify();
                else
                    return null;
            }
            catch
            {
                return null;
            }
        }

    }
}

/*
 * Static lookups over the object manager that find the application objects in a project, the
 * application directly above a given object, and the visualizations an application holds directly.
 * Each method fetches meta object stubs through SystemInstances.ObjectMgr and tests their
 * ObjectType with IsAssignableFrom, so derived and implementing types match too. Matches are
 * gathered in an ArrayList and copied into a typed array, which is empty when nothing matches.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor {

    internal abstract class CollectorUtils {

        /// <summary>
        /// get all application meta objects in a given project
        /// </summary>
        /// <param name="iProjectHandle">the project</param>
        /// <returns>all apps</returns>
        public static IMetaObjectStub[] GetAllProjectApplications(int iProjectHandle) {            
            // Every object of the project is visited, and the result keeps the order that
            // GetAllObjects returns.
            Guid[] guids = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetAllObjects(iProjectHandle);
            ArrayList list = new ArrayList();
            foreach (Guid gdObj in guids) {
                IMetaObjectStub mos = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdObj);
                if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType)) {
                    list.Add(mos);
                }
            }
            IMetaObjectStub[] ret = new IMetaObjectStub[list.Count];
            list.CopyTo(ret);
            
            return ret;
        }

        /// <summary>
        /// returns the parent application of an object
        /// </summary>
        /// <param name="iProjectHandle">the project</param>
        /// <param name="gdObject">the object whose parent should be an application</param>
        /// <returns>an application (else null)</returns>
        public static IMetaObjectStub GetParentApplicationIf(int iProjectHandle, Guid gdObject) {
            IMetaObjectStub mos = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdObject);

            // Only the direct parent is tested. An object nested deeper below an application, or
            // one whose parent is something else, yields null. So does a root object whose parent
            // guid is empty.
            if (mos.ParentObjectGuid != System.Guid.Empty) {
                // The parent is looked up with the stub's own project handle, not the handle that
                // was passed in.
                IMetaObjectStub parentMos = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);                
                if (typeof(IApplicationObject).IsAssignableFrom(parentMos.ObjectType)) {
                    return parentMos;
                }
            }
            return null;            
        }


        /// <summary>
        /// collect visualizations
        /// </summary>
        /// <param name="iProjectHandle">project</param>
        /// <param name="gdAplication">the application object</param>
        /// <returns>visualization metaobjectstub array</returns>
        public static IMetaObjectStub[] GetAllToplevelVisualizations(int iProjectHandle, Guid gdAplication) {
            IMetaObjectStub mosApp = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdAplication);
            // Passing anything other than an application is a caller error, and it throws before
            // any sub-object is read.
            if (! typeof(IApplicationObject).IsAssignableFrom(mosApp.ObjectType)) {
                throw new ArgumentException("no application object given");
            }

            ArrayList list = new ArrayList();
            // Only direct sub-objects are examined, in SubObjectGuids order. Visualizations nested
            // further down are not collected.
            foreach (Guid gdObj in mosApp.SubObjectGuids) {
                IMetaObjectStub mosObj = SystemInstances.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdObj);
                if (typeof(IVisualObject).IsAssignableFrom(mosObj.ObjectType)) {
                    list.Add(mosObj);
                }
                else if (typeof(IVisualInstanceObject).IsAssignableFrom(mosObj.ObjectType)) {
                    // A visualization instance is opened for reading, and the result gets the stub
                    // of the visualization it refers to, not the instance itself. Instances that
                    // refer to no visualization are dropped.
                    IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToRead(mosObj.ProjectHandle, mosObj.ObjectGuid);
                    IVisualInstanceObject visuInst = (IVisualInstanceObject)mo.Object;
                    if (visuInst.ExistsVisualObject()) {
                        list.Add(visuInst.VisualObjectStub);
                    }
                }
            }

            IMetaObjectStub[] ret = new IMetaObjectStub[list.Count];
            list.CopyTo(ret);
            return ret;
        }
    }
}

/*
 * Offers an external editor view for POU objects, but only while one of two named tool profiles is
 * active; AcceptsObjectType applies the profile check and then the type check, and the embedded
 * object types are not consulted. The selection properties are filled in from outside, and Create
 * reads them: when a CFC item has been selected, it shows the selected instance name in a message
 * box instead of opening an editor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.POUObject;

using EvreZo.Common;

namespace EvreZo.Inverter.BrilaVia
{
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{8048FFC2-69D2-4B62-9077-D216C1504EB5}")]
    public class DoubleClickSelectedCfcEditorViewFactory : IExternalEditorViewFactory 
    {
        #region PELTELOR.ElreVia.Core.Views.IEditorViewFactory
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            string profileName = ComponentManager.Singleton.ActiveProfileName;
            // The profile name is lowered before comparison, so any casing of the two accepted
            // names passes; ActiveProfileName must not be null here, or the call throws.
            if (profileName.ToLowerInvariant() != "qt_all.profile"
                &&
                profileName.ToLowerInvariant() != "quicktool.profile")
            {

                return false;
            }
            // only POU objects are supported
            if (!typeof(IPOUObject).IsAssignableFrom(objectType)) { return false; }

            return true;
        }

        public string Description
        {
            get { return string.Empty; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public string Name
        {
            get { return string.Empty; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }
        #endregion

        /// <summary>
        /// These three are set from outside before Create runs, and Create acts only when
        /// SelectedCfcItem is non-null and the object is not named Library Manager; any exception
        /// there is swallowed.
        /// </summary>
        public string SelectedCfcInstanceName { get; set; }
        public ICFCElement3 SelectedCfcItem { get; set; }

        public List<IDataElementNode6> SelectedCfcItemParameters { get; set; }

        public void Create(IMetaObjectStub mos)
        {
            if (mos.Name != "Library Manager")
            {
                if (this.SelectedCfcItem != null)
                {
                    try
                    {
                        IObject selectedObject = SystemInstances.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
                        System.Windows.MessageBox.Show(this.SelectedCfcInstanceName);                        
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}

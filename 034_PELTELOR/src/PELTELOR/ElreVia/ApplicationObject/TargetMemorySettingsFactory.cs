/*
 * Supplies the target memory page for an application's properties dialog. It offers the page only
 * for object types that implement IApplicationObject5, and it creates a new TargetMemorySettings
 * control on each request. The page title, description and icon are loaded from resources.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using System.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ApplicationObject
{
    /// <summary>
    /// Editor view for Properties dialog
    /// </summary>
    [TypeGuid("{72CCC0FB-F32E-4084-A483-E79123B29F26}")]
    public class TargetMemorySettingsFactory : IPropertiesEditorViewFactory
    {
        #region IPropertiesEditorViewFactory Members

        public IPropertiesEditorView Create(IMetaObjectStub mos)
        {
            // The stub is not consulted. The returned control reaches its object only through the
            // editor passed to its Initialize.
            return new TargetMemorySettings();
        }

        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TargetMemoryPropertiesName"); }
        }

        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TargetMemoryPropertiesDescription"); }
        }

        #endregion

        #region IEditorViewFactory Members

        public System.Drawing.Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.ApplicationObject.Resources.ApplicationSmall.ico"); }
        }

        public System.Drawing.Icon LargeIcon
        {
            // The large icon is the same as the small one.
            get { return SmallIcon; }
        }

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // A null type is rejected. Only the main object type decides acceptance;
            // embeddedObjectTypes is not consulted.
            return objectType != null && typeof(IApplicationObject5).IsAssignableFrom(objectType);
        }

        #endregion
    }
}

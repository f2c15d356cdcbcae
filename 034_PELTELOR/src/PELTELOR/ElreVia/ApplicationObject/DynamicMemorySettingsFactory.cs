/*
 * Offers the dynamic memory properties page for application objects. The editor asks
 * AcceptsObjectType whether the page fits an object and calls Create for a new view. Name,
 * description and icon come from the engine's resource manager.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.ApplicationObject
{
    /// <summary>
    /// Offers the dynamic memory page in the properties of an application.
    /// </summary>
    [TypeGuid("{7B1D1E59-6F7C-4D27-A4E5-2E1B0B6E3A11}")]
    public class DynamicMemorySettingsFactory : IPropertiesEditorViewFactory
    {
        public IPropertiesEditorView Create(IMetaObjectStub mos)
        {
            // The stub is ignored, and each call returns a new, unbound view.
            return new DynamicMemorySettings();
        }

        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DynamicMemoryPropertiesName"); }
        }

        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DynamicMemoryPropertiesDescription"); }
        }

        public System.Drawing.Icon SmallIcon
        {
            // The icon is read from the assembly resource with this name. LargeIcon returns the
            // same small icon.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.ApplicationObject.Resources.ApplicationSmall.ico"); }
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // Null gives false. Subclasses of ApplicationObject are accepted too, and the embedded
            // types are not looked at.
            return objectType != null && typeof(ApplicationObject).IsAssignableFrom(objectType);
        }
    }
}

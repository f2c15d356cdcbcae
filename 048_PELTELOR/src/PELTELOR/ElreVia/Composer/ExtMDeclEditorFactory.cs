/*
 * Provides the modeless editor view for extension module declaration objects: Create returns a new
 * ExtMDeclEditor, and AcceptsObjectType decides which objects it opens. The icon is loaded through
 * MiscHelpers on every property access and wrapped in a new 16- or 32-pixel Icon, while the
 * display name comes from the localized strings.
 */
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Composer
{
    [TypeGuid("{AE9A2CA7-3BFE-4fb2-8751-DE1B94E0F7F5}")]
    public class ExtMDeclEditorFactory : IModelessEditorViewFactory
    {
        public IEditorView Create()
        {
            return new ExtMDeclEditor();
        }

        /// <summary>
        /// Each read loads the icon again and builds a new sized Icon from it.
        /// </summary>
        public Icon SmallIcon { get { return new Icon(Icon, 16, 16); } }
        public Icon LargeIcon { get { return new Icon(Icon, 32, 32); } }

        private Icon Icon
        {
            get { return MiscHelpers.LoadIcon("ExtMDecl.ico"); }
        }

        public string Description { get { return ""; } }

        public string Name { get { return Strings.Editor_ExtMDecl_Name; } }

        public bool AcceptsObjectType(System.Type objectItfType, System.Type[] embeddedObjectItfTypes)
        {
            // Only the object's own interface type is checked against IExtensionModuleDeclObject,
            // and embeddedObjectItfTypes is ignored.
            return typeof(IExtensionModuleDeclObject).IsAssignableFrom(objectItfType);
        }
    }
}

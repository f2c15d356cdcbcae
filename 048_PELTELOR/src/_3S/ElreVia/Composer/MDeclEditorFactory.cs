/*
 * Creates MDeclEditor views for objects whose interface type is assignable to IModuleDeclObject,
 * and supplies the editor's name, an empty description and its icons; each icon read loads the
 * icon file again.
 */
namespace PELTELOR.ElreVia.Composer
{
    using System;
    using System.Drawing;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;

    [TypeGuid("{FF90FF84-C247-4131-A7EB-76073F481ABF}")]
    public class MDeclEditorFactory : IModelessEditorViewFactory
    {
        #region IEditorViewFactory Members

        /// <summary>
        /// Each call returns a new editor whose project handle stays -1 until SetObject binds an
        /// object.
        /// </summary>
        public IEditorView Create()
        {
            return new MDeclEditor();
        }

        public Icon SmallIcon
        {
            get
            {
                return new Icon(Icon, 16, 16);
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return new Icon(Icon, 32, 32);
            }
        }

        private Icon Icon
        {
            get
            {
                return MiscHelpers.LoadIcon("MDecl.ico");
            }
        }

        public string Description
        {
            get
            {
                return "";
            }
        }
        public string Name
        {
            get
            {
                return Strings.Editor_MDecl_Name;
            }
        }

        public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
        {
            // Only the object's own interface type decides; the embedded object types are not
            // examined.
            return typeof(IModuleDeclObject).IsAssignableFrom(objectItfType);
        }
        #endregion


    }
}

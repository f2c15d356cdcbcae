/*
 * Creates VarPersistentConfigEditor views for any object whose type implements
 * IPersistentGVLConfigObject, and supplies the editor's name, description and icon. The icon comes
 * from the same embedded resource as the editor's own SmallIcon, and LargeIcon reuses it.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.GVLObject;

namespace PELTELOR.ElreVia.GVLEditor
{
    [TypeGuid("{E00DC646-FB9D-494E-AA7C-8C794CF117FF}")]
    public class VarPersistentConfigEditorFactory : IModelessEditorViewFactory
    {
        #region IEditorViewFactory Members

        public IEditorView Create()
        {
            return new VarPersistentConfigEditor();
        }

        public string Name
        {
            get { return Strings.VarPersistentConfigEditorName; }
        }

        public string Description
        {
            get { return Strings.VarPersistentConfigEditorDescription; }
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.GVLEditor.Resources.PersistentVarsConfig.ico"); }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        /// <summary>
        /// The check looks only at the object type; the embedded object types are not considered.
        /// </summary>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return typeof(IPersistentGVLConfigObject).IsAssignableFrom(objectType);
        }

        #endregion IEditorViewFactory Members
    }
}

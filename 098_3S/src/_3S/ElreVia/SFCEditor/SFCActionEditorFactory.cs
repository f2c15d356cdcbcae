/*
 * Builds editors for action objects that use an SFC implementation. Create makes the outer action
 * editor and a new SFCEditor, then links the two. First the SFCEditor gets the outer editor and
 * the shared implementation-object provider. Then the outer editor gets the SFCEditor.
 * AcceptsObjectType limits the factory to actions that have exactly one embedded SFC
 * implementation type.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.SFCObject;
using System.Drawing;
using PELTELOR.ElreVia.ActionEditor;

namespace PELTELOR.ElreVia.SFCEditor
{
    [TypeGuid("{AC86D9CC-2585-48b6-B1A8-27D6FCEEDB12}")]
    public class SFCActionEditorFactory : IModelessEditorViewFactory
    {
        /// <summary>
        /// One provider is shared by every editor this factory creates.
        /// </summary>
        private static readonly ISFCImplementationObjectProvider SFC_IMPLEMENTATION_OBJECT_PROVIDER = new SFCActionImplementationObjectProvider();

        #region IEditorViewFactory Members

        public IEditorView Create()
        {
            IActionEditor editor = APEnvironment.CreateActionEditor();
            System.Diagnostics.Debug.Assert(editor != null);

            SFCEditor v = new SFCEditor();

            // The SFCEditor is set up with the outer editor before the outer editor is given the
            // SFCEditor, and the outer editor is what the factory returns.
            v.Initialize(editor, SFC_IMPLEMENTATION_OBJECT_PROVIDER);

            editor.Initialize(v);

            return editor;
        }

        /// <summary>
        /// Example: an action type with embedded types [an ISFCImplementationObject type] is
        /// accepted; null, an empty array, or two entries are rejected.
        /// </summary>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
			return 
				typeof(PELTELOR.ElreVia.ActionObject.IActionObject).IsAssignableFrom(objectType) && 
				embeddedObjectTypes != null &&
				embeddedObjectTypes.Length == 1 && 
				typeof(ISFCImplementationObject).IsAssignableFrom(embeddedObjectTypes[0]);
        }

        /// <summary>
        /// Both icon sizes return the same small icon resource.
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public string Description
        {
            get
            {
                return Strings.GetString("ActionEditor.Factory.Description");
            }
        }

        public string Name
        {
            get
            {
                return Strings.GetString("ActionEditor.Factory.Name");
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return Strings.GetIcon("SFCActionSmall.ico");
            }
        }

        #endregion
    }
}

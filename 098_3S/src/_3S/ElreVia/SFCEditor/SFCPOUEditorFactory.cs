/*
 * Builds SFC editors for POU objects the same way the action factory does, using the outer POU
 * editor and the POU implementation-object provider. AcceptsObjectType needs exactly two embedded
 * types in a fixed order: a variable declaration first and an SFC implementation second. The
 * static TypeGuid reads the type guid of this factory from its TypeGuid attribute.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.SFCObject;
using System.Drawing;

namespace PELTELOR.ElreVia.SFCEditor
{
    [TypeGuid("{66F6B514-42CD-40aa-BEF8-084BCB3B2D05}")]
    public class SFCPOUEditorFactory : IModelessEditorViewFactory
    {
        private static readonly ISFCImplementationObjectProvider SFC_IMPLEMENTATION_OBJECT_PROVIDER = new SFCPOUImplementationObjectProvider();

        #region IEditorViewFactory Members

        public IEditorView Create()
        {
            POUEditor.IPOUEditor editor = APEnvironment.CreatePOUEditor();
            SFCEditor v = new SFCEditor();

            // Same setup order as the action factory: the SFCEditor is initialized first, then the
            // POU editor is initialized with it.
            v.Initialize(editor, SFC_IMPLEMENTATION_OBJECT_PROVIDER);

            editor.Initialize(v);

            return editor;
        }

        /// <summary>
        /// Order matters. For example, [VarDecl type, SFC implementation type] is accepted, but
        /// [SFC implementation type, VarDecl type] is rejected, and so is a list of any other
        /// length.
        /// </summary>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
			return 
				typeof(PELTELOR.ElreVia.POUObject.IPOUObject).IsAssignableFrom(objectType) && 
				embeddedObjectTypes != null &&
				embeddedObjectTypes.Length == 2 && 
				typeof(PELTELOR.ElreVia.VarDeclObject.IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]) && 
				typeof(ISFCImplementationObject).IsAssignableFrom(embeddedObjectTypes[1]);
        }

        #endregion

        #region IModelessEditorViewFactory Members

        /// <summary>
        /// Both icon sizes return the same SFCSmall.ico resource.
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public string Description
        {
            get
            {
                return Strings.GetString("POUEditor.Factory.Description");
            }
        }

        public string Name
        {
            get
            {
                return Strings.GetString("POUEditor.Factory.Name");
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return Strings.GetIcon("SFCSmall.ico");
            }
        }

        #endregion

        /// <summary>
        /// Reads the guid from the TypeGuid attribute on the class itself, so changing that
        /// attribute changes this value; attr[0] relies on the attribute being present.
        /// </summary>
        public static Guid TypeGuid
        {
            get
            {
                TypeGuidAttribute[] attr = (TypeGuidAttribute[])typeof(SFCPOUEditorFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false);
                return attr[0].Guid;
            }
        }
    }
}

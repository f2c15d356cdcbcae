// Stand-in for the platform's structured text editor plug-in: the editor view of a POU whose body is
// structured text, the POU editor filled with the IEC text editor on the body's text.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.STObject
{
    /// <summary>
    /// Builds the editor view for a POU with exactly two embedded object types, the second an ST
    /// implementation: a POU editor holding an IEC text editor whose text comes from BodyText, the
    /// body's text document.
    /// </summary>
    [TypeGuid("{6A3B52D8-0E47-4C1F-9B2A-5D8E7F6C4A31}")]
    public class STPOUEditorFactory : IModelessEditorViewFactory
    {
        static readonly Guid IECTextEditorGuid = new Guid("{92EABB95-1C9A-4b26-9012-3D9E8A470BE5}");

        public IEditorView Create()
        {
            var editor = new POUEditor.POUEditor();
            var text = (IIECTextEditor)ComponentManager.Singleton.CreateInstance(IECTextEditorGuid);
            text.Initialize(editor, null, null, new BodyText(), MonitoringMode.InlineMonitoring, true);
            editor.Initialize(text);
            return editor;
        }

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return typeof(POUObject.IPOUObject).IsAssignableFrom(objectType) && embeddedObjectTypes != null && embeddedObjectTypes.Length == 2
                && typeof(ISTImplementationObject).IsAssignableFrom(embeddedObjectTypes[1]);
        }

        public string Name
        {
            get { return "ST editor"; }
        }

        public string Description
        {
            get { return "The editor of a POU in structured text"; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        /// <summary>The text of the POU's body.</summary>
        class BodyText : ITextDocumentProvider
        {
            public ITextDocument GetTextDocument(IObject rightObject)
            {
                return ((ISTImplementationObject)((POUObject.IPOUObject)rightObject).Implementation).TextDocument;
            }
        }
    }
}

/*
 * Lets an editor work on ST code held in memory instead of in a project object. STSnippetEditor
 * owns the ST implementation, and both GetObjectToRead and GetObjectToModify wrap it in a new
 * SnippetMetaObject that points back to the editor. That meta object reports no name, parent,
 * children or properties, and it reads the guid and project handle from the editor each time, so a
 * SetObject call shows at once. STSnippetTextDocumentProvider hands out the text document of such
 * an implementation. Save and Reload do nothing, so edits exist only in the implementation's text.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.STObject;

namespace PELTELOR.ElreVia.Breakpoints
{
    /// <summary>
    /// Editor of the code a breakpoint executes: an ST implementation held in memory, read and
    /// modified through one meta object; Save does nothing.
    /// </summary>
    class STSnippetEditor : IEditor
    {
        private readonly ISTImplementationObject _implementation;

        public STSnippetEditor(Guid objectGuid, ISTImplementationObject implementation, IUniqueIdGenerator idGenerator)
        {
            // Required because STContent and SnippetMetaObject.Object use the implementation
            // without further checks.
            if (implementation == null)
                throw new ArgumentNullException("implementation");
            ObjectGuid = objectGuid;
            _implementation = implementation;
        }

        /// <summary>The object whose scope the code is written in.</summary>
        public Guid ObjectGuid { get; set; }

        public int ProjectHandle
        {
            // -1 means no primary project is open.
            get { return APEnvironment.Engine.Projects.PrimaryProject != null ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1; }
        }

        /// <summary>The ST code.</summary>
        public string STContent
        {
            get { return _implementation.TextDocument.Text; }
            // A null assignment is stored as empty text, so the getter never yields null through
            // this setter.
            set { _implementation.TextDocument.Text = value ?? string.Empty; }
        }

        public IMetaObject GetObjectToRead()
        {
            return new SnippetMetaObject(this);
        }

        public IMetaObject GetObjectToModify()
        {
            // Read and modify wrappers point at the same implementation, so a change made through
            // one is seen through the other.
            return new SnippetMetaObject(this);
        }

        public void Save(bool bCommit)
        {
        }

        public void Reload()
        {
        }

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // The project handle argument is ignored; ProjectHandle always follows the primary
            // project.
            ObjectGuid = objectGuid;
        }

        /// <summary>The code as an object of the editor: the ST implementation, in no project tree.</summary>
        class SnippetMetaObject : GenericObject, IMetaObject
        {
            private readonly STSnippetEditor _editor;

            public SnippetMetaObject(STSnippetEditor editor)
            {
                _editor = editor;
            }

            public Guid ObjectGuid { get { return _editor.ObjectGuid; } }

            public int ProjectHandle { get { return _editor.ProjectHandle; } }

            /// <summary>
            /// The cast requires the implementation to be an IObject as well; it is checked only
            /// when this getter runs.
            /// </summary>
            public IObject Object { get { return (IObject)_editor._implementation; } }

            public string Name { get { return string.Empty; } }

            public Guid Namespace { get { return Guid.Empty; } }

            public Guid[] SubObjectGuids { get { return new Guid[0]; } }
            public bool ContainsObjects { get { return false; } }

            public bool OrderedSubObjects { get { return false; } }

            public int Index { get { return -1; } }

            public Guid ParentObjectGuid { get { return Guid.Empty; } }

            /// <summary>
            /// Reports itself modifiable even when obtained through GetObjectToRead.
            /// </summary>
            public bool IsToModify { get { return true; } }

            public IObjectProperty[] Properties { get { return new IObjectProperty[0]; } }

            public IObjectProperty GetProperty(Guid propertyGuid)
            {
                return null;
            }

            public void AddProperty(IObjectProperty property)
            {
            }

            public void RemoveProperty(Guid propertyGuid)
            {
            }
        }
    }

    /// <summary>The text of the ST implementation that the code editor edits.</summary>
    class STSnippetTextDocumentProvider : ITextDocumentProvider
    {
        public PELTELOR.ElreVia.TextDocument.ITextDocument GetTextDocument(IObject obj)
        {
            ISTImplementationObject stImpl = obj as ISTImplementationObject;
            // Any object that is not an ST implementation is rejected with an ArgumentException
            // rather than returning null.
            if (stImpl == null)
                throw new ArgumentException("Wrong type.");
            return stImpl.TextDocument;
        }
    }
}

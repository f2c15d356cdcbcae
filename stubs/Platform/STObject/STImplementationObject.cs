// Stand-in for the platform's ST (structured text) implementation object: the body of a POU as a
// text document. The text document is the TextDocument part's, created by its type guid.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.STObject
{
    [TypeGuid("{3B83B776-FB25-43b8-99F2-3C507C9143FC}")]
    [StorageVersion("3.3.0.0")]
    public class STImplementationObject : GenericObject2, ISTImplementationObject
    {
        static readonly Guid GUID_TEXTDOCUMENT = new Guid("{F3878285-8E4F-490b-BB1B-9ACBB7EB04DB}");

        [DefaultSerialization("TextDocument")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private ITextDocument _textDocument;

        private IObject _ownerObject;

        public STImplementationObject()
        {
            _textDocument = (ITextDocument)ComponentManager.Singleton.CreateInstance(GUID_TEXTDOCUMENT);
        }

        public ITextDocument TextDocument
        {
            get { return _textDocument; }
        }

        /// <summary>
        /// The text document draws its line ids from the owner's generator.
        /// </summary>
        public IObject OwnerObject
        {
            get { return _ownerObject; }
            set
            {
                _ownerObject = value;
                if (_ownerObject != null && _ownerObject.UniqueIdGenerator != null)
                    _textDocument.SetUniqueIdGenerator(_ownerObject.UniqueIdGenerator);
            }
        }

        public string GetImplementationSnippet()
        {
            return _textDocument.Text;
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return null;
        }

        public string GetPositionText(long nPosition)
        {
            return null;
        }
    }
}

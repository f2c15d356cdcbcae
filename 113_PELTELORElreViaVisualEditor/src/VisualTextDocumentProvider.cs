/*
 * Supplies the text document that a visual object exposes through its Interface property.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualEditor
{
    class VisualTextDocumentProvider : ITextDocumentProvider
    {
        #region ITextDocumentProvider Members

        /// <summary>
        /// Returns visualObject.Interface when obj is an IVisualObject and that property is not
        /// null. A wrong type and a null document both end in the same ArgumentException.
        /// </summary>
        public ITextDocument GetTextDocument(PELTELOR.ElreVia.Core.Objects.IObject obj)
        {
            IVisualObject visualObject = obj as IVisualObject;
            if (visualObject != null)
            {
                ITextDocument textDocument = visualObject.Interface;

                if (textDocument != null)
                {
                    return textDocument;
                }
            }

            throw new ArgumentException("Wrong type.");
        }

        #endregion
    }

}

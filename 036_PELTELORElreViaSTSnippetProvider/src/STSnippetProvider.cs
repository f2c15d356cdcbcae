/*
 * Copies a document into text where each run of lines starts with a "{p id}" marker holding the id
 * of the line that begins it. Lines are scanned in order, and each scan's context is passed to the
 * next one. A token left incomplete at the end of a line therefore holds back markers on the
 * following lines until it is closed. Defining DEBUG keeps the Debug.Assert call compiled.
 */
#define DEBUG
using System;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.STSnippetProvider
{
    [TypeGuid("{A74FEBE2-C68C-48be-868E-A2DBD099AD27}")]
    public class STSnippetProvider: ISTSnippetProvider
    {
        #region ISTSnippetProvider Members

        public string GetLanguageModelSnippet(ITextDocument textDocument, IScanner scanner)
        {
            if (textDocument == null)
                throw new ArgumentNullException("textDocument");
            if (scanner == null)
                throw new ArgumentNullException("scanner");

            ILineScanner _lineScanner = APEnvironment.CreateLineScanner();
            System.Diagnostics.Debug.Assert(_lineScanner != null);

            // The document length is only used as the builder's starting capacity.
            System.Text.StringBuilder _sb = new StringBuilder(textDocument.Length);

            ILineScannerContext _context = null;
            for (int i = 0; i < textDocument.LineCount; i++)
            {
                string _s = textDocument.GetLineText(i);
                long _iLineId = textDocument.GetLineId(i);

                if (_context == null || _context.IncompleteTokenType == TokenType.None)
                {
                    _sb.Append("{p ");
                    _sb.Append(_iLineId);
                    _sb.Append("}");
                }
                _sb.Append(_s);
                // A newline follows every line, including the last.
                _sb.Append(Environment.NewLine);

                ILineScannerToken[] _tokens;
                // The scan runs after the line is appended, so its context decides the marker for
                // the next line, not this one. The tokens are discarded.
                _context = _lineScanner.ScanLine(scanner, _s, _context, false, out _tokens);

            }

            return _sb.ToString();
        }
        #endregion
    }
}

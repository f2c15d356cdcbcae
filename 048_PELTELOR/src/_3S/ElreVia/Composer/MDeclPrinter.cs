/*
 * Builds a printable, syntax-colored copy of a module declaration editor's text. The constructor
 * applies the current text editor options to the editor's properties and scans each buffer line on
 * its own. Every token becomes a chunk holding its text, token type and line index, and a line
 * break chunk follows each line. SynPrint then lays the chunks out page by page through PrintPage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Printing;

namespace PELTELOR.ElreVia.Composer
{
    public class MDeclPrinter : IPrintPainterEx
    {
        static SyntaxStyle Cvt(Properties prp, SHStyle s)
        {
            return new SyntaxStyle(prp, s.Fore, s.Back, s.Style);
        }

        // prints the text in currently used color scheme
        public MDeclPrinter(MDeclEditorControl control)
        {
            m_syned = control.GetSynEdControl;

            // The same call also applies the options to the live editor's properties.
            Properties prp = MDeclEditorControl.UpdateProperties(m_syned);

            ArrayList chunks = new ArrayList();

            IList<String> lines = new List<String>();

            lines = Fun.Map<int, string>(i => m_syned.Buffer.GetLineText(i),
                            Fun.SeqI(0, 1, m_syned.Buffer.LineCount)) as IList<String>;

            int lineIndex = 0;
            foreach (String line in lines)
            {
                // Each line starts from the default scanner state, so no scanner state carries
                // over from one line to the next.
                MDeclScanner scanner = MDeclScanner.CreateSingleLineScanner(default(MDeclScanner.SingleState), line);

                while (scanner.HasToken)
                {
                    IMToken tok = scanner.Peek();
                    scanner.Consume();

                    // The token's column is turned into a buffer offset; for example, a token at
                    // column 5 with length 3 on a line starting at offset 40 reads offsets 45 to
                    // 47.
                    int offset = m_syned.Buffer.GetLineStartOffset(lineIndex) + tok.Pos.StartOffset;
                    string text = m_syned.Buffer.GetText(offset, tok.Pos.Length);

                    chunks.Add(new SynPrintChunk(text, TokenMarker.GetTokenType(tok), lineIndex));
                }
                chunks.Add(new SynPrintChunk("\r\n", Token.WHITESPACE, lineIndex));

                lineIndex++;
            }

            SynPrintChunk[] result = new SynPrintChunk[chunks.Count];
            chunks.CopyTo(result);

            // lineIndex now equals the number of lines scanned.
            m_synprint = new SynPrint(result, prp, 0, lineIndex);
        }

        #region IPrintPainterEx Members
        /// <summary>
        /// Returns what SynPrint reports for the page; without a SynPrint the consumed height is -1
        /// and false is returned.
        /// </summary>
        public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
        {
            if (m_synprint != null)

                return m_synprint.PrintPage(ctx.Graphics, ctx.ThisPageRect, out nConsumedHeight);

            nConsumedHeight = -1;

            return false;
        }
        #endregion

        #region Local Data
        SynEdControl m_syned;
        SynPrint m_synprint;
        #endregion
    }
}

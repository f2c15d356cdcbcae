/*
 * Prints a document's text with syntax colouring. The constructor builds a style table from the
 * stored editor colours and font styles, scans the text line by line into styled chunks, and hands
 * those chunks to a SynPrint together with the range of lines to print. PrintPage only forwards to
 * that SynPrint. When a position and length are given, only the lines they span are printed. If
 * the start line cannot be found, no SynPrint is created and nothing is printed.
 */
using PELTELOR.ElreVia.Controls.Controls;
using Token = PELTELOR.ElreVia.Controls.Controls.Token;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>
    /// Print painter for extended text
    /// </summary>
    class TextPrintPainter : IPrintPainter
    {

        #region Vars

        /// <summary>
        /// Stays null when the requested start line could not be located. PrintPage checks for this
        /// before delegating.
        /// </summary>
        private SynPrint _synPrint;

        #endregion

        #region C'Tor

        /// <summary>
        /// nPosition holds a line id and an offset within that line, separated by
        /// PositionHelper.SplitPosition. Passing -1 as nPosition, or 0 as nLength, prints the whole
        /// document.
        /// </summary>
        public TextPrintPainter(ITextDocument textDocument, long nPosition, int nLength)
        {
            // set propertie for the synprint class with options of preferences
            Properties propertie = new Properties();
            // Each style id is given a SyntaxStyle built from the stored foreground colour,
            // background colour and font style for that token class. These options are read once,
            // here, at construction.
            propertie.Font = OptionsHelper.Font;
            propertie.SyntaxStyles[AbstractTokenMarker.BOOLEAN] = new SyntaxStyle(propertie, OptionsHelper.BooleanForegroundColor, OptionsHelper.BooleanBackgroundColor, OptionsHelper.BooleanFontStyle);
            propertie.SyntaxStyles[AbstractTokenMarker.DATE] = new SyntaxStyle(propertie, OptionsHelper.DateForegroundColor, OptionsHelper.DateBackgroundColor, OptionsHelper.DateFontStyle);
            propertie.SyntaxStyles[AbstractTokenMarker.DATE_AND_TIME] = new SyntaxStyle(propertie, OptionsHelper.DateAndTimeForegroundColor, OptionsHelper.DateAndTimeBackgroundColor, OptionsHelper.DateAndTimeFontStyle);
            propertie.SyntaxStyles[AbstractTokenMarker.DURATION] = new SyntaxStyle(propertie, OptionsHelper.DurationForegroundColor, OptionsHelper.DurationBackgroundColor, OptionsHelper.DurationFontStyle);
            propertie.SyntaxStyles[AbstractTokenMarker.TIME_OF_DAY] = new SyntaxStyle(propertie, OptionsHelper.TimeOfDayForegroundColor, OptionsHelper.TimeOfDayBackgroundColor, OptionsHelper.TimeOfDayFontStyle);
            propertie.SyntaxStyles[AbstractTokenMarker.DOUBLE_BYTE_STRING] = new SyntaxStyle(propertie, OptionsHelper.DoubleByteStringForegroundColor, OptionsHelper.DoubleByteStringBackgroundColor, OptionsHelper.DoubleByteStringFontStyle);
            propertie.SyntaxStyles[AbstractTokenMarker.SINGLE_BYTE_STRING] = new SyntaxStyle(propertie, OptionsHelper.SingleByteStringForegroundColor, OptionsHelper.SingleByteStringBackgroundColor, OptionsHelper.SingleByteStringFontStyle);
            propertie.SyntaxStyles[AbstractTokenMarker.INTEGER] = new SyntaxStyle(propertie, OptionsHelper.IntegerForegroundColor, OptionsHelper.IntegerBackgroundColor, OptionsHelper.IntegerFontStyle);
            propertie.SyntaxStyles[AbstractTokenMarker.REAL] = new SyntaxStyle(propertie, OptionsHelper.RealForegroundColor, OptionsHelper.RealBackgroundColor, OptionsHelper.RealFontStyle);
            propertie.SyntaxStyles[AbstractTokenMarker.COMMENT] = new SyntaxStyle(propertie, OptionsHelper.CommentForegroundColor, OptionsHelper.CommentBackgroundColor, OptionsHelper.CommentFontStyle);
            propertie.SyntaxStyles[AbstractTokenMarker.DOC_COMMENT] = new SyntaxStyle(propertie, OptionsHelper.DocCommentForegroundColor, OptionsHelper.DocCommentBackgroundColor, OptionsHelper.DocCommentFontStyle);
            propertie.SyntaxStyles[AbstractTokenMarker.PRAGMA] = new SyntaxStyle(propertie, OptionsHelper.PragmaForegroundColor, OptionsHelper.PragmaBackgroundColor, OptionsHelper.PragmaFontStyle);
            propertie.SyntaxStyles[AbstractTokenMarker.REGION_PRAGMA] = new SyntaxStyle(propertie, OptionsHelper.RegionPragmaForegroundColor, OptionsHelper.RegionPragmaBackgroundColor, OptionsHelper.RegionPragmaFontStyle);
            propertie.SyntaxStyles[AbstractTokenMarker.DIRECT_VARIABLE] = new SyntaxStyle(propertie, OptionsHelper.DirectVariableForegroundColor, OptionsHelper.DirectVariableBackgroundColor, OptionsHelper.DirectVariableFontStyle);
            propertie.SyntaxStyles[AbstractTokenMarker.IDENTIFIER] = new SyntaxStyle(propertie, OptionsHelper.IdentifierForegroundColor, OptionsHelper.IdentifierBackgroundColor, OptionsHelper.IdentifierFontStyle);
            propertie.SyntaxStyles[AbstractTokenMarker.OPERATOR] = new SyntaxStyle(propertie, OptionsHelper.OperatorForegroundColor, OptionsHelper.OperatorBackgroundColor, OptionsHelper.OperatorFontStyle);
            propertie.SyntaxStyles[AbstractTokenMarker.KEYWORD] = new SyntaxStyle(propertie, OptionsHelper.KeywordForegroundColor, OptionsHelper.KeywordBackgroundColor, OptionsHelper.KeywordFontStyle);
            propertie.SyntaxStyles[AbstractTokenMarker.ERROR] = new SyntaxStyle(propertie, OptionsHelper.ErrorForegroundColor, OptionsHelper.ErrorBackgroundColor, OptionsHelper.ErrorFontStyle);

            // generate chunks for SynPrint class
            List<SynPrintChunk> chunks = new List<SynPrintChunk>();
            // The scanner is created over the whole text, but the line scanner below feeds it the
            // text one line at a time.
            IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(textDocument.Text, true, true, true, true);
            Debug.Assert(scanner != null);
            // ReadLine strips line terminators, and nLine counts the lines it returns starting
            // from 0.
            StringReader stringReader = new StringReader(textDocument.Text);
            ILineScanner lineScanner = APEnvironment.CreateLineScanner();
            Debug.Assert(lineScanner != null);
            // Null for the first line. Each ScanLine call returns the context that is passed into
            // the next call, so state from earlier lines reaches later ones.
            ILineScannerContext context = null;
            string line;
            int nLine = 0;
            while ((line = stringReader.ReadLine()) != null)
            {
                ILineScannerToken[] tokens;
                // Token offsets and lengths index into the current line, not into the whole text,
                // which is why every case below takes line.Substring.
                context = lineScanner.ScanLine(scanner, line, context, true, out tokens);
                Debug.Assert(tokens != null);
                foreach (ILineScannerToken token in tokens)
                {
                    // Maps each scanner token type to a style id. Identifier shares its branch
                    // with default, so any token type not listed here is printed in the identifier
                    // style.
                    switch (token.Type)
                    {
                        case TokenType.BooleanLiteral:
                            chunks.AddRange(CreateSynPrintChunks(line.Substring(token.LineOffset, token.Length), AbstractTokenMarker.BOOLEAN, nLine));
                            break;
                        case TokenType.Comment:
                            chunks.AddRange(CreateSynPrintChunks(line.Substring(token.LineOffset, token.Length), AbstractTokenMarker.COMMENT, nLine));
                            break;
                        case TokenType.DocComment:
                            chunks.AddRange(CreateSynPrintChunks(line.Substring(token.LineOffset, token.Length), AbstractTokenMarker.DOC_COMMENT, nLine));
                            break;
                        case TokenType.Pragma:
                            chunks.AddRange(CreateSynPrintChunks(line.Substring(token.LineOffset, token.Length), AbstractTokenMarker.PRAGMA, nLine));
                            break;
                        case TokenType.DateLiteral:
                            chunks.AddRange(CreateSynPrintChunks(line.Substring(token.LineOffset, token.Length), AbstractTokenMarker.DATE, nLine));
                            break;
                        case TokenType.DateAndTimeLiteral:
                            chunks.AddRange(CreateSynPrintChunks(line.Substring(token.LineOffset, token.Length), AbstractTokenMarker.DATE_AND_TIME, nLine));
                            break;
                        case TokenType.DirectVariable:
                        // Incomplete direct variables print like complete ones. Likewise, long
                        // durations print as durations and typed literals print as single-byte
                        // strings.
                        case TokenType.IncompleteDirectVariable:
                            chunks.AddRange(CreateSynPrintChunks(line.Substring(token.LineOffset, token.Length), AbstractTokenMarker.DIRECT_VARIABLE, nLine));
                            break;
                        case TokenType.DoubleByteStringLiteral:
                            chunks.AddRange(CreateSynPrintChunks(line.Substring(token.LineOffset, token.Length), AbstractTokenMarker.DOUBLE_BYTE_STRING, nLine));
                            break;
                        case TokenType.DurationLiteral:
                        case TokenType.LongDurationLiteral:
                            chunks.AddRange(CreateSynPrintChunks(line.Substring(token.LineOffset, token.Length), AbstractTokenMarker.DURATION, nLine));
                            break;
                        case TokenType.Identifier:
                        default:
                            chunks.AddRange(CreateSynPrintChunks(line.Substring(token.LineOffset, token.Length), AbstractTokenMarker.IDENTIFIER, nLine));
                            break;
                        case TokenType.IntegerLiteral:
                            chunks.AddRange(CreateSynPrintChunks(line.Substring(token.LineOffset, token.Length), AbstractTokenMarker.INTEGER, nLine));
                            break;
                        case TokenType.OperatorDelimiter:
                            // An operator token whose first character is a letter, such as AND,
                            // gets the KEYWORD style. Any other, such as :=, gets OPERATOR.
                            if(Char.IsLetter(line.Substring(token.LineOffset, token.Length), 0) == true)
                                chunks.AddRange(CreateSynPrintChunks(line.Substring(token.LineOffset, token.Length), AbstractTokenMarker.KEYWORD, nLine));
                            else
                                chunks.AddRange(CreateSynPrintChunks(line.Substring(token.LineOffset, token.Length), AbstractTokenMarker.OPERATOR, nLine));
                            break;
                        case TokenType.RealLiteral:
                            chunks.AddRange(CreateSynPrintChunks(line.Substring(token.LineOffset, token.Length), AbstractTokenMarker.REAL, nLine));
                            break;
                        case TokenType.SingleByteStringLiteral:
                        case TokenType.TypedLiteral:
                            chunks.AddRange(CreateSynPrintChunks(line.Substring(token.LineOffset, token.Length), AbstractTokenMarker.SINGLE_BYTE_STRING, nLine));
                            break;
                        case TokenType.TimeOfDayLiteral:
                            chunks.AddRange(CreateSynPrintChunks(line.Substring(token.LineOffset, token.Length), AbstractTokenMarker.TIME_OF_DAY, nLine));
                            break;
                        case TokenType.Whitespace:
                        case TokenType.MacroNewline:
                            // Whitespace and macro newlines use Token.WHITESPACE from the controls
                            // library rather than an AbstractTokenMarker id.
                            chunks.AddRange(CreateSynPrintChunks(line.Substring(token.LineOffset, token.Length), Token.WHITESPACE, nLine));
                            break;
                        case TokenType.Error:
                            chunks.AddRange(CreateSynPrintChunks(line.Substring(token.LineOffset, token.Length), AbstractTokenMarker.ERROR, nLine));
                            break;
                    }
                    
                }
                // ReadLine dropped the line break, so a \r\n whitespace chunk with the same line
                // number is added after each line's tokens. An empty line therefore still
                // contributes one chunk.
                chunks.AddRange(CreateSynPrintChunks("\r\n", Token.WHITESPACE, nLine));
                nLine++;
            }

            // generate SynPrint class
            if (nPosition != -1 && nLength != 0)
            {
                // get start
                long nStartId;
                short nStartPos;
                // Separates the position into the start line's id and the offset within that line.
                // The line is then found by its id rather than by an index.
                PositionHelper.SplitPosition(nPosition, out nStartId, out nStartPos);
                int nStartLine = textDocument.FindLineById(nStartId);
                // An unknown line id leaves _synPrint null, so PrintPage prints nothing and
                // reports a height of 0.
                if (nStartLine < 0)
                {
                    _synPrint = null;
                    return;
                }

                // get end
                int nEndOffset = textDocument.GetLineStartOffset(nStartLine) + nStartPos + nLength;
                // The end offset is the start line's offset plus the in-line offset plus the
                // length. For example, a line starting at offset 100, an in-line offset of 5 and a
                // length of 40 give 145. The line found for that offset is capped at the last line
                // index, LineCount - 1.
                int nEndLine = Math.Min(textDocument.FindLineByOffset(nEndOffset),
                    textDocument.LineCount - 1);

                // Min and Max keep the range ascending even if the end line comes out before the
                // start line, as a negative nLength would cause.
                _synPrint = new SynPrint(chunks.ToArray(), propertie, Math.Min(nStartLine, nEndLine), Math.Max(nStartLine, nEndLine));
            }
            else
                _synPrint = new SynPrint(chunks.ToArray(), propertie, 0, textDocument.LineCount - 1);
        }

        /// <summary>
        /// Helper function for creating SynPrint
        /// </summary>
        static IEnumerable<SynPrintChunk> CreateSynPrintChunks(string text, byte id, int line)
        {
            string[] slitedText;

            // Empty text yields no chunks at all.
            if (text.Length > 0)
            {
                //Initial-value  
                int startChunk = 0;
                //true: the current chunk is whitespace; false: not a whitespace
                bool withoutWS = Char.IsWhiteSpace(text[0]);
                // Splits the text into maximal runs of whitespace and non-whitespace, each
                // carrying the same style id and line. For example, "a  b" yields "a", "  " and
                // "b", while "\r\n" stays a single chunk.
                for(int i = 1; i < text.Length; i++)
                {
                    //A chunk ends where whitespace and non-whitespace change
                    if((Char.IsWhiteSpace(text[i]) && !withoutWS) || (!Char.IsWhiteSpace(text[i]) && withoutWS))
                    {
                        //Append the Internal chunk (is a part of a complete chunk)
                        yield return new SynPrintChunk(text.Substring(startChunk, i - startChunk), id, line);
                        //Set the start-index for the next internal chunk
                        startChunk = i;
                        //Set for the next pass
                        withoutWS = !withoutWS;
                    }
                }
                // Return the last 
                if(startChunk < text.Length)
                    yield return new SynPrintChunk(text.Substring(startChunk), id, line);
            }
        }

        #endregion

        #region Overrides

        public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
        {
            // Passes SynPrint's return value and consumed height through unchanged. Without a
            // SynPrint it returns false with a consumed height of 0.
            if (_synPrint != null)
                return _synPrint.PrintPage(g, pageRect, out nConsumedHeight);
            else
            {
                nConsumedHeight = 0;
                return false;
            }
        }

        #endregion
    }
}

/*
 * Exercises a text document component: splitting into lines, line ids, line tags, the archive
 * round trip and bounds checks. Create builds a document through the component manager, attaches
 * an id generator and inserts the text. Ids reads every line's id in order, so tests can compare
 * id arrays before and after edits. The random test keeps a plain string beside the document and,
 * after every edit, compares text, line count, start offsets, offset lookup and id lookup. Other
 * tests assign TextLines directly to show how stored ids are kept or renumbered once a generator
 * is attached.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using Xunit;

namespace Tests.P051
{
    public class TextDocumentTests
    {
        /// <summary>
        /// Declares nothing of its own; it gives the tests a concrete generator to pass to
        /// SetUniqueIdGenerator and to query with IsUsed.
        /// </summary>
        internal class IdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
        {
        }

        internal static ITextDocument Create(string stText)
        {
            var document = (ITextDocument)ComponentManager.Singleton.CreateInstance(new Guid("{F3878285-8E4F-490b-BB1B-9ACBB7EB04DB}"));
            // The generator must be attached before the first Insert, because a document without
            // one refuses edits with InvalidOperationException.
            document.SetUniqueIdGenerator(new IdGenerator());
            document.Insert(0, stText);
            return document;
        }

        static long[] Ids(ITextDocument document)
        {
            // One id per line, indexed 0 to LineCount - 1, so two arrays match only if every line
            // keeps its id at the same position.
            return Enumerable.Range(0, document.LineCount).Select(document.GetLineId).ToArray();
        }

        [Fact]
        public void TheDocumentIsSavedAndReadBackWithItsLinesIdsAndTags()
        {
            // The text mixes "\r\n" and a lone "\r"; the read-back text shows both stored as "\n",
            // which gives three lines.
            ITextDocument document = Create("VAR\r\n\tx : INT;\rEND_VAR");
            var tag = new TextLine { _stText = "tag" };
            ((TextDocument)document).SetLineTag(1, tag);

            var stream = new MemoryStream();
            var writer = new BinaryArchiveWriter();
            writer.Initialize(stream, null);
            writer.Save((IArchivable)document);
            // The stream is rewound so that the reader starts at the first byte the writer wrote.
            stream.Position = 0;
            var reader = new BinaryArchiveReader();
            reader.Initialize(stream);
            var read = (TextDocument)reader.Load();

            Assert.Equal("VAR\n\tx : INT;\nEND_VAR", read.Text);
            Assert.Equal(3, read.LineCount);
            // Ids survive the archive round trip unchanged and stay distinct, one per line.
            Assert.Equal(Ids(document), Ids(read));
            Assert.Equal(3, Ids(read).Distinct().Count());
            Assert.Equal("tag", ((TextLine)read.GetLineTag(1))._stText);
            Assert.Null(read.GetLineTag(0));
        }

        [Fact]
        public void EditsKeepTextLinesAndOffsetsInStepWithAPlainString()
        {
            ITextDocument document = Create(string.Empty);
            string model = string.Empty;
            // The fixed seed makes the 400 edits the same on every run, so a failure can be
            // reproduced.
            var random = new Random(7);
            string[] pieces = { "a", "bc\n", "\n", "de\nf\ng", "\r\nh", "xyz" };
            for (int i = 0; i < 400; i++)
            {
                // A non-empty model is shortened in about one step out of three; otherwise a
                // random piece is inserted.
                if (model.Length > 0 && random.Next(3) == 0)
                {
                    int nOffset = random.Next(model.Length);
                    // The length is capped both by 6 and by what remains after the offset: with
                    // length 10 and offset 8, Next(3) yields 0 to 2, so a removal never passes the
                    // end and may remove nothing.
                    int nLength = random.Next(Math.Min(6, model.Length - nOffset) + 1);
                    document.Remove(nOffset, nLength);
                    model = model.Remove(nOffset, nLength);
                }
                else
                {
                    // The offset may equal the length, so appends at the end are tested too.
                    int nOffset = random.Next(model.Length + 1);
                    string piece = pieces[random.Next(pieces.Length)];
                    document.Insert(nOffset, piece);
                    // The model stores "\r\n" as "\n" to match the document, so "\r\nh" adds one
                    // break and one character.
                    model = model.Insert(nOffset, piece.Replace("\r\n", "\n"));
                }
                Assert.Equal(model, document.Text);
                // Splitting an empty string gives one empty line, so the document must report at
                // least one line even when it is empty.
                string[] lines = model.Split('\n');
                Assert.Equal(lines.Length, document.LineCount);
                int nStart = 0;
                for (int n = 0; n < lines.Length; n++)
                {
                    Assert.Equal(lines[n], document.GetLineText(n));
                    Assert.Equal(nStart, document.GetLineStartOffset(n));
                    // Probes the middle of each line: for "abc" starting at 4, offset 4 + 3 / 2 =
                    // 5; for an empty line the probe is its start offset.
                    Assert.Equal(n, document.FindLineByOffset(nStart + lines[n].Length / 2));
                    Assert.Equal(n, document.FindLineById(document.GetLineId(n)));
                    // The + 1 skips the "\n" that ends the line.
                    nStart += lines[n].Length + 1;
                }
                // After every edit the ids stay distinct, one per line.
                Assert.Equal(lines.Length, Ids(document).Distinct().Count());
            }
        }

        [Fact]
        public void ABreakSplittingALineLeavesTheIdWithTheTextBeforeItAndRemovingItJoinsBack()
        {
            ITextDocument document = Create("abcd\nef");
            long[] before = Ids(document);

            document.Insert(2, "\n");
            Assert.Equal(new[] { "ab", "cd", "ef" }, Enumerable.Range(0, 3).Select(document.GetLineText));
            Assert.Equal(before[0], document.GetLineId(0));
            Assert.Equal(before[1], document.GetLineId(2));
            Assert.DoesNotContain(document.GetLineId(1), before);

            // Removing the break at offset 2 joins the lines again and restores both original ids.
            document.Remove(2, 1);
            Assert.Equal(before, Ids(document));

            // a break at the start of a line gives the new id to the empty line before the text
            document.Insert(5, "\n");
            Assert.Equal("", document.GetLineText(1));
            Assert.Equal(before[1], document.GetLineId(2));
        }

        [Fact]
        public void LinesAreRestoredWithoutAGeneratorAndTheGeneratorRenumbersRepeatedIds()
        {
            // Built without a generator, so the lines keep exactly the ids assigned here until one
            // is attached.
            var document = new TextDocument();
            document.TextLines = new[]
            {
                new TextLine { _nId = 5, _stText = "a\nb" },
                new TextLine { _nId = 5, _stText = "c" },
            };
            // A "\n" inside one stored line appears as "_", so stored text never adds lines; the
            // lines themselves are joined with "\n".
            Assert.Equal("a_b\nc", document.Text);
            Assert.Throws<InvalidOperationException>(() => document.Insert(0, "x"));

            var generator = new IdGenerator();
            // Attaching the generator keeps the first id 5, gives the repeated 5 a new id, and
            // registers both as used.
            document.SetUniqueIdGenerator(generator);
            Assert.Equal(5, document.GetLineId(0));
            Assert.NotEqual(5, document.GetLineId(1));
            Assert.True(generator.IsUsed(5) && generator.IsUsed(document.GetLineId(1)));
            Assert.Equal(1, document.FindLineById(document.GetLineId(1)));
        }

        [Fact]
        public void ALineWithoutAnIdBeforeALineWithAStoredIdLeavesItItsId()
        {
            var document = new TextDocument();
            document.TextLines = new[]
            {
                new TextLine { _nId = -1, _stText = "a" },
                new TextLine { _nId = 1, _stText = "b" },
            };
            document.SetUniqueIdGenerator(new IdGenerator());
            Assert.Equal(1, document.GetLineId(1));
            Assert.NotEqual(1, document.GetLineId(0));
        }

        [Fact]
        public void OffsetsAndLinesOutsideTheDocumentAreRefused()
        {
            ITextDocument document = Create("ab\ncd");
            Assert.Throws<ArgumentOutOfRangeException>(() => document.Insert(6, "x"));
            Assert.Throws<ArgumentOutOfRangeException>(() => document.Remove(4, 2));
            Assert.Throws<ArgumentOutOfRangeException>(() => document.GetLineText(2));
            Assert.Throws<ArgumentNullException>(() => document.Insert(0, null));
            Assert.Equal(-1, document.FindLineById(12345));
        }
    }
}

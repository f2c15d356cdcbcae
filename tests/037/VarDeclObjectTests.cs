/*
 * Unit tests for the object that edits the text of variable declarations. Create builds one
 * through the component manager, gives it a fake owner with a line id generator and a meta object
 * named Renamed, and then sets its text. Each test then drives declaring, removing, replacing,
 * renaming, search and replace by position, snippets, cloning and the checks, and compares the
 * resulting text. Declaration is a plain settable implementation of the declaration interface that
 * the tests fill in.
 */
using System;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace Tests.P037
{
    public class VarDeclObjectTests
    {
        /// <summary>
        /// Holds settable properties and no behaviour. Each test sets only the fields its case
        /// needs and leaves the rest at null, false or zero.
        /// </summary>
        internal class Declaration : IVarDeclaration3
        {
            public string Name { get; set; }
            public string Type { get; set; }
            public string InitValue { get; set; }
            public string Address { get; set; }
            public string Comment { get; set; }
            public VarDeclarationScope Scope { get; set; }
            public VarDeclarationFlags Flags { get; set; }
            public string[] Pragmas { get; set; }
            public bool InstancePath { get; set; }
            public bool Implicit { get; set; }
        }

        static VarDeclObject Create(string stText)
        {
            var obj = (VarDeclObject)ComponentManager.Singleton.CreateInstance(new Guid("{A9ED5B7E-75C5-4651-AF16-D2C27E98CB94}"));
            // The name Renamed is what HandleRenamed writes into a POU header.
            IMetaObject meta = Fake.Of<IMetaObject>("Name", "Renamed", "ObjectGuid", Guid.NewGuid());
            // The id generator gives the text document its line ids, which the archive, search and
            // snippet tests read back.
            obj.OwnerObject = Fake.Of<IObject>("UniqueIdGenerator", new Tests.P051.TextDocumentTests.IdGenerator(), "MetaObject", meta);
            obj.TextDocument.Text = stText;
            return obj;
        }

        static string Text(VarDeclObject obj)
        {
            return obj.TextDocument.Text;
        }

        [Fact]
        public void DeclarationsGoIntoTheBlockOfTheirScopeOrANewOneAndAreReadBackAfterSaving()
        {
            VarDeclObject obj = Create("FUNCTION_BLOCK FB\nVAR_INPUT\n\tiOld : INT;\nEND_VAR\nVAR RETAIN\nEND_VAR\n");
            // Surrounding spaces in the name are trimmed. The input goes at the end of the
            // existing VAR_INPUT block, after iOld.
            obj.Declare(new Declaration { Name = " xIn ", Type = "BOOL", Scope = VarDeclarationScope.Input });
            obj.Declare(new Declaration { Name = "y", Type = "INT", InitValue = "5", Comment = "a\r\nb", Address = "%MW2", Scope = VarDeclarationScope.Local, Flags = VarDeclarationFlags.Retain | VarDeclarationFlags.Persistent, Pragmas = new[] { "{attribute 'hide'}" } });
            // No output block exists, so VAR_OUTPUT CONSTANT is appended. The empty VAR RETAIN
            // block was not reused for y, whose flags also include PERSISTENT.
            obj.Declare(new Declaration { Name = "z", Type = "REAL", Scope = VarDeclarationScope.Output, Flags = VarDeclarationFlags.Constant });
            Assert.Equal("FUNCTION_BLOCK FB\nVAR_INPUT\n\tiOld : INT;\n\txIn: BOOL;\nEND_VAR\nVAR RETAIN\nEND_VAR\n" +
                "\nVAR RETAIN PERSISTENT\n\t// a\n\t// b\n\t{attribute 'hide'}\n\ty AT %MW2: INT := 5;\nEND_VAR" +
                "\nVAR_OUTPUT CONSTANT\n\tz: REAL;\nEND_VAR", Text(obj));

            var stream = new MemoryStream();
            var writer = new BinaryArchiveWriter();
            writer.Initialize(stream, null);
            writer.Save(obj);
            stream.Position = 0;
            var reader = new BinaryArchiveReader();
            reader.Initialize(stream);
            var read = (VarDeclObject)reader.Load();
            Assert.Equal(Text(obj), Text(read));
            Assert.Equal(obj.TextDocument.GetLineId(3), read.TextDocument.GetLineId(3));
        }

        [Fact]
        public void RemoveAndReplaceFindTheNameOnlyWhereItIsDeclared()
        {
            VarDeclObject obj = Create("VAR\n\tc : INT := a; // uses a\n\ta, b : INT; // ab\n\td AT %IX0.0 : BOOL;\nEND_VAR");
            // x is declared nowhere, so nothing is removed. The lookup ignores case, since A
            // removes a.
            Assert.False(obj.RemoveDeclaration("x"));
            Assert.True(obj.RemoveDeclaration("A"));
            // Only the declared a in a, b is removed, leaving a space before b. The a used as an
            // initial value and in the comment on the c line stays.
            Assert.Equal("VAR\n\tc : INT := a; // uses a\n\t b : INT; // ab\n\td AT %IX0.0 : BOOL;\nEND_VAR", Text(obj));
            Assert.True(obj.RemoveDeclaration("c"));
            Assert.True(obj.ReplaceDeclaration("d", new Declaration { Name = "e", Type = "WORD", Scope = VarDeclarationScope.Local }));
            // Removing c leaves a bare tab on its line. Replacing d writes e: WORD on d's line and
            // drops the address.
            Assert.Equal("VAR\n\t\n\t b : INT; // ab\n\te: WORD;\nEND_VAR", Text(obj));
        }

        [Fact]
        public void ARenamedOwnerGetsItsNameWrittenIntoTheHeaderOnly()
        {
            VarDeclObject obj = Create("(* c *) FUNCTION_BLOCK PUBLIC OldName EXTENDS Base\nVAR\nEND_VAR");
            obj.HandleRenamed();
            // The leading comment, PUBLIC and EXTENDS Base stay as they are; only the header name
            // changes, to the meta object's name.
            Assert.Equal("(* c *) FUNCTION_BLOCK PUBLIC Renamed EXTENDS Base\nVAR\nEND_VAR", Text(obj));

            obj = Create("VAR_GLOBAL\n\tOldName : INT;\nEND_VAR");
            obj.HandleRenamed();
            // Text without a POU header is left alone, even when a variable carries the old name.
            Assert.Equal("VAR_GLOBAL\n\tOldName : INT;\nEND_VAR", Text(obj));
        }

        [Fact]
        public void FindAndReplaceWorkByLineIdAndOffset()
        {
            VarDeclObject obj = Create("VAR\n\tcount : INT;\nEND_VAR");
            long nLine = obj.TextDocument.GetLineId(1);
            // A single block covers the whole text. PositionOffsets are where each line begins:
            // VAR plus newline is 4 characters, and the tab, count : INT; and newline are 14 more,
            // giving 0, 4 and 18. PositionIds holds the line ids.
            SearchableTextBlock block = obj.GetSearchableTextBlocks()[0];
            Assert.Equal(Text(obj), block.Text);
            Assert.Equal(new[] { 0, 4, 18 }, block.PositionOffsets);
            Assert.Equal(nLine, block.PositionIds[1]);

            long nPosition = PositionHelper.CombinePosition(nLine, 1);
            obj.Replace(nPosition, 5, "total");
            // A line id that matches no line leaves the text unchanged.
            obj.Replace(PositionHelper.CombinePosition(nLine + 100, 1), 5, "lost");
            Assert.Equal("VAR\n\ttotal : INT;\nEND_VAR", Text(obj));

            // A search for a range keeps the text's full length of 25 but masks everything else
            // with NUL: the 5 characters before total, the 5 of total, and the remaining 15.
            string stMasked = new string('\0', 5) + "total" + new string('\0', 15);
            Assert.Equal(stMasked, obj.GetSearchableTextBlocks(nPosition, 5)[0].Text);
            // A negative length counts back from the position, so column 6 minus 5 selects the
            // same five characters.
            Assert.Equal(stMasked, obj.GetSearchableTextBlocks(PositionHelper.CombinePosition(nLine, 6), -5)[0].Text);
            // A position that matches no line gives no blocks.
            Assert.Empty(obj.GetSearchableTextBlocks(nLine + 100, 5));

            var input = new XmlDocument();
            // The same search is reachable through CallFunction with an XML Input holding
            // nPosition and nLength. The Output repeats the masked text and the offsets, and an
            // unknown function name gives an empty output element.
            input.LoadXml("<Input><nPosition>" + nPosition + "</nPosition><nLength>5</nLength></Input>");
            Assert.True(obj.IsFunctionAvailable("GetSearchableTextBlocks"));
            XmlDocument output = obj.CallFunction("GetSearchableTextBlocks", input);
            Assert.Equal(stMasked, output.SelectSingleNode("/Output/SearchableTextBlock/Text").InnerText);
            Assert.Equal("4", output.SelectNodes("/Output/SearchableTextBlock/PositionOffsets/PositionOffset")[1].InnerText);
            Assert.Empty(obj.CallFunction("Other", input).DocumentElement.ChildNodes);

            long nWord = PositionHelper.CombinePosition(nLine, 3);
            int nLength = 0;
            // With true, the word around column 3 is returned, and the position and length are
            // moved to its start at column 1 and its 5 characters.
            Assert.Equal("total", obj.GetContentString(ref nWord, ref nLength, true));
            Assert.Equal(nPosition, nWord);
            Assert.Equal(5, nLength);
            nLength = 0;
            // With false and length 0, the whole line is returned and the position becomes the
            // bare line id.
            Assert.Equal("\ttotal : INT;", obj.GetContentString(ref nWord, ref nLength, false));
            Assert.Equal(nLine, nWord);
            nLength = -3;
            nWord = PositionHelper.CombinePosition(nLine, 6);
            // With a negative length of 3 from column 6, the three characters before that column
            // give tal.
            Assert.Equal("tal", obj.GetContentString(ref nWord, ref nLength, false));
        }

        [Fact]
        public void TheSnippetTagsTheLinesAndADuplicateEditsItsOwnText()
        {
            VarDeclObject obj = Create("VAR\n\tx : INT; (* a\n b *)\nEND_VAR");
            string nl = Environment.NewLine;
            Func<int, string> tag = n => "{p " + obj.TextDocument.GetLineId(n) + "}";
            Assert.Equal(tag(0) + "VAR" + nl + tag(1) + "\tx : INT; (* a" + nl + " b *)" + nl + tag(3) + "END_VAR" + nl, obj.GetDeclarationSnippet());

            var copy = (VarDeclObject)obj.Clone();
            Assert.Equal(Text(obj), Text(copy));
            // The clone has its own text document: removing the first four characters from the
            // copy must leave the original unchanged.
            copy.TextDocument.Remove(0, 4);
            Assert.Equal("VAR\n\tx : INT; (* a\n b *)\nEND_VAR", Text(obj));
        }

        [Fact]
        public void ChecksNameWhatFailsAndAFailedDeclarationLeavesTheTextAlone()
        {
            VarDeclObject obj = Create("VAR\nEND_VAR");
            Func<string, Declaration> named = name => new Declaration { Name = name, Type = "INT", Scope = VarDeclarationScope.Local };
            Assert.Null(obj.CheckVarDeclaration(named("x_1"), "Name"));
            // Names must be identifiers, so a leading digit or a double underscore is refused with
            // Identifier expected.
            Assert.Equal("Identifier expected", obj.CheckVarDeclaration(named("1x"), "Name"));
            Assert.Equal("Identifier expected", obj.CheckVarDeclaration(named("a__b"), "Name"));
            Declaration implicitName = named("a__b");
            // An implicit declaration may use a double underscore.
            implicitName.Implicit = true;
            Assert.Null(obj.CheckVarDeclaration(implicitName, "Name"));
            Declaration path = named("a.b[1].c");
            // With InstancePath set, dots and index brackets are allowed in the name, but a space
            // still is not.
            path.InstancePath = true;
            Assert.Null(obj.CheckVarDeclaration(path, "Name"));
            path.Name = "a.b[1] c";
            Assert.Equal("Identifier expected", obj.CheckVarDeclaration(path, "Name"));

            Declaration decl = named("x");
            decl.Address = "%IX0.1";
            // An address must be a direct variable such as %IX0.1.
            Assert.Null(obj.CheckVarDeclaration(decl, "Address"));
            decl.Address = "x";
            Assert.Equal("Direct variable expected", obj.CheckVarDeclaration(decl, "Address"));
            decl.Flags = VarDeclarationFlags.Persistent;
            // Persistent without Retain is refused.
            Assert.Equal("Persistent variables must also be retain", obj.CheckVarDeclaration(decl, "Flags"));
            decl.Scope = VarDeclarationScope.None;
            // None is not a valid scope. An unknown field name such as Size throws
            // ArgumentException instead of returning a message.
            Assert.Equal("Invalid scope", obj.CheckVarDeclaration(decl, "Scope"));
            Assert.Throws<ArgumentException>(() => obj.CheckVarDeclaration(decl, "Size"));

            decl.Scope = VarDeclarationScope.Local;
            // Declare runs the same checks as CheckVarDeclaration. The invalid address makes it
            // throw AutoDeclareException carrying the check's message, and the text stays as it
            // was.
            Assert.Equal("Direct variable expected", Assert.Throws<AutoDeclareException>(() => obj.Declare(decl)).Message);
            Assert.Equal("VAR\nEND_VAR", Text(obj));
            Assert.Equal("Position 2", obj.GetPositionText(obj.TextDocument.GetLineId(1)));
            Assert.Null(obj.GetPositionText(12345));
        }
    }
}

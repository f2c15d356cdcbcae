/*
 * Checks the snippet that the ST snippet provider builds from a text document, using a scanner
 * made by the language model manager. Each line gets a {p id} tag with its line id, except a line
 * that starts inside a block comment opened on an earlier line. A comment opener inside a string,
 * or after a line comment, does not count.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.STSnippetProvider;
using PELTELOR.ElreVia.TextDocument;
using Xunit;

namespace Tests.P036
{
    public class STSnippetProviderTests
    {
        static string Snippet(ITextDocument document)
        {
            var provider = (ISTSnippetProvider)ComponentManager.Singleton.CreateInstance(new Guid("{A74FEBE2-C68C-48be-868E-A2DBD099AD27}"));
            IScanner scanner = ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>().CreateScanner(string.Empty, true, true, true, true);
            return provider.GetLanguageModelSnippet(document, scanner);
        }

        [Fact]
        public void EachLineIsTaggedWithItsIdUnlessACommentIsStillOpen()
        {
            ITextDocument document = Tests.P051.TextDocumentTests.Create("a : INT; (* open\nstill *) b : INT;\n(* one line *)\n\"x(*\" // y (*\nc : BOOL;");
            string nl = Environment.NewLine;
            Func<int, string> tag = n => "{p " + document.GetLineId(n) + "}";
            // The document uses \n, but the snippet joins lines with Environment.NewLine and also
            // ends with one.
            Assert.Equal(
                tag(0) + "a : INT; (* open" + nl + "still *) b : INT;" + nl + tag(2) + "(* one line *)" + nl +
                tag(3) + "\"x(*\" // y (*" + nl + tag(4) + "c : BOOL;" + nl,
                Snippet(document));
        }

    }
}

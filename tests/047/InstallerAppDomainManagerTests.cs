/*
 * Runs the plug-in info dump once on a real assembly and once on a missing path. It checks the XML
 * report written to the output file, and the text written to the error file on failure.
 */
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Utilities;
using Xunit;

namespace Tests.P047
{
    public class InstallerAppDomainManagerTests
    {
        [Fact]
        public void DumpPlugInInfoWritesTheReportOfAPlugIn()
        {
            // The assembly that holds LList<> is a plug-in that surely exists, and its own folder
            // serves as the directory passed alongside it.
            string plugIn = typeof(LList<>).Assembly.Location;
            string output = Path.GetTempFileName();
            string error = Path.GetTempFileName();

            bool ok = new InstallerAppDomainManager().DumpPlugInInfo(plugIn, Path.GetDirectoryName(plugIn), output, error, new string[0]);

            // If the dump fails, the error file's text becomes the assertion message.
            Assert.True(ok, File.ReadAllText(error));
            var doc = new XmlDocument();
            doc.Load(output);
            Assert.Equal("PlugInInformation", doc.DocumentElement.Name);
            // The report's AssemblyName element holds the assembly's full name.
            Assert.Equal(typeof(LList<>).Assembly.FullName, doc.DocumentElement["AssemblyName"].InnerText);
            Assert.NotNull(doc.DocumentElement["LogEntries"]);
        }

        [Fact]
        public void DumpPlugInInfoOfAMissingFileWritesTheExceptionAndFails()
        {
            string output = Path.GetTempFileName();
            string error = Path.GetTempFileName();

            // A path that does not exist must give false and a non-empty error file.
            bool ok = new InstallerAppDomainManager().DumpPlugInInfo("/nonexistent/plugin.dll", "/nonexistent", output, error, new string[0]);

            Assert.False(ok);
            Assert.NotEqual("", File.ReadAllText(error));
        }
    }
}

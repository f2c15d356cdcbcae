/*
 * Runs the installer support program on a plug-in and checks its exit code, the XML report it
 * writes, its error file and its console output. Each test gets a ProgramRun built from the
 * program name and the plug-in files it needs. The test passes the arguments positionally: the
 * plug-in, the folder to resolve against, the report path, the error path, and then any flags.
 */
using System.IO;
using System.Linq;
using System.Xml;
using Tests.Programs;
using Xunit;

namespace Tests.P015
{
    public class CoreInstallerSupportTests
    {
        /// <summary>
        /// Every ProgramRun in this class starts this program; the test adds the plug-ins each case
        /// needs.
        /// </summary>
        const string EXE = "015_PELTELORElreViaCoreInstallerSupp.exe";

        [Fact]
        public void WritesTheReportOfAPlugInToTheThirdArgument()
        {
            using (var run = new ProgramRun(EXE, "047_PELTELORElreViaUtilities.dll"))
            {
                string plugIn = Path.Combine(run.Root, "047_PELTELORElreViaUtilities.dll");
                // The report and the error file are kept apart so the test can show that a
                // successful run writes only the report.
                string report = Path.Combine(run.Folder, "report.xml"), errors = Path.Combine(run.Folder, "errors.txt");

                // Exit code 0 means success. The trailing flag turns off reference checks, so this
                // run only needs the one plug-in it was given.
                Assert.Equal(0, run.Run(plugIn, run.Root, report, errors, "--disableReferenceChecks"));

                var doc = new XmlDocument();
                doc.Load(report);
                // The report's root element has an AssemblyName child that starts with the simple
                // name followed by a comma, as a full assembly name does.
                Assert.StartsWith("047_PELTELORElreViaUtilities,", doc.DocumentElement["AssemblyName"].InnerText);
                // On success the error file is never created, so it is checked by existence rather
                // than by content.
                Assert.False(File.Exists(errors));
            }
        }

        [Fact]
        public void TheReportListsTheInterfacesOfTheReferencedPlatformOnceEach()
        {
            // The platform's interfaces inherit long chains (ILanguageModelManager26 ...): each is visited once.
            using (var run = new ProgramRun(EXE, "047_PELTELORElreViaUtilities.dll", "032_PELTELORElreViaTextList.dll"))
            {
                string report = Path.Combine(run.Folder, "report.xml"), errors = Path.Combine(run.Folder, "errors.txt");

                // No flag is passed this time, so reference checks stay on and the second plug-in
                // is present for them.
                Assert.Equal(0, run.Run(Path.Combine(run.Root, "032_PELTELORElreViaTextList.dll"), run.Root, report, errors));

                var doc = new XmlDocument();
                doc.Load(report);
                // The node holds the interfaces recorded for one interface type in the referenced
                // platform; each child's text is one interface name.
                XmlNode manager = doc.SelectSingleNode("//TypeInformation[TypeName='PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager26']/ItfTypes");
                // If the inheritance chain were walked more than once, a name would repeat and the
                // distinct count would fall below the child count.
                Assert.Equal(manager.ChildNodes.Count, manager.ChildNodes.Cast<XmlNode>().Select(n => n.InnerText).Distinct().Count());
                // The base interface at the end of the chain must still be listed, so
                // deduplication must not drop anything.
                Assert.Contains(manager.ChildNodes.Cast<XmlNode>(), n => n.InnerText == "PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager");
            }
        }

        [Fact]
        public void APlugInThatCannotBeLoadedFailsWithTheErrorInTheFourthArgument()
        {
            using (var run = new ProgramRun(EXE, "047_PELTELORElreViaUtilities.dll"))
            {
                string report = Path.Combine(run.Folder, "report.xml"), errors = Path.Combine(run.Folder, "errors.txt");

                // The plug-in path points at a file that does not exist in the run folder, so
                // loading fails and the exit code is 1.
                Assert.Equal(1, run.Run(Path.Combine(run.Folder, "missing.dll"), run.Root, report, errors));

                // The failure text goes to the fourth argument's file, and that file must have
                // content.
                Assert.NotEqual("", File.ReadAllText(errors));
            }
        }

        [Fact]
        public void WrongArgumentsAreRefusedAndTheDomainManagerIsNamed()
        {
            using (var run = new ProgramRun(EXE, "047_PELTELORElreViaUtilities.dll"))
            {
                // Three arguments are too few for a report run, so it returns 1 and prints its
                // usage complaint.
                Assert.Equal(1, run.Run("a", "b", "c"));
                Assert.Contains("Wrong number of arguments", run.Output);

                // This single flag is the one accepted short form: it exits 0 and prints only the
                // domain manager's full type name, with no report or error files.
                Assert.Equal(0, run.Run("-getAppDomainManagerType"));
                Assert.Equal("PELTELOR.ElreVia.Utilities.InstallerAppDomainManager", run.Output);
            }
        }
    }
}

/*
 * Drives the editor's wizard views the way a user would, by checking rows, editing cells and
 * picking combo entries, then runs their OK handler and inspects what they hand back. Rows and OK
 * state are reached through the view's single TreeTableView and its OK button. The trend and
 * alarm-table cases run inside WithProfileElement, which builds a temporary repository source,
 * project and active profile, and removes them afterwards. The last tests check how an interface
 * gains a variable, how a wizard command reads and writes element members, and how a rectangle's
 * place beside a trend is classified.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualEditor.Wizards.AlarmTable;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
using PELTELOR.ElreVia.VisualEditor.Wizards.Trace;
using PELTELOR.ElreVia.VisualEditor.Wizards.Trend;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using Tests.P115;
using Xunit;
using Strings = PELTELOR.ElreVia.VisualEditor.Strings;

namespace Tests.P113
{
    /// <summary>The editor's wizards: each view made as its command makes it, driven as a user does, and what OK hands back.</summary>
    [Collection("Projects of the engine")]
    public class WizardTests
    {
        /// <summary>
        /// Invokes the view's private OK handler through reflection with a null sender, so the view
        /// computes its results without being shown; renaming that handler breaks every test that
        /// uses this method.
        /// </summary>
        static void ClickOk(Form view)
        {
            // The button only clicks on a shown form; the command shows it modally.
            view.GetType().GetMethod("_btnOk_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { null, EventArgs.Empty });
        }

        /// <summary>
        /// The top-level rows are the children of the model's sentinel node, taken in order from
        /// index 0 to ChildCount - 1.
        /// </summary>
        static ITreeTableNode[] Rows(Form view) => Enumerable.Range(0, Table(view).Sentinel.ChildCount).Select(Table(view).Sentinel.GetChild).ToArray();
        /// <summary>
        /// Single throws unless the view holds exactly one TreeTableView, so a layout change fails
        /// loudly here.
        /// </summary>
        static ITreeTableModel Table(Form view) => view.Controls.OfType<TreeTableView>().Single().Model;
        /// <summary>
        /// The OK button is the one whose DialogResult is OK, which does not depend on its name or
        /// text.
        /// </summary>
        static bool OkEnabled(Form view) => view.Controls.OfType<Button>().Single(b => b.DialogResult == DialogResult.OK).Enabled;

        [Fact]
        public void TheAlarmTableWizardOffersTheTableVariablesAndHandsBackTheCheckedOnes()
        {
            SystemInstances.Engine.Initialize();
            // Only the acknowledge-selected variable is preset, as bAckOld; the other three
            // arguments are null, and their rows still show the default names asserted below.
            using (var view = new AlarmTableWizardView("bAckOld", null, null, null))
            {
                ITreeTableNode[] rows = Rows(view);
                // Column 2 holds the variable name; the rows are ordered acknowledge selected,
                // acknowledge all visible, history and freeze scroll position.
                Assert.Equal(new[] { "bAckOld", "bAckVisible", "bHistory", "bFreezeScrlPos" }, rows.Select(r => r.GetValue(2)));
                rows[0].SetValue(2, "bAckNew");
                // Column 0 is the check box; unchecking the history row makes its name read-only
                // and makes HistoryVariable null after OK.
                rows[2].SetValue(0, false);
                Assert.False(rows[2].IsEditable(2));
                // Picking the second icon entry chooses the element type, which becomes
                // VisuFbElemSimple.
                view.Controls.OfType<IconComboBox>().Single().SelectedIndex = 1;
                ClickOk(view);
                Assert.Equal("VisuFbElemSimple", view.VisuElementTypeName);
                Assert.Equal("bAckNew", view.AcknowledgeSelectedVariable);
                Assert.Equal("bAckVisible", view.AcknowledgeAllVisibleVariable);
                Assert.Null(view.HistoryVariable);
                Assert.Equal("bFreezeScrlPos", view.FreezeScrolingPosVariable);
            }
        }

        [Fact]
        public void TheAlarmTableWizardAllowsOkOnlyWhileARowIsChecked()
        {
            SystemInstances.Engine.Initialize();
            using (var view = new AlarmTableWizardView(null, null, null, null))
            {
                ITreeTableNode[] rows = Rows(view);
                // With every row unchecked, the OK button is disabled.
                foreach (ITreeTableNode row in rows)
                    row.SetValue(0, false);
                Assert.False(OkEnabled(view));
                // Checking any single row, here the last one, is enough to enable OK again.
                rows[3].SetValue(0, true);
                Assert.True(OkEnabled(view));
            }
        }

        [Fact]
        public void TheTraceWizardHandsBackOneVariableForEachCheckedControlWithItsTypeElementAndText()
        {
            SystemInstances.Engine.Initialize();
            // Only the start variable is preset, as bGo; every other control gets its default
            // name.
            using (var view = new TraceWizardView(new TraceControlVariables { m_stStart = "bGo" }))
            {
                ITreeTableNode[] rows = Rows(view);
                rows[2].SetValue(0, false); // stop
                // The rows are reset, start, stop, store and restore. The restore row keeps its
                // variables in child rows: child 1 holds the file name, changed here to sFile, and
                // the row itself has no editable name.
                ITreeTableNode restore = rows[4];
                restore.GetChild(1).SetValue(2, "sFile");
                Assert.False(restore.IsEditable(2));
                ClickOk(view);
                var info = view.GenerationInfo.ToArray();
                // Four rows stay checked but six entries come back, because store and restore each
                // add a STRING file-name variable with a VisuFbElemSimple element and empty text.
                Assert.Equal(new[] { "bResetTrigger", "bGo", "bStore", "sStoreFilename", "bRestore", "sFile" }, info.Select(i => i.m_stVariable));
                Assert.Equal(new[] { "BOOL", "BOOL", "BOOL", "STRING", "BOOL", "STRING" }, info.Select(i => i.m_stType));
                Assert.Equal(new[] { "VisuFbElemButton", "VisuFbElemButton", "VisuFbElemButton", "VisuFbElemSimple", "VisuFbElemButton", "VisuFbElemSimple" },
                    info.Select(i => i.m_visuElement.IECTypeName));
                Assert.Equal(new[] { "Reset trigger", "Start trace", "Store trace", "", "Restore trace", "" }, info.Select(i => i.m_stElementText));
            }
        }

        /// <summary>Runs the action in a project whose active profile holds one element implementing the interface.</summary>
        static void WithProfileElement(string stType, string stInterface, Action action)
        {
            SystemInstances.Engine.Initialize();
            // A unique folder under the temp path keeps runs apart, so leftovers from one run
            // cannot clash with the next.
            string folder = Path.Combine(Path.GetTempPath(), "113-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var repository = (IVisualElementRepository4)ComponentManager.Singleton.GetSystemInstance<IVisualElementRepository>();
            repository.Sources.AddRepositorySource("Tests113", folder, false);
            // The source just added is looked up by its name, and Single requires exactly one
            // source with that name.
            var source = (RepositorySource)repository.Sources.Single(s => s.Name == "Tests113");
            IProject project = SystemInstances.Engine.Projects.CreateProject(folder, "Tests113.project", new[] { ProjectAttributes.Primary });
            try
            {
                VisualElementRepositoryTests.WriteProfile(source, "Tests", stType, stInterface);
                // Single requires the source to expose exactly one profile after the write; that
                // profile becomes the active profile used by the wizards.
                VisualProfileManager.Singleton.ActiveProfile = source.AvailableProfiles.Single().Profile;
                action();
            }
            finally
            {
                // The finally block also runs when an assertion inside the action throws. The
                // project is closed and the source removed before the folder is deleted, so
                // nothing refers to the folder when it goes.
                project.Close();
                repository.Sources.RemoveRepositorySource(source, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheTrendWizardOffersTheProfilesSelectorsAndHandsBackTheElementsToInsert()
        {
            WithProfileElement("VisuFbElemDateRangeSelector", "IDateRangeSelector", () =>
            {
                // The number 2 shows up in the generated instance names such as Trend2Legend, and
                // the rectangle is the trend's own bounds.
                using (var view = new TrendWizardView(new TrendControlElements(), 2, null, null, new Rectangle(100, 100, 300, 200)))
                {
                    Assert.True(OkEnabled(view));
                    ClickOk(view);
                    var info = view.GenerationInfo.ToArray();
                    // With defaults untouched, three elements come back in this order, placed
                    // Below, AboveLeftAligned and AboveRightAligned.
                    Assert.Equal(new[] { "Trend2DateRangeSelector", "Trend2TimeSelector", "Trend2Legend" }, info.Select(i => i.m_stInstanceName));
                    Assert.Equal("Below AboveLeftAligned AboveRightAligned", string.Join(" ", info.Select(i => i.m_location)));
                    Assert.Equal("VisuFbElemDateRangeSelector", info[0].m_visuElement.IECTypeName);
                    // Only the date range selector is resolved to an element from the profile; the
                    // time selector entry has none.
                    Assert.Null(info[1].m_visuElement);
                    Assert.All(info, i => Assert.True(i.m_bInsert));
                }
            });
        }

        [Fact]
        public void TheTrendWizardRefusesOverlappingUndefinedEmptyOrRepeatedPlacesAndWarnsWithoutADateRangeSelector()
        {
            WithProfileElement("VisuFbElemLamp", "ILamp", () =>
            {
                // Here the profile's only element is a lamp implementing ILamp, not a date range
                // selector.
                using (var view = new TrendWizardView(new TrendControlElements(), 1, null, null, Rectangle.Empty))
                {
                    ITreeTableNode[] rows = Rows(view);
                    Label message = view.Controls.OfType<Label>().Single();
                    // Rows are date range selector, time selector and legend; column 2 is the
                    // place and column 4 the instance name. The time selector's place is saved so
                    // it can be restored after the error cases.
                    object timeSelectorPlace = rows[1].GetValue(2);
                    // Giving the time selector the legend's place makes the two overlap.
                    rows[1].SetValue(2, rows[2].GetValue(2));
                    Assert.Equal(Strings.OverlappingLocations_Error, message.Text);
                    Assert.False(OkEnabled(view));
                    rows[1].SetValue(2, AttachedElementLocationDescription.CreateInstance(AttachedElementLocation.Undefined));
                    Assert.Equal(Strings.UndefinedLocation_Error, message.Text);
                    rows[1].SetValue(2, timeSelectorPlace);
                    // With the place restored, an empty instance name is the next error.
                    rows[1].SetValue(4, "");
                    Assert.Equal(Strings.EmptyInstanceNameFound_Error, message.Text);
                    // Trend1Legend is already the legend's default name, so using it again is a
                    // duplicate.
                    rows[1].SetValue(4, "Trend1Legend");
                    Assert.Equal(Strings.DuplicateInstanceNameFound_Error, message.Text);
                    Assert.False(OkEnabled(view));
                    rows[1].SetValue(4, "Zoom");
                    // Unchecking the date range selector row gives only a warning, and unlike the
                    // errors above it leaves OK enabled.
                    rows[0].SetValue(0, false);
                    Assert.Equal(Strings.NoDateRangeSelector_Warning, message.Text);
                    Assert.True(OkEnabled(view));
                }
            });
        }

        [Fact]
        public void AWizardDeclaresAMissingVariableOnceInAnInterfaceWithTwoVarSections()
        {
            SystemInstances.Engine.Initialize();
            var visu = (PELTELOR.ElreVia.VisualObject.IVisualObject)new PELTELOR.ElreVia.VisualObject.VisualObjectFactory().Create();
            // The interface has two VAR sections, each declaring one INT variable.
            visu.Interface.Text = "VAR\n\tnA : INT;\nEND_VAR\nVAR\n\tnB : INT;\nEND_VAR\n";
            // Only the acknowledge-selected variable, bAck, is given; it is not declared in the
            // interface yet.
            var modifier = new PELTELOR.ElreVia.VisualEditor.Wizards.AlarmTable.VisualInterfaceModifier(visu, "bAck", null, null, null);
            // bAck : BOOL is appended once, at the end of the first VAR section, and the second
            // section is left unchanged. Carriage returns are stripped so the comparison ignores
            // line-ending style.
            Assert.Equal("VAR\n\tnA : INT;\n\tbAck : BOOL;\nEND_VAR\nVAR\n\tnB : INT;\nEND_VAR\n", modifier.Interface.Replace("\r", ""));
        }

        /// <summary>The wizard commands' reading and writing of the selected element's members.</summary>
        class AlarmTableWizard : AlarmTableWizardCommand
        {
            /// <summary>
            /// The subclass only makes the command's protected member read and write helpers
            /// callable from the test.
            /// </summary>
            internal string Read(IVisualElem8 elem, string stPath) => GetVisualElemMemberStringValue(elem, stPath);
            internal void Write(IVisualElem8 elem, string stPath, string stValue) => SetVisualElemMemberValue(elem, stPath, stValue);
        }

        [Fact]
        public void AWizardCommandPresetsItsViewFromTheSelectedElementAndWritesTheChosenVariablesBack()
        {
            WithProfileElement("VisuFbElemAlarmTable", null, () =>
            {
                var table = (GenericVisualElem)ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(typeof(GenericVisualElem)).Guid);
                table.Init(new PELTELOR.ElreVia.VisualElem.VisualElemInitDataWithRepository("VisuFbElemAlarmTable", "Table1", Guid.Empty, true, null));
                var command = new AlarmTableWizard();
                const string SELECTED = "m_AcknowledgementConfiguration.pAcknowledgeSelectedVariable", HISTORY = "m_AcknowledgementConfiguration.pHistoryVariable";
                // The history member gets a value before the view is built, so the view starts
                // from what the element already holds.
                command.Write(table, HISTORY, "bHistoryOld");
                using (var view = new AlarmTableWizardView(command.Read(table, SELECTED), null, command.Read(table, HISTORY), null))
                {
                    // Unchecking the history row makes HistoryVariable null after OK.
                    Rows(view)[2].SetValue(0, false);
                    ClickOk(view);
                    command.Write(table, SELECTED, view.AcknowledgeSelectedVariable);
                    // Writing the null history leaves the member unchanged, so bHistoryOld
                    // survives; the selected-variable row, left checked, writes bAckSel.
                    command.Write(table, HISTORY, view.HistoryVariable);
                }
                Assert.Equal("bAckSel", command.Read(table, SELECTED));
                Assert.Equal("bHistoryOld", command.Read(table, HISTORY));
            });
        }

        [Theory]
        [InlineData(0, 55, 300, 45, AttachedElementLocation.Above)]
        [InlineData(0, 301, 300, 45, AttachedElementLocation.Below)]
        [InlineData(300, 100, 40, 200, AttachedElementLocation.Right)]
        [InlineData(0, 300, 150, 30, AttachedElementLocation.BelowLeftAligned)]
        [InlineData(150, 70, 150, 30, AttachedElementLocation.AboveRightAligned)]
        [InlineData(50, 50, 10, 10, AttachedElementLocation.Undefined)]
        public void AnElementsPlaceBesideTheTrendIsTold(int x, int y, int width, int height, object expected)
        {
            // The trend spans x 0 to 300 and y 100 to 300. A full-width strip ending at y 100 is
            // Above, and one starting at y 301 is Below. A full-height strip at x 300 is Right.
            // The left half below is BelowLeftAligned and the right half above is
            // AboveRightAligned. A 10 by 10 box at (50, 50) touches no side and is Undefined.
            // expected is typed object because attribute arguments arrive boxed, so the result is
            // boxed too before the enum values are compared.
            Assert.Equal(expected, (object)AttachedElementLocationHelper.DetermineLocation(new Rectangle(0, 100, 300, 200), new Rectangle(x, y, width, height)));
        }
    }
}

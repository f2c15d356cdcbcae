/*
 * Tests the trace editor offline, on a trace object built in the constructor with two variables, a
 * diagram configuration and the time axis mode set to All. Open shows the trace through the frame.
 * Run executes a standard command with batch arguments and pumps messages afterwards. Record
 * pushes the same values into every signal's buffer at timestamps 0, 10, 20 and so on. The tests
 * check the opened editor, saving and loading a trace file, stretching and compressing the time
 * range, converting between one and many diagrams, and symbolic export.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Trace;
using PELTELOR.ElreVia.TraceObject;
using Tests.P104;
using Xunit;

namespace Tests.P107
{
    /// <summary>A trace with two variables below an application of a project, opened in the trace editor of the frame.</summary>
    [Collection("Projects of the engine")]
    public class TraceEditorTests : TaskProject
    {
        const string NEW_TRACE_FACTORY = "{91215326-F394-4a3a-86FA-9F56013E45B8}";
        const string TRACE_EDITOR_FACTORY = "{591287C5-97F7-4387-8FB8-40F36EFD07CC}";
        readonly Frame _frame = new Frame();
        readonly Guid _trace;
        /// <summary>
        /// Only a path: no file exists until a test saves to it. File.Delete in Dispose does
        /// nothing if the file is missing.
        /// </summary>
        readonly string _file = Path.Combine(Path.GetTempPath(), "107-" + Guid.NewGuid().ToString("N") + ".trace");

        public TraceEditorTests()
        {
            // The frame is attached before the trace is added and shown only after the trace is
            // configured.
            SystemInstances.Engine.Frame = _frame;
            _trace = Add(_app, "Trace", NEW_TRACE_FACTORY);
            Modify<ITraceObject6>(_trace, to =>
            {
                foreach (string name in new[] { "PLC_PRG.nCount", "PLC_PRG.rValue" })
                {
                    ITraceVariable tv = to.CreateTraceVariable();
                    tv.stVariableName = name;
                    to.Record.VariableList.Add(tv);
                }
                ((ITraceRecord6)to.Record).AssureDiagramConfiguration();
                ((ITraceRecord6)to.Record).TimeAxis.Mode = EAxisScaleMode.All;
            });
            _frame.Show();
        }

        public override void Dispose()
        {
            SystemInstances.Engine.Frame = null;
            _frame.Dispose();
            File.Delete(_file);
            base.Dispose();
        }

        TraceEditor Open()
        {
            IEditorView view = _frame.OpenEditorView(_om.GetMetaObjectStub(_project.Handle, _trace), new Guid(TRACE_EDITOR_FACTORY), null);
            Application.DoEvents();
            return Assert.IsType<TraceEditor>(view);
        }

        static void Run<T>(params string[] arguments)
        {
            var command = (IStandardCommand)ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(typeof(T)).Guid);
            Assert.True(command.Enabled);
            command.ExecuteBatch(arguments);
            // DoEvents lets the editor process what the command started before the test reads the
            // editor's state.
            Application.DoEvents();
        }

        /// <summary>
        /// For the values 1.5, 2.5 and -3, each signal gets the samples (0, 1.5), (10, 2.5) and
        /// (20, -3), appended after whatever the buffer already holds.
        /// </summary>
        static void Record(TraceEditor editor, params double[] values)
        {
            foreach (TraceSignal signal in editor.Record.Signals)
                for (int i = 0; i < values.Length; i++)
                    signal.Buffer.AddSample(new TraceSample((ulong)(i * 10), values[i]));
        }

        [Fact]
        public void TheTraceFactoryOpensTheTraceEditorOnTheTraceWithItsVariables()
        {
            TraceEditor editor = Open();
            // The opened view must be the frame's front editor, and the coordinate status field
            // created afterwards reports Visible.
            Assert.Same(editor, _frame.EditorViewInFront);
            var statusField = (ITextStatusField)ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(typeof(CoordinateStatusBar)).Guid);
            Assert.True(statusField.Visible);
            Assert.Equal(new[] { "PLC_PRG.nCount", "PLC_PRG.rValue" }, editor.Record.Signals.Select(s => s.VariableName));
        }

        [Fact]
        public void ATraceSavedToAFileIsLoadedBackWithItsSamples()
        {
            TraceEditor editor = Open();
            Record(editor, 1.5, 2.5, -3);
            Run<SaveTrace>(_file);
            Assert.True(File.Exists(_file));

            // All buffers are cleared after saving, so only the load can bring the samples back.
            foreach (TraceSignal signal in editor.Record.Signals)
                signal.Buffer.Clear();
            Run<LoadTrace>(_file);
            TraceBuffer buffer = editor.Record.Signals[1].Buffer;
            Assert.Equal(new[] { 1.5, 2.5, -3 }, Enumerable.Range(0, buffer.SampleCount).Select(i => buffer.GetSample(i).Value));
        }

        [Fact]
        public void StretchAndCompressNarrowAndWidenTheShownTime()
        {
            TraceEditor editor = Open();
            Record(editor, 1, 2, 3, 4);
            // dRange is read after the samples are recorded. Stretch must lower it, and compress
            // must restore it to six decimal places, so the two commands undo each other.
            double dRange = editor.Record.ViewSettingsTime.dTRange;
            Run<StretchTrace>();
            Assert.True(editor.Record.ViewSettingsTime.dTRange < dRange);
            Run<CompressTrace>();
            Assert.Equal(dRange, editor.Record.ViewSettingsTime.dTRange, 6);
        }

        [Fact]
        public void ConvertingGivesEachVariableItsDiagramAndBack()
        {
            Open();
            Run<ConvertToMultiChannel>();
            // The conversion is read back from the stored object, so the command itself must save
            // the record.
            ITraceRecord6 record = (ITraceRecord6)Read<ITraceObject6>(_trace).Record;
            Assert.Equal(new[] { 1, 1 }, record.Diagrams.Select(d => d.Variables.Count));

            // The single-channel command runs without the Enabled check and the DoEvents that Run
            // adds.
            var single = (IStandardCommand)ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(typeof(ConvertToSingleChannel)).Guid);
            single.ExecuteBatch(new string[0]);
            record = (ITraceRecord6)Read<ITraceObject6>(_trace).Record;
            Assert.Equal(2, record.Diagrams.Single().Variables.Count);
        }

        [Fact]
        public void TheSymbolicExportByItsBatchWordsWritesNothingForVariablesTheCompilerDoesNotKnow()
        {
            Open();
            string[] args;
            // FindBatchCommand maps the words trace and ExportSymbolicConfig to the command and
            // returns the remaining words, here the file path, in args.
            ICommand command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(new[] { "trace", "ExportSymbolicConfig", _file }, out args);
            Assert.IsType<ExportSymbolicTraceCfg>(command);
            command.ExecuteBatch(args);
            // This project never gets a PLC_PRG and is not compiled, so neither variable is known
            // and no file is written.
            Assert.False(File.Exists(_file));
        }
    }
}

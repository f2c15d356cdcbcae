using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Trace;
using PELTELOR.ElreVia.TraceObject;
using Tests.P104;
using Xunit;

namespace Tests.P107
{
    /// <summary>A trace below an application of a project, opened in the trace editor of the frame.</summary>
    [Collection("Projects of the engine")]
    public class TraceEditorTests : TaskProject
    {
        const string TRACE_FACTORY_OBJECT = "{91215326-F394-4a3a-86FA-9F56013E45B8}";
        const string TRACE_FACTORY = "{591287C5-97F7-4387-8FB8-40F36EFD07CC}";
        readonly Frame _frame = new Frame();
        readonly Guid _trace;

        public TraceEditorTests()
        {
            SystemInstances.Engine.Frame = _frame;
            _trace = Add(_app, "Trace", TRACE_FACTORY_OBJECT);
        }

        public override void Dispose()
        {
            SystemInstances.Engine.Frame = null;
            _frame.Dispose();
            base.Dispose();
        }

        TraceEditor Open()
        {
            IEditorView view = _frame.OpenEditorView(_om.GetMetaObjectStub(_project.Handle, _trace), new Guid(TRACE_FACTORY), null);
            Application.DoEvents();
            return Assert.IsType<TraceEditor>(view);
        }

        [Fact]
        public void TheTraceFactoryOpensTheTraceEditorOnATrace()
        {
            _frame.Show();
            TraceEditor editor = Open();
            Assert.Same(editor, _frame.EditorViewInFront);
        }
    }
}

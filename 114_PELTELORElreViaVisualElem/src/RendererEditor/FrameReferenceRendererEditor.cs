/*
 * A property-view button editor labelled "Configure" whose click runs a standard command through
 * the engine's command manager. The base class is given the nested Executor, and Execute casts the
 * executer back to that type.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor
{
  internal class FrameReferenceRendererEditor : ButtonRendererEditorBase
  {
    internal FrameReferenceRendererEditor()
      : base("Configure", new Executor())
    {
    }

    protected override void Execute(IButtonActionExecuterBase executer)
    {
      Executor myExec = executer as Executor;
      // The check runs only in debug builds; in a release build a different executer type leaves
      // myExec null, and the next line throws.
      Debug.Assert(myExec != null, "myExec != null");
      myExec.Execute();
    }

    public override object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
    {
      // A fixed marker string is returned whatever the control holds.
      return "UGLYHACK_RaisePropertiesChanged_{6490893A-F058-4F9C-93A6-179A743A27E5}";
    }

    private class Executor : IButtonActionExecuterSimple
    {
      public void Execute()
      {
        try
        {
          // The wait cursor stays up while the command runs, and the finally block restores the
          // default cursor even if the command throws.
          APEnvironment.FrameForm.Cursor = Cursors.WaitCursor;
          ICommandManager2 comM = APEnvironment.Engine.CommandManager as ICommandManager2;
          // If the command manager is not an ICommandManager2, no command runs, but the cursor is
          // still switched and then restored.
          if(comM != null)
            comM.ExecuteStandardCommand(new Guid("{0042D1D1-EF6F-42F2-840D-BAF6BD55545F}"), false);
        }
        finally
        {
          APEnvironment.FrameForm.Cursor = Cursors.Default;
        }
      }
    }

  }
}

using PELTELOR.ElreVia.Core;
using System;
using Evsatro.Forms.Wizard;

namespace Evsatro.DiagramEditor.Plugin.Interface
{
  public interface IBehavioralHooks
  {
    /// <summary>
    /// Raised before the build command runs, paired with BuildCommandExecuted after it.
    /// </summary>
    event EventHandler BuildCommandExecuting;

    event EventHandler BuildCommandExecuted;

    /// <summary>
    /// Se lanza cuando en el wizard se finaliza la creación del proyecto
    /// </summary>
    event EventHandler WizardProjectCompleted;

    WizardOptions SavedOptionsInstance { get; set; }

    bool IsWizardPage { get; set; }

    NetChannelEnum SelectedNetToLoginCheck { get; set; }

    /// <summary>
    /// Red seleccionada para conectar con el DiagnosticsExplorer
    /// </summary>
    NetChannelEnum SelectedNetToDiagnosticsExplorer { get; set; }

    /// <summary>
    /// Nuevo parámetro de generación
    /// </summary>
    WizardOptions SavedOptions { get; set; }

    /// <summary>
    /// Given that there could be portions of code that could be used outside the wizard this method needs to be true only when used
    /// inside the wizard so it can prevent the second step of wizard to be referenced. 
    /// </summary>
    bool IsWizard { get; set; }

    /// <summary>
    /// Lets callers raise WizardProjectCompleted with their own sender.
    /// </summary>
    void SendWizardProjectCompleted(object sender);

    /// <summary>
    /// Pair with ResumeDiagramEditor so the editor is not left suspended.
    /// </summary>
    void SuspendDiagramEditor();

    void ResumeDiagramEditor();

  }

  /// <summary>
  /// NotSelected is -1 so that Net1 maps to zero and each later channel counts up by one.
  /// </summary>
  public enum NetChannelEnum
  {
    NotSelected = -1,
    Net1 = 0,
    Net2,
    Net3,
    Net4,
    Net5,
    Net6
  }
}

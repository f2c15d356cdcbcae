/*
 * Extends the project wizard contract with converter and cluster-redundancy flags and an Execute
 * overload that returns an IProject.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using Evsatro.Forms.Wizard;

namespace Evsatro.DiagramEditor.Plugin.Interface.Wizard
{
  public delegate WizardOptions WizardOptionsProvider();

  public interface IDiagramEditorProjectWizard : IProjectWizard
  {
    bool IsConverter { get; set; }

    bool IsClusterRedundant { get; set; }

    /// <summary>
    /// Takes the options through a provider delegate rather than as a WizardOptions value.
    /// </summary>
    IProject Execute(string stProjectName, string stProjectLocation, WizardOptionsProvider wizardOptionsProvider);
  }
}

/*
 * Provides the project wizard identifier both as text and as a Guid.
 */
using System;

namespace Evsatro.DiagramEditor.Plugin.Interface.Guids
{
  public static class ObjectGuids
  {
    public const string ProjectWizardGuidText = "{70bb23a0-617b-4171-aa27-89c164e59c2b}";
    /// <summary>
    /// Parsed from the constant above, so both forms name the same identifier.
    /// </summary>
    public static System.Guid ProjectWizardGuid = new Guid(ProjectWizardGuidText);
  }
}

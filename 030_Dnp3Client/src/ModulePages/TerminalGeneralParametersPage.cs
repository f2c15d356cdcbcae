namespace Dnp3.Client.ModulePages
{
 using System.Diagnostics.CodeAnalysis;

 using System;
 using System.Drawing;
 using System.Windows.Forms;

 using PELTELOR.ElreVia.Core.Components;
 using PELTELOR.ElreVia.DeviceEditor;

 using CodeBaseUI.DeviceEditor;

 using Dnp3.Client;

 /// <summary>
 /// TerminalGeneralParametersPage class.
 /// </summary>
 [TypeGuid("{30ca2af5-bc6a-4e47-84ca-50b9bf096134}")]
 public class TerminalGeneralParametersPage : ICodeBaseEditorPage
 {
  /// <summary>
  /// The control for Terminal Parameters page.
  /// </summary>
  private TerminalGeneralParametersControl _control;

  /// <summary>
  /// Initializes a new instance of the <see cref="TerminalGeneralParametersPage" /> class.
  /// </summary>
  /// <param name="deviceEditorFrame">The device editor frame.</param>
  public TerminalGeneralParametersPage(IDeviceEditorFrame deviceEditorFrame)
  {
   // The page creates its control once, and every page call uses this one instance until Dispose
   // sets it to null.
   this._control = new TerminalGeneralParametersControl(deviceEditorFrame);
  }

  /// <summary>
  /// Gets the control to be edited.
  /// </summary>
  public Control Control
  {
   // Returns null after Dispose.
   get { return this._control; }
  }

  /// <summary>
  /// Gets the icon of the page not required for this module.
  /// </summary>
  public Icon Icon
  {
   // No icon is shown for this page.
   get { return null; }
  }

  /// <summary>
  /// Gets the tool tip that is the name presented to the user.
  /// </summary>
  public string PageName
  {
   get { return Strings.TerminalGeneralParameters_PageName; }
  }

  /// <summary>
  /// Gets the page identifier.
  /// </summary>
  public string PageIdentifier
  {
   // This identifier is a fixed string and is not localized, unlike PageName.
   get { return "TerminalGeneralParameters"; }
  }

  /// <summary>
  /// Reload the parameters.
  /// </summary>
  public void Reload()
  {
   this._control.Reload();
  }

  /// <summary>
  /// Save the parameters.
  /// </summary>
  public void Save()
  {
   this._control.Save();
  }

  /// <summary>
  /// Check if this editor page handled a specified command.
  /// </summary>
  /// <param name="commandGuid">The guid of the command to check.</param>
  /// <returns>TRUE if this editor page handled the specified command.</returns>
  public bool CanExecuteStandardCommand(Guid commandGuid)
  {
   // This page handles no standard commands, so ExecuteStandardCommand does nothing.
   return false;
  }

  /// <summary>
  /// Execute a specified command.
  /// </summary>
  /// <param name="commandGuid">The guid of the command to execute.</param>
  public void ExecuteStandardCommand(Guid commandGuid)
  {
  }

  /// <summary>
  /// Mark a range of edit element in a different color.
  /// </summary>
  /// <param name="nPosition">Position in the edit element.</param>
  /// <param name="nLength">Length in the edit element.</param>
  /// <param name="tag">Identifies the caller of this function.</param>
  [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
  public void Mark(long nPosition, int nLength, object tag)
  {
   // This method is empty on purpose
  }

  /// <summary>
  /// Selects a range of edit element.
  /// </summary>
  /// <param name="nPosition">Position in the edit element.</param>
  /// <param name="nLength">Length in the edit element.</param>
  [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
  public void Select(long nPosition, int nLength)
  {
   // The length goes with the call, but the control uses only the position.
   this._control.SelectPosition(nPosition, nLength);
  }

  /// <summary>
  /// Reset the color of marked ranges in an edit element.
  /// </summary>
  /// <param name="tag">Identifies the caller of this function.</param>
  public void UnmarkAll(object tag)
  {
   // This method is empty on purpose
  }

  /// <summary>
  /// Gets the selected range in an edit element.
  /// </summary>
  /// <param name="lPosition">Returns the position of selected range.</param>
  /// <param name="sOffset">Returns the offset of selected range. Offset is not supported for this plugin so it is always zero.</param>
  /// <param name="nLength">Returns the length of selected range.</param>
  [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
  public void GetSelection(out long lPosition, out short sOffset, out int nLength)
  {
   // No selection is tracked, so this always reports position -1 with zero offset and zero length.
   lPosition = -1;
   sOffset = 0;
   nLength = 0;
  }

  /// <summary>
  /// Verifies if a range of edit element can be selected.
  /// </summary>
  /// <param name="position">The position to select.</param>
  /// <param name="length">The length to select.</param>
  /// <returns>True if this editor page handled the Mark message.</returns>
  public bool CanSelect(long position, int length)
  {
   return this._control.CanSelectPosition(position, length);
  }

  /// <summary>
  /// Dispose resources.
  /// </summary>
  public void Dispose()
  {
   // Managed cleanup runs through Dispose(true), and finalization is then suppressed.
   this.Dispose(true);
   GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Releases unmanaged and all managed resources.
  /// </summary>
  /// <param name="disposing">Indicates if this method is called by .Net mechanics (true) or by user code (false).</param>
  protected virtual void Dispose(bool disposing)
  {
   // Because of the null check and the cleared field, Dispose can run more than once. After that,
   // Reload, Save and selection calls meet a null reference.
   if (disposing && this._control != null)
   {
    this._control.Dispose();
    this._control = null;
   }
  }
 }
}

using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Composer
{
  /// <summary>
	/// This is the CmdCheckForUnknownEntries command.
	/// </summary>
	[TypeGuid("{981C0825-B7DE-4EC2-8E82-1AE092B5C28C}")]
	public class CmdCheckForUnknownEntries : IListCommand
  {
    /// <summary>
    /// Index of the subcommand picked by the user; -1 until CreateBatchArguments is called, and
    /// ExecuteBatch does nothing for any value other than 0 or 1.
    /// </summary>
    private int m_iSelectedIndex = -1;


    #region IListCommand

    /// <summary>
    /// Stores the chosen subcommand index on the instance, so ExecuteBatch acts on the last index
    /// passed here rather than on its own arguments.
    /// </summary>
    public string[] CreateBatchArguments(int nIndex)
    {
      m_iSelectedIndex = nIndex;

      return new string[] { };
    }

    #endregion



    #region ICommand

    /// <summary>
    /// This function is called after the command has been added to the UI, e.g. all GUI elements are present.
    /// </summary>
    public void AddedToUI()
    {
    }

    /// <summary>
    /// This function is called before the command is removed from the UI
    /// </summary>
    public void RemovedFromUI()
    {
    }

    /// <summary>
    /// The category of the command
    /// </summary>
    public Guid Category
    {
      get
      {
        return MTreeCommandCategory.TheGuid;
      }
    }

    /// <summary>
    /// Human readable name of the command, used e.g. in the Tools/Customize dialog
    /// </summary>
    public string Name
    {
      get { return Strings.Cmd_CheckForUnknownEntries; }
    }

    /// <summary>
    /// Tooltip text of the command
    /// </summary>
    public string Description
    {
      get
      {
        return Strings.Cmd_CheckForUnknownEntries_Desc;
      }
    }

    /// <summary>
    /// Tooltip of the command
    /// </summary>
    public string ToolTipText
    {
      get
      {
        return Strings.Cmd_CheckForUnknownEntries_Desc;
      }
    }

    /// <summary>
    /// The small icon (16x16) of the command
    /// </summary>
    public System.Drawing.Icon SmallIcon
    {
      get
      {
        return null;
      }
    }

    /// <summary>
    /// The large icon (32x32) of the command
    /// </summary>
    public System.Drawing.Icon LargeIcon
    {
      get
      {
        return null;
      }
    }


    /// <summary>
    /// The name of the command (in English!), used for batch invokation
    /// </summary>
    public string[] BatchCommand
    {
      get
      {
        return new string[] { };
      }
    }

    /// <summary>
    /// Determines if the command is visible e.g. in a menu. The function should perform only fast checks e.g. for the selection. If true is returned the command will be queried for Enabled property.
    /// </summary>
    /// <param name="bContextMenu">True if the command is to be visible in a context menu.</param>
    /// <returns>True if the cmd is visisble.</returns>
    public bool IsVisible(bool bContextMenu)
    {
      return !bContextMenu && CommandVisibility.CommandsVisible;
    }

    /// <summary>
    /// Determines if the command is enabled (not grayed) e.g. in a menu.
    /// </summary>
    public bool Enabled
    {
      get
      {
        return Common.PrimaryProject() != null
            && Common.IsProjectLoaded(Common.PrimaryProject())
            && Common.AreLibsLoaded();
      }
    }


    /// <summary>
    /// Get the module-declaration editor for the active tab, if any.
    /// </summary>
    public IMDeclEditor GetActiveMDeclEditor()
    {
      IFrame frame = SystemInstances.Engine.Frame;
      if (frame != null)
        return frame.ActiveView as IMDeclEditor;
      return null;
    }

    /// <summary>
    /// The order matters: index 0 is always "All" and index 1 is "In editor", which exists only
    /// while a module-declaration editor is the active view.
    /// </summary>
    public string[] Subcommands
    {
      get
      {
        IMDeclEditor mdeditor = GetActiveMDeclEditor();
        if (mdeditor != null)
          return new string[] { Strings.Cmd_CheckForUnknownEntries_All, Strings.Cmd_CheckForUnknownEntries_InEditor };

        return new string[] { Strings.Cmd_CheckForUnknownEntries_All };
      }
    }

    public void ExecuteBatch(string[] arguments)
    {
      // Assumes a primary project exists; Enabled guards this in the UI, but a direct batch call
      // without a project would fail here.
      var nProj = Common.PrimaryProject().Handle;
      var mdecls = new List<IMsg>();
      var errors = new List<IMsg>();
      // Index 0 analyses every module declaration object in the project; index 1 analyses only the
      // text in the active editor.
      if (m_iSelectedIndex == 0)
      {
        // All module instances and all referencd mdecl objects:
        CmdH.SaveAllOpenEditors();
        foreach (IModuleDeclObject mdObj in OH.EnumAllT<IModuleDeclObject>(nProj))
        {
          // Parse errors go into the separate errors list and are never logged here; only the
          // analyzer's findings in mdecls are reported.
          IMDeclSyn mdecl = (IMDeclSyn)MDecls.Parse(mdObj.DeclText.Text, nProj, mdObj.MetaObject.ObjectGuid, errors);
          // A declaration that fails to parse is skipped and the loop moves on to the next object.
          if (mdecl != null)
          {
            AnalyzerArgs args = new AnalyzerArgs(CompileInfo.Singleton, ModuleRepository.Singleton, nProj, errors);
            string name = mdObj.MetaObject.Name;
            IEnumerable<IDeclSpec> specs = MDecls.DeclSpecs(GeneratorData.Extensions, false);
            MDeclAnalyzer.Analyze(args, name, mdecl, specs, mdecls);
          }
        }
      }
      else if (m_iSelectedIndex == 1)
      {
        // Current MDecl editor:
        IMDeclEditor mdeditor = GetActiveMDeclEditor();
        if (mdeditor == null)
          return;
        IModuleDeclObject mdecldo = mdeditor.GetDeclObj(false);
        if (mdecldo == null)
          return;
        // Reads the editor's live text, so unsaved changes are checked without saving.
        IMDeclSyn mdecl = (IMDeclSyn)MDecls.Parse(mdeditor.GetDeclText(), nProj, mdecldo.MetaObject.ObjectGuid, errors);
        if (mdecl == null)
          return;
        AnalyzerArgs args = new AnalyzerArgs(CompileInfo.Singleton, ModuleRepository.Singleton, nProj, errors);
        string name = mdecldo.MetaObject.Name;
        IEnumerable<IDeclSpec> specs = MDecls.DeclSpecs(GeneratorData.Extensions, false);
        MDeclAnalyzer.Analyze(args, name, mdecl, specs, mdecls);
      }
      else
        return;

      // Old messages in the module-tree category are cleared only after a branch has run; the
      // early returns above leave earlier results in place.
      Logging.ClearMessages(MessageCatModuleTree.Inst);
      // With no findings, one information entry is written so the user still sees that the check
      // ran.
      if (mdecls.Count == 0)
      {
        Logging.Write(Strings.Cmd_CheckForUnknownEntries_NothingMissing, Guid.Empty, nProj, -1, 0, ELogSeverity.Information, MessageCatModuleTree.Inst);
        return;
      }

      foreach (IMsg err in mdecls)
      {
        // Packs position id and offset into one long, the form Logging.Write expects for jumping
        // to the source location.
        long combPos = PositionHelper.CombinePosition(err.Position.PositionId, err.Position.Offset);
        Logging.Write(err.Message, err.Position.ObjectGuid, err.Position.ProjectHandle, combPos, err.Position.Length, err.Severity, MessageCatModuleTree.Inst);
      }
    }


    #endregion

  }
}

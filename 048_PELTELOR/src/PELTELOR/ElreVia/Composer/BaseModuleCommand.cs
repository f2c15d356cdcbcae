/*
 * Shared base for the module-tree commands. It stores the name, description, icons, argument count
 * and batch path that each subclass passes in. ExecuteBatch checks the argument count before
 * handing off to the subclass's DoExecuteBatch. Every such command reports the module-tree command
 * category. Subclasses supply only visibility, enablement and the actual work.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;

namespace PELTELOR.ElreVia.Composer {
  public abstract class BaseModuleCommand : IStandardCommand {
    public BaseModuleCommand(string stIconName, string stName, string stDesc, int nArgs, params string[] batchCommand) {
      // An empty icon name gives no icons at all. Any other name is loaded twice, at 32 by 32 for
      // LargeIcon and at 16 by 16 for SmallIcon.
      m_icoLarge = stIconName == "" ? null : new Icon(MiscHelpers.LoadIcon(stIconName), 32, 32);
      m_icoSmall = stIconName == "" ? null : new Icon(MiscHelpers.LoadIcon(stIconName), 16, 16);
      m_stName = stName;
      m_stDesc = stDesc;
      m_nArgs = nArgs;
      m_batchCommand = batchCommand;
    }

    public abstract bool IsVisible(bool bContextMenu);
    public abstract bool Enabled { get; }

    /// <summary>
    /// The count must match exactly. With m_nArgs at 0, a one-element array throws
    /// BatchTooManyArgumentsException, and only an empty array reaches DoExecuteBatch.
    /// </summary>
    public void ExecuteBatch(string[] arguments) {
      if (arguments == null)
        throw new ArgumentNullException("arguments");
      if (arguments.Length > m_nArgs)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, m_nArgs);
      if (arguments.Length < m_nArgs)
        throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, m_nArgs);
      DoExecuteBatch(arguments);
    }
    protected abstract void DoExecuteBatch(string[] arguments);

    // IStandardCommand
    public Guid Category
    {
      get { return MTreeCommandCategory.TheGuid; }
    }
    public Icon LargeIcon
    {
      get { return m_icoLarge; }
    }
    public string Description
    {
      get { return m_stDesc; }
    }
    public string Name
    {
      get { return m_stName; }
    }
    public Icon SmallIcon
    {
      get { return m_icoSmall; }
    }

    public string[] BatchCommand
    {
      get { return m_batchCommand; }
    }

    /// <summary>
    /// Returns an empty array, which passes ExecuteBatch's check whenever m_nArgs is 0.
    /// </summary>
    public virtual string[] CreateBatchArguments() {
      return new string[0];
    }

    public void AddedToUI() {
    }
    public void RemovedFromUI() {
    }
    public string ToolTipText
    {
      get { return Description; }
    }

    private Icon m_icoLarge;
    private Icon m_icoSmall;
    private string m_stName;
    private string m_stDesc;
    /// <summary>
    /// Exact number of arguments ExecuteBatch accepts; both fewer and more throw.
    /// </summary>
    private int m_nArgs;
    private string[] m_batchCommand; // array of strings, which together form a batch command, containing the full path of this command
  }
}

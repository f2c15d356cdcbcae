/*
 * Defines ten editor commands that act on the visual editor found by VisualCommandHelper: select
 * all, select none, six alignments and two equal-spacing operations. Every class follows one
 * shape. Metadata is read from the Strings resources and an embedded icon, and visibility and
 * enablement are delegated to helper queries. ExecuteBatch rejects any argument, fetches the open
 * editor, and calls one editor method if an editor is present. The classes differ only in resource
 * keys, icon, help topic, the query behind Enabled, and the value passed to the editor. Each
 * script name is a static two-word array beginning with visual.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using System.Resources;
using PELTELOR.ElreVia.Core;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Documents;
using PELTELOR.ElreVia.Core.Objects;
using IEC = System.Xml;
using PELTELOR.ElreVia.VisualData;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Select-all command. Its type GUID and help topic are fixed per class, and every command in
    /// this file carries a different GUID.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{04F25B75-8EBF-41f2-86B5-8A7B4153C1D2}")]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute(@"core.VisualCommands.VisualCommands.chm::/select_all_visu.htm")]
    public class VisualSelectAll : IStandardCommand
    {
        #region commands implementation
        /// <summary>
        /// Name and Description look up their keys in this per-instance manager over Strings. A
        /// missing key gives null, which ToolTipText then returns as well.
        /// </summary>
        private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

        public Guid Category
        {
            get
            {
                return VisualEditorCommandCategory.Guid;
            }
        }

        public string ToolTipText
        {
            get { return this.Name; } // TooltipText equals Name
        }

        public bool IsVisible(bool bContextMenu)
        {
            return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }

        /// <summary>
        /// Both icon sizes come from one .ico resource, fetched through the engine's resource
        /// manager on each read of SmallIcon.
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public string Description
        {
            get { return this._resourceMgr.GetString("VisualSelectAll_Description"); }
        }

        public string Name
        {
            get { return this._resourceMgr.GetString("VisualSelectAll_Name"); }
        }

        /// <summary>
        /// Enablement uses the same helper condition as the background command rather than any
        /// selection state.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return VisualCommandHelper.IsCurrentOpenVisualEditorWithinCompoundOffline();
            }
        }
        
        /// <summary>
        /// Null throws ArgumentNullException, and a non-empty array throws
        /// BatchTooManyArgumentsException with the actual count against an expected 0. For example,
        /// two arguments report 2 and 0.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length > 0)
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

            // With no open editor inside a compound element list this is a silent no-op. Enabled
            // is not rechecked here.
            VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            // Passing true selects every element; VisualSelectNone passes false to this same
            // method.
            if (visualEditor != null)
                visualEditor.SelectAll(true);
        }

        public void AddedToUI()
        { }

        /// <summary>
        /// The empty array is the only argument list ExecuteBatch accepts.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        /// <summary>
        /// The name to invoke the command from the script command line interface.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "selectall" };

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                // The icon is looked up by this class's type together with a full embedded
                // resource name.
                return SystemInstances.Engine.ResourceManager.GetIcon(
                    this.GetType(),
                    "PELTELOR.ElreVia.VisualEditor.Resources.SelectAll.ico"
                    );
            }
        }

        public void RemovedFromUI()
        {}

        /// <summary>
        /// Returns the shared static array itself on each read, giving the script line visual
        /// selectall.
        /// </summary>
        public string[] BatchCommand
        {
            get
            {
                return VisualSelectAll.BATCH_COMMAND;
            }
        }
        #endregion
    }

    /// <summary>
    /// Clears the selection by calling the same editor method as select-all with the opposite flag.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{85A0DF4A-D8EB-4790-8F05-70B0B54458ED}")]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute(@"core.VisualCommands.VisualCommands.chm::/Select_none.htm")]
    public class VisualSelectNone : IStandardCommand
    {
        #region commands implementation
        private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

        public Guid Category
        {
            get
            {
                return VisualEditorCommandCategory.Guid;
            }
        }

        public string ToolTipText
        {
            get { return this.Name; } // TooltipText equals Name
        }

        public bool IsVisible(bool bContextMenu)
        {
            return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public string Description
        {
            get { return this._resourceMgr.GetString("VisualSelectNone_Description"); }
        }

        public string Name
        {
            get { return this._resourceMgr.GetString("VisualSelectNone_Name"); }
        }

        public bool Enabled
        {
            get
            {
                // Unlike select-all, enablement depends on the selection: the command stays
                // disabled until at least one element is selected.
                return VisualCommandHelper.SelectionHelper.IsAtLeastOneElementSelected;
            }
        }

        
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length > 0)
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

            // ExecuteBatch does not check the selection itself. A script run with nothing selected
            // still calls through to the editor.
            VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            if (visualEditor != null)
                visualEditor.SelectAll(false);
        }

        public void AddedToUI()
        { }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        /// <summary>
        /// The name to invoke the command from the script command line interface.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "selectnone" };

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                // This reuses the select-all icon resource, so both commands show the same image.
                return SystemInstances.Engine.ResourceManager.GetIcon(
                    this.GetType(),
                    "PELTELOR.ElreVia.VisualEditor.Resources.SelectAll.ico"
                    );
            }
        }

        public void RemovedFromUI()
        {}

        /// <summary>
        /// The script line for this command is visual selectnone.
        /// </summary>
        public string[] BatchCommand
        {
            get
            {
                return VisualSelectNone.BATCH_COMMAND;
            }
        }
        #endregion
    }

    /// <summary>
    /// First of six alignment commands. They differ only in the AlignmentType passed to
    /// AlignSelection, their resource keys, icon and help topic.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{C2B51FC7-2F6A-4035-9E17-15A524FE49C0}")]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute(@"core.VisualCommands.VisualCommands.chm::/Align_left.htm")]
    public class VisualAlignLeft : IStandardCommand
    {
        #region commands implementation
        private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

        public Guid Category
        {
            get
            {
                return VisualEditorCommandCategory.Guid;
            }
        }

        public string ToolTipText
        {
            get { return this.Name; } // TooltipText equals Name
        }

        public bool IsVisible(bool bContextMenu)
        {
            return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public string Description
        {
            get { return this._resourceMgr.GetString("VisualAlignLeft_Description"); }
        }

        public string Name
        {
            get { return this._resourceMgr.GetString("VisualAlignLeft_Name"); }
        }

        public bool Enabled
        {
            get
            {
                // All six alignment commands read AlignmentHelper.Enabled, so they are enabled and
                // disabled together. A change to that helper affects every one of them.
                return VisualCommandHelper.AlignmentHelper.Enabled;
            }
        }
        
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length > 0)
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

            // The editor lookup and no-op behaviour on a missing editor are the same as in the
            // selection commands above.
            VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            // Aligns the current selection to the left. How the reference position is chosen is
            // left to AlignSelection.
            if (visualEditor != null)
                visualEditor.AlignSelection(VisualData.AlignmentType.Left);
        }
        
        public void AddedToUI()
        {}

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        /// <summary>
        /// The name to invoke the command from the script command line interface.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "alignleft" };

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return SystemInstances.Engine.ResourceManager.GetIcon(
                    this.GetType(),
                    "PELTELOR.ElreVia.VisualEditor.Resources.AlignLeft.ico"
                    );
            }
        }

        public void RemovedFromUI()
        {}

        /// <summary>
        /// The script line for this command is visual alignleft.
        /// </summary>
        public string[] BatchCommand
        {
            get
            {
                return VisualAlignLeft.BATCH_COMMAND;
            }
        }
        #endregion
    }

    /// <summary>
    /// Right-edge counterpart of VisualAlignLeft, following the same enablement and execution path
    /// with AlignmentType.Right.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{55C24226-D2D4-440f-A29A-17FEC9CFC21D}")]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute(@"core.VisualCommands.VisualCommands.chm::/Align_right.htm")]
    public class VisualAlignRight : IStandardCommand
    {
        #region commands implementation
        private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

        public Guid Category
        {
            get
            {
                return VisualEditorCommandCategory.Guid;
            }
        }

        public string ToolTipText
        {
            get { return this.Name; } // TooltipText equals Name
        }

        public bool IsVisible(bool bContextMenu)
        {
            return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public string Description
        {
            get { return this._resourceMgr.GetString("VisualAlignRight_Description"); }
        }

        public string Name
        {
            get { return this._resourceMgr.GetString("VisualAlignRight_Name"); }
        }

        public bool Enabled
        {
            get
            {
                return VisualCommandHelper.AlignmentHelper.Enabled;
            }
        }

        
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length > 0)
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

            VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            // Only the enum value distinguishes this from the other alignment commands.
            if (visualEditor != null)
                visualEditor.AlignSelection(VisualData.AlignmentType.Right);
        }
        
        public void AddedToUI()
        {}

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        /// <summary>
        /// The name to invoke the command from the script command line interface.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "alignright" };

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return SystemInstances.Engine.ResourceManager.GetIcon(
                    this.GetType(),
                    "PELTELOR.ElreVia.VisualEditor.Resources.AlignRight.ico"
                    );
            }
        }

        public void RemovedFromUI()
        {}

        /// <summary>
        /// The script line for this command is visual alignright.
        /// </summary>
        public string[] BatchCommand
        {
            get
            {
                return VisualAlignRight.BATCH_COMMAND;
            }
        }
        #endregion
    }

    /// <summary>
    /// Horizontal centring of the selection, using the same shared alignment enablement as the
    /// other five alignment commands.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{66BCA50B-1C93-4879-9832-B975E60D7742}")]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute(@"core.VisualCommands.VisualCommands.chm::/Align_horizontal_center.htm")]
    public class VisualAlignHorizontalCenter : IStandardCommand
    {
        #region commands implementation
        private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

        public Guid Category
        {
            get
            {
                return VisualEditorCommandCategory.Guid;
            }
        }

        public string ToolTipText
        {
            get { return this.Name; } // TooltipText equals Name
        }

        public bool IsVisible(bool bContextMenu)
        {
            return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public string Description
        {
            get { return this._resourceMgr.GetString("VisualAlignHorizontalCenter_Description"); }
        }

        public string Name
        {
            get { return this._resourceMgr.GetString("VisualAlignHorizontalCenter_Name"); }
        }

        public bool Enabled
        {
            get
            {
                return VisualCommandHelper.AlignmentHelper.Enabled;
            }
        }

        
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length > 0)
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

            VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            // HorizontalCenter is passed to the same AlignSelection entry point used by the other
            // five alignment commands.
            if (visualEditor != null)
                visualEditor.AlignSelection(VisualData.AlignmentType.HorizontalCenter);
        }
        
        public void AddedToUI()
        {}

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        /// <summary>
        /// The name to invoke the command from the script command line interface.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "alignhorizontalcenter" };

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                // The embedded icon name here is AlignHorizontal.ico, and this string must match
                // the resource exactly.
                return SystemInstances.Engine.ResourceManager.GetIcon(
                    this.GetType(),
                    "PELTELOR.ElreVia.VisualEditor.Resources.AlignHorizontal.ico"
                    );
            }
        }

        public void RemovedFromUI()
        {}

        /// <summary>
        /// The script line for this command is visual alignhorizontalcenter.
        /// </summary>
        public string[] BatchCommand
        {
            get
            {
                return VisualAlignHorizontalCenter.BATCH_COMMAND;
            }
        }
        #endregion
    }

    /// <summary>
    /// Top-edge alignment, enabled by the shared AlignmentHelper like the other alignment commands.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{BD93DA1C-7D70-46c1-BE3C-D48071D3D6A2}")]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute(@"core.VisualCommands.VisualCommands.chm::/Align_top.htm")]
    public class VisualAlignTop : IStandardCommand
    {
        #region commands implementation
        private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

        public Guid Category
        {
            get
            {
                return VisualEditorCommandCategory.Guid;
            }
        }

        public string ToolTipText
        {
            get { return this.Name; } // TooltipText equals Name
        }

        public bool IsVisible(bool bContextMenu)
        {
            return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public string Description
        {
            get { return this._resourceMgr.GetString("VisualAlignTop_Description"); }
        }

        public string Name
        {
            get { return this._resourceMgr.GetString("VisualAlignTop_Name"); }
        }

        public bool Enabled
        {
            get
            {
                return VisualCommandHelper.AlignmentHelper.Enabled;
            }
        }
        
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length > 0)
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

            VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            // Passes AlignmentType.Top; argument validation and the null-editor no-op match the
            // other commands.
            if (visualEditor != null)
                visualEditor.AlignSelection(VisualData.AlignmentType.Top);
        }
        public void AddedToUI()
        {}

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        /// <summary>
        /// The name to invoke the command from the script command line interface.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "aligntop" };

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return SystemInstances.Engine.ResourceManager.GetIcon(
                    this.GetType(),
                    "PELTELOR.ElreVia.VisualEditor.Resources.AlignTop.ico"
                    );
            }
        }

        public void RemovedFromUI()
        {}

        /// <summary>
        /// The script line for this command is visual aligntop.
        /// </summary>
        public string[] BatchCommand
        {
            get
            {
                return VisualAlignTop.BATCH_COMMAND;
            }
        }
        #endregion
    }

    /// <summary>
    /// Bottom-edge alignment, the vertical counterpart of VisualAlignTop.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{BDE710DE-7A41-45a7-B4D5-082472669F11}")]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute(@"core.VisualCommands.VisualCommands.chm::/Align_bottom.htm")]
    public class VisualAlignBottom : IStandardCommand
    {
        #region commands implementation
        private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

        public Guid Category
        {
            get
            {
                return VisualEditorCommandCategory.Guid;
            }
        }

        public string ToolTipText
        {
            get { return this.Name; } // TooltipText equals Name
        }

        public bool IsVisible(bool bContextMenu)
        {
            return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public string Description
        {
            get { return this._resourceMgr.GetString("VisualAlignBottom_Description"); }
        }

        public string Name
        {
            get { return this._resourceMgr.GetString("VisualAlignBottom_Name"); }
        }

        public bool Enabled
        {
            get
            {
                return VisualCommandHelper.AlignmentHelper.Enabled;
            }
        }

        
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length > 0)
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

            VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            // Passes AlignmentType.Bottom to the same editor method.
            if (visualEditor != null)
                visualEditor.AlignSelection(VisualData.AlignmentType.Bottom);
        }
        public void AddedToUI()
        {}

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        /// <summary>
        /// The name to invoke the command from the script command line interface.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "alignbottom" };

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return SystemInstances.Engine.ResourceManager.GetIcon(
                    this.GetType(),
                    "PELTELOR.ElreVia.VisualEditor.Resources.AlignBottom.ico"
                    );
            }
        }

        public void RemovedFromUI()
        {}

        /// <summary>
        /// The script line for this command is visual alignbottom.
        /// </summary>
        public string[] BatchCommand
        {
            get
            {
                return VisualAlignBottom.BATCH_COMMAND;
            }
        }
        #endregion
    }

    /// <summary>
    /// Vertical centring of the selection, the last of the six alignment commands.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{C5F3A3E1-0CB7-4410-ACC2-B823D593F198}")]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute(@"core.VisualCommands.VisualCommands.chm::/Align_vertical_center.htm")]
    public class VisualAlignVerticalCenter : IStandardCommand
    {
        #region commands implementation
        private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

        public Guid Category
        {
            get
            {
                return VisualEditorCommandCategory.Guid;
            }
        }

        public string ToolTipText
        {
            get { return this.Name; } // TooltipText equals Name
        }

        public bool IsVisible(bool bContextMenu)
        {
            return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public string Description
        {
            get { return this._resourceMgr.GetString("VisualAlignVerticalCenter_Description"); }
        }

        public string Name
        {
            get { return this._resourceMgr.GetString("VisualAlignVerticalCenter_Name"); }
        }

        public bool Enabled
        {
            get
            {
                return VisualCommandHelper.AlignmentHelper.Enabled;
            }
        }

        
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length > 0)
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

            VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            // VerticalCenter goes through AlignSelection, as do the other alignment values.
            if (visualEditor != null)
                visualEditor.AlignSelection(VisualData.AlignmentType.VerticalCenter);
        }
        
        public void AddedToUI()
        {}

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        /// <summary>
        /// The name to invoke the command from the script command line interface.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "alignverticalcenter" };

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                // The embedded icon name here is AlignVertical.ico.
                return SystemInstances.Engine.ResourceManager.GetIcon(
                    this.GetType(),
                    "PELTELOR.ElreVia.VisualEditor.Resources.AlignVertical.ico"
                    );
            }
        }

        public void RemovedFromUI()
        {}

        /// <summary>
        /// The script line for this command is visual alignverticalcenter.
        /// </summary>
        public string[] BatchCommand
        {
            get
            {
                return VisualAlignVerticalCenter.BATCH_COMMAND;
            }
        }
        #endregion
    }

    /// <summary>
    /// Equal vertical spacing. Both spacing commands link to a different help file from the rest of
    /// this file, and they route enablement and execution through VisualCommandType rather than
    /// AlignmentType.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{55CA4C71-6007-4FAE-AC3D-7FBB8884F9A3}")]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute(@"core_Visualization.chm::/visu_MakeVerticalSpacingEqual.htm")]
    public class VisualMakeVerticalSpacingEqual : IStandardCommand
    {
        #region commands implementation
        private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

        public Guid Category
        {
            get
            {
                return VisualEditorCommandCategory.Guid;
            }
        }

        public string ToolTipText
        {
            get { return this.Name; } // TooltipText equals Name
        }

        public bool IsVisible(bool bContextMenu)
        {
            return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public string Description
        {
            get { return this._resourceMgr.GetString("VisualMakeVerticalSpacingEqual_Description"); }
        }

        public string Name
        {
            get { return this._resourceMgr.GetString("VisualMakeVerticalSpacingEqual_Name"); }
        }

        public bool Enabled
        {
            get
            {
                // Enablement is queried per command type, so the two spacing commands can be
                // enabled independently, unlike the alignment group.
                return VisualCommandHelper.VisualCommandTypeEnabledHelper.Enabled(VisualCommandType.MakeVerticalSpacingEqual);
            }
        }

        
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length > 0)
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

            VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            // This must be the same VisualCommandType value used in Enabled. Otherwise the command
            // could be enabled for one operation and carry out another.
            if (visualEditor != null)
                visualEditor.MakeSpacing(VisualCommandType.MakeVerticalSpacingEqual);
        }
        
        public void AddedToUI()
        {}

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        /// <summary>
        /// The name to invoke the command from the script command line interface.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "makeverticalspacingequal" };

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return SystemInstances.Engine.ResourceManager.GetIcon(
                    this.GetType(),
                    "PELTELOR.ElreVia.VisualEditor.Resources.MakeVerticalSpacingEqual.ico"
                    );
            }
        }

        public void RemovedFromUI()
        {}

        /// <summary>
        /// The script line for this command is visual makeverticalspacingequal.
        /// </summary>
        public string[] BatchCommand
        {
            get
            {
                return VisualMakeVerticalSpacingEqual.BATCH_COMMAND;
            }
        }
        #endregion
    }

    /// <summary>
    /// Equal horizontal spacing, mirroring VisualMakeVerticalSpacingEqual with
    /// MakeHorizontalSpacingEqual in both places that take the command type.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{5C240F3D-B7B9-44E8-9C77-B52385D1FC9E}")]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute(@"core_Visualization.chm::/visu_MakeHorizontalSpacingEqual.htm")]
    public class VisualMakeHorizontalSpacingEqual : IStandardCommand
    {
        #region commands implementation
        private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

        public Guid Category
        {
            get
            {
                return VisualEditorCommandCategory.Guid;
            }
        }

        public string ToolTipText
        {
            get { return this.Name; } // TooltipText equals Name
        }

        public bool IsVisible(bool bContextMenu)
        {
            return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public string Description
        {
            get { return this._resourceMgr.GetString("VisualMakeHorizontalSpacingEqual_Description"); }
        }

        public string Name
        {
            get { return this._resourceMgr.GetString("VisualMakeHorizontalSpacingEqual_Name"); }
        }

        public bool Enabled
        {
            get
            {
                // This query is independent of the vertical spacing command's enablement.
                return VisualCommandHelper.VisualCommandTypeEnabledHelper.Enabled(VisualCommandType.MakeHorizontalSpacingEqual);
            }
        }

        
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length > 0)
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

            VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            // MakeSpacing receives the same enum value that Enabled checked, keeping the enabled
            // state and the action in step.
            if (visualEditor != null)
                visualEditor.MakeSpacing(VisualCommandType.MakeHorizontalSpacingEqual);
        }
        
        public void AddedToUI()
        {}

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        /// <summary>
        /// The name to invoke the command from the script command line interface.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "makehorizontalspacingequal" };

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return SystemInstances.Engine.ResourceManager.GetIcon(
                    this.GetType(),
                    "PELTELOR.ElreVia.VisualEditor.Resources.MakeHorizontalSpacingEqual.ico"
                    );
            }
        }

        public void RemovedFromUI()
        {}

        /// <summary>
        /// Returns the shared static array, giving the script line visual
        /// makehorizontalspacingequal.
        /// </summary>
        public string[] BatchCommand
        {
            get
            {
                return VisualMakeHorizontalSpacingEqual.BATCH_COMMAND;
            }
        }

        #endregion
    }
}

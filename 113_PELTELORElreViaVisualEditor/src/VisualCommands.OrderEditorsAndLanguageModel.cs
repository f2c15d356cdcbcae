using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.VisualEditor
{
	#region VisualBringOneToFront Command
	/// <summary>
	/// Implementation of the command 'VisualBringOneToFront'
	/// </summary>
	[AssociatedOnlineHelpTopic("core.VisualCommands.VisualCommands.chm::/Bring_one_to_front.htm")]
	[TypeGuid("{88A3E153-32C6-4cf6-BC37-EC58877A4852}")]
	public class VisualBringOneToFront : IStandardCommand
	{
		private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

		#region ICommand Members

	    public string[] CreateBatchArguments()
		{
			return new string[0];
		}

        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }

        public Icon LargeIcon
        {
            get
            {
                return this.SmallIcon;
            }
        }

        public string Description
        {
            get
            {
                return _resourceMgr.GetString("VisualBringOneToFront_Description");
            }
        }

        public bool Enabled
        {
            get
            {
                return VisualCommandHelper.OrderHelper.Enabled;
            }
        }

        public string Name
        {
            get
            {
                return _resourceMgr.GetString("VisualBringOneToFront_Name");
            }
        }

        #endregion

		#region IBatchCommand Members

		static private readonly string[] BATCH_COMMAND = new string[] {"visual", "bringonetofront"};

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		public void ExecuteBatch(string[] arguments)
		{
		    if (arguments == null)
		    {
		        throw new ArgumentNullException("arguments");
		    }

		    if (arguments.Length > 0)
		    {
		        throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
		    }

		    // With no visual editor open the command does nothing instead of throwing.
		    VisualEditor ve = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
		    if (ve != null)
		    {
		        // true moves the selection one layer toward the front.
		        ve.OrderByOne(true);
		    }
		}

		#endregion

		#region IElementalCommand Members
		
		public void AddedToUI()
		{
		    // Do nothing
		}

		public void RemovedFromUI()
		{
		    // Do nothing
		}

        public Icon SmallIcon
        {
            get 
            {
            	return SystemInstances.Engine.ResourceManager.GetIcon(this.GetType(), 
					"PELTELOR.ElreVia.VisualEditor.Resources.BringOneToFront.ico");
            }
        }

        #endregion

		#region ICategorizedCommand Members

		public Guid Category
		{
			get
			{
				return VisualEditorCommandCategory.Guid;
			}
		}

		#endregion
	}
	#endregion

	#region VisualSendOneToBack Command
	/// <summary>
	/// Implementation of the command 'VisualSendOneToBack'
	/// </summary>
	[TypeGuid("{83C320B9-49CA-4fbc-846A-1F685656C6AE}")]
	[AssociatedOnlineHelpTopic("core.VisualCommands.VisualCommands.chm::/Send_one_to_back.htm")]
	public class VisualSendOneToBack : IStandardCommand
	{
		private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

		#region ICommand Members

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }

        public Icon LargeIcon
        {
            get
            {
                return this.SmallIcon;
            }
        }

        public string Description
        {
            get
            {
                return _resourceMgr.GetString("VisualSendOneToBack_Description");
            }
        }

        public bool Enabled
        {
            get
            {
                return VisualCommandHelper.OrderHelper.Enabled;
            }
        }

        public string Name
        {
            get
            {
                return _resourceMgr.GetString("VisualSendOneToBack_Name");
            }
        }

		#endregion

		#region IBatchCommand Members

		static private readonly string[] BATCH_COMMAND = new string[] {"visual", "sendonetoback"};

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		public void ExecuteBatch(string[] arguments)
		{
		    if (arguments == null)
		    {
		        throw new ArgumentNullException("arguments");
		    }

		    if (arguments.Length > 0)
		    {
		        throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
		    }

		    VisualEditor ve = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
		    if (ve != null)
		    {
		        // false moves the selection one layer toward the back.
		        ve.OrderByOne(false);
		    }
		}

		#endregion

		#region IElementalCommand Members
		
		public void AddedToUI()
		{
		    // Do nothing
		}

		public void RemovedFromUI()
		{
		    // Do nothing
		}

        public Icon SmallIcon
        {
            get 
            {
            	return SystemInstances.Engine.ResourceManager.GetIcon(this.GetType(), 
					"PELTELOR.ElreVia.VisualEditor.Resources.SendOneToBack.ico");
            }
        }

		#endregion

		#region ICategorizedCommand Members

		public Guid Category
		{
			get
			{
				return VisualEditorCommandCategory.Guid;
			}
		}

		#endregion
	}
	#endregion

    #region AddVisualElement Command
    /// <summary>
    /// Implementation of the command 'AddVisualElement'
    /// </summary>
    [TypeGuid("{DB667872-2795-444C-9846-2B4E579026C4}")]
	[AssociatedOnlineHelpTopic("core.VisualCommands.VisualCommands.chm::/Add_Visualelement.htm")]
    public class AddVisualElementCommand : IListCommand
    {
        #region event handler implementation

        /// <summary>
        /// Is called if the command was added to the environment of the UI
        /// </summary>
        /// <remarks>
        /// The command should at this point do all initialising work to establish its basis for 
        /// further behaviour. It receives its arguments as attributes and can be integrated into 
        /// menus and toolbars.
        /// </remarks>
        public void AddedToUI()
        {
        }

        /// <summary>
        /// Will be executed if the command will be removed from UI environment
        /// </summary>
        public void RemovedFromUI()
        {
        }
        #endregion

        #region CommandAttributes

        public static Guid Guid
        {
            get
            {
                // Reads the guid from this class's own TypeGuid attribute; infos[0] is there
                // because the attribute is declared on the class.
                object[] infos = typeof(AddVisualElementCommand).GetCustomAttributes(
                    typeof(TypeGuidAttribute), false);
                return ((TypeGuidAttribute)infos[0]).Guid;
            }
        }

        static private readonly string[] BATCH_COMMAND = new string[] { "visual", "addelement" };
        private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));
        
        /// <summary>
		/// Gets the fixed batch language command for this command
        /// </summary>
        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        /// <summary>
        /// Id and Name of the category 'VisualEditor'
        /// </summary>
        public Guid Category
        {
            get
            {
                return VisualEditorCommandCategory.Guid;
            }
        }

        /// <summary>
		/// Returns a short description of the command
        /// </summary>
        public string Description
        {
            get
            {
                return _resourceMgr.GetString("AddVisualElementDescription");
            }
        }

        /// <summary>
		/// Get property to set/return the current state of this command
        /// </summary>
        public bool Enabled
        {
            get
            {
                // Enabled in either a compound visual editor or a plain visual editor.
                return VisualCommandHelper.CompoundVisualEditorActive || VisualCommandHelper.VisualEditorActive;
            }
        }

        /// <summary>
        /// Executes the current instance of the command with the given batch arguments
        /// </summary>
        /// <param name="arguments">Arguments from the batch language execution</param>
        /// <exception cref="ArgumentNullException">Is thrown if the given argument array is null.</exception>
        /// <exception cref="PELTELOR.ElreVia.Core.Commands.BatchTooFewArgumentsException">Is thrown if there are given too few arguments for this command.</exception>
        /// <exception cref="PELTELOR.ElreVia.Core.Commands.BatchTooManyArgumentsException">Is thrown if there are given too many arguments for this command.</exception>
        /// <remarks>
        /// For the command execution the given batch arguments are expected to 
        /// be the same as the batch language command with same parameter, 
        /// but without the command identification parameter itself.
        /// </remarks>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }

            // Exactly one argument is required: the element type to add.
            if (arguments.Length < 1)
            {
                throw new BatchTooFewArgumentsException(this.BatchCommand, arguments.Length, 1);
            }

            if (arguments.Length > 1)
            {
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 1);
            }

            // Parameter 1: element type
            VisualCommandHelper.AddVisualElement(arguments[0]);
        }

        /// <summary>
        /// Large icon or null if none available
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Name (short description) of the command
        /// </summary>
        public string Name
        {
            get
            {
                return _resourceMgr.GetString("AddVisualElementName");
            }
        }

        /// <summary>
        /// Small icon or null if none available
        /// </summary>
        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
		/// Gets the tooltip text for this command instance
        /// </summary>
        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }
        #endregion CommandAttributes

        #region command distribution implementation

        /// <summary>
        /// Should return true to get the command visible
        /// </summary>
        /// <param name="bContextMenu">in case of context menu or drag and drop</param>
        public bool IsVisible(bool bContextMenu)
        {
            return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }

        /// <summary>
        /// Returns the subcommand entries for this list command.
        /// </summary>
        public string[] Subcommands
        {
            get
            {
                // Subcommands are recomputed on every read, so the list always follows the
                // currently available elements.
                return VisualCommandHelper.GetAvailableElements();
            }
        }

        #endregion command distribution implementation

        #region ICommand Members

        public string[] CreateBatchArguments(int nIndex)
        {
            string[] availableElements = this.Subcommands;
            // An index past the end of the list, or a null list, gives no arguments; a negative
            // index is not checked and throws.
            if (availableElements != null && nIndex < availableElements.Length)
            {
                return new string[] { availableElements[nIndex] };
            }

            return new string[0];
        }
        #endregion
    }
    #endregion

    #region VisualShowCompoundTabPageCommand
    /// <summary>
    /// Base class of the toggle commands that show or hide a tab page of the compound visual editor
    /// </summary>
    public abstract class VisualShowCompoundTabPageCommand : IToggleCommand
    {
        #region abstract members
        protected abstract CompoundEditorTabPages RelevantTabPage
        {
            get;
        }

        public abstract string Description
        {
            get;
        }

        public abstract string Name
        {
            get;
        }

        public abstract Icon SmallIcon
        {
            get;
        }

        public abstract string[] BatchCommand
        {
            get;
        }
        #endregion

        #region IToggleCommand Members
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public bool RadioCheck
        {
            get { return false; }
        }

        public bool Checked
        {
            get
            {
                CompoundVisualEditor cve = VisualCommandHelper.CurrentlyOpenCompoundVisualEditorInFront;
                // Unchecked whenever no compound editor is in front.
                return cve != null && cve.IsTabPageShown(RelevantTabPage);
            }
        }

        public virtual string ToolTipText
        {
            get { return Description; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Never shown in context menus; these toggles appear only in menus and toolbars.
            return !bContextMenu && VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }

        public virtual Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public bool Enabled
        {
            get
            {
                CompoundVisualEditor cve = VisualCommandHelper.CurrentlyOpenCompoundVisualEditorInFront;
                if (cve == null)
                {
                    return false;
                }

                // The compound editor may hold an editor that is not a VisualEditor; in that case
                // the command is disabled.
                VisualEditor ve = cve.VisualEditor as VisualEditor;
                if (ve == null)
                {
                    return false;
                }

                // Panels cannot be toggled while the editor is online.
                return !ve.IsOnline();
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            CompoundVisualEditor cve = VisualCommandHelper.CurrentlyOpenCompoundVisualEditorInFront;
            // Enabled returns false without a front compound editor, so this path expects one to
            // be present; in release builds a null here throws on the next line.
            Debug.Assert(cve != null);
            // Acts as a toggle: if the page is already shown, the whole top panel is hidden;
            // otherwise that page is opened in the top panel.
            if (cve.IsTabPageShown(RelevantTabPage))
            {
                cve.HideTopPanel();
                return;
            }
            cve.ShowTopPanelEditor(RelevantTabPage);
        }

        public virtual void AddedToUI()
        {
            // Do nothing
        }

        public virtual void RemovedFromUI()
        {
            // Do nothing
        }

        public Guid Category
        {
            get { return VisualEditorCommandCategory.Guid; }
        }
        #endregion
    }
    #endregion

    #region VisualShowInterfaceEditor Commands
    /// <summary>
    /// Implementation of the command 'VisualShowInterface'
    /// </summary>
    [TypeGuid("{37463FCB-A66A-4C0E-B7D6-409CA3093DE0}")]
    [AssociatedOnlineHelpTopic("core.VisualCommands.VisualCommands.chm::/interface_editor_visu.htm")]
    public class VisualShowInterfaceEditorCommand : VisualShowCompoundTabPageCommand
    {
        #region IVisualCommand and IBatch members

        public override string Description
		{
            get { return Strings.VisualShowInterface_Description; }
        }

        public override string Name
        {
            get { return Strings.VisualShowInterface_Name; }
        }

        public override Icon SmallIcon
        {
            get
            {
                return SystemInstances.Engine.ResourceManager.GetIcon(this.GetType(),
                       "PELTELOR.ElreVia.VisualEditor.Resources.ShowInterfaceEditorSmall.ico");
            }
        }

        static private readonly string[] BATCH_COMMAND = new string[] { "visual", "showinterface" };

        public override string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }
        #endregion

        #region implementation of VisualShowCompoundTabPageCommand
        protected override CompoundEditorTabPages RelevantTabPage
        {
            get { return CompoundEditorTabPages.Interface; }
        }
        #endregion
    }
    #endregion

    #region VisualShowHotkeysEditorCommand Command
    /// <summary>
    /// Implementation of the command 'VisualShowHotkeysEditor'
    /// </summary>
    [TypeGuid("{5417F0CA-4F99-40ee-976F-F065B5B4E5E3}")]
    [AssociatedOnlineHelpTopic("core.VisualCommands.VisualCommands.chm::/hotkeys_configuration.htm")]
    public class VisualShowHotkeysEditorCommand : VisualShowCompoundTabPageCommand
    {
        #region implementation of VisualShowCompoundTabPageCommand
        protected override CompoundEditorTabPages RelevantTabPage
        {
            get { return CompoundEditorTabPages.Hotkeys; }
        }
        #endregion

        #region IVisualCommand and IBatch members
        public override string Description
        {
            get { return Strings.VisualShowHotkeysEditor_Description; }
        }

        public override string Name
        {
            get { return Strings.VisualShowHotkeysEditor_Name; }
        }

        public override Icon SmallIcon
        {
            get
            {
                return SystemInstances.Engine.ResourceManager.GetIcon(this.GetType(),
                       "PELTELOR.ElreVia.VisualEditor.Resources.ShowHotkeysEditorSmall.ico");
            }
        }

        static private readonly string[] BATCH_COMMAND = new string[] { "visual", "showhotkeys" };

        public override string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }
        #endregion
    }
    #endregion

    #region VisualShowElementListEditorCommand  Command
    [TypeGuid("{929E7F56-D41D-4b3b-A6C3-D21507AACE8B}")]
    [AssociatedOnlineHelpTopic("core.VisualCommands.VisualCommands.chm::/element_list.htm")]
    public class VisualShowElementListEditorCommand : VisualShowCompoundTabPageCommand
    {
        #region implementation of VisualShowCompoundTabPageCommand
        protected override CompoundEditorTabPages RelevantTabPage
        {
            get { return CompoundEditorTabPages.VisualElemList; }
        }
        #endregion

        #region IVisualCommand and IBatch members
        public override string Description
        {
            get { return Strings.VisualShowElementListEditor_Description; }
        }

        public override string Name
        {
            get { return Strings.VisualShowElementListEditor_Name; }
        }

        public override Icon SmallIcon
        {
            get
            {
                return SystemInstances.Engine.ResourceManager.GetIcon(this.GetType(),
                       "PELTELOR.ElreVia.VisualEditor.Resources.ShowVisualElemListSmall.ico");
            }
        }

        static private readonly string[] BATCH_COMMAND = new string[] { "visual", "showelementlist" };

        public override string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }
        #endregion
    }
    #endregion

    #region UpdateLmInAllVisualisationsCommand Command
    /// <summary>
    /// Implementation of the command 'UpdateLmInAllVisualisations'
    /// </summary>
    [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
    [TypeGuid("{C48013DA-64FF-4095-847C-CEB603E76EFD}")]
    public class UpdateLmInAllVisualisationsCommand : IStandardCommand
        , IVisualObjectCommand
    {
        private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));
        private Hashtable _htSigns = new Hashtable();

        #region IStandardCommand Members
        #region ICommand Members
        public string[] CreateBatchArguments()
        {
            // Returns the batch command words themselves as the arguments, not an empty array as
            // most of the other commands do.
            return BATCH_COMMAND;
        }

        public string ToolTipText
        {
            get
            {
                return _resourceMgr.GetString("UpdateLmInAllVisualisationsToolTip");
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu && VisualCommandHelper.ProjectHasVisualizations;
        }

        public Icon LargeIcon
        {
            get
            {
                return null;
            }
        }

        public string Description
        {
            get
            {
                return _resourceMgr.GetString("UpdateLmInAllVisualisationsDescription");
            }
        }

        public string Name
        {
            get
            {
                return _resourceMgr.GetString("UpdateLmInAllVisualisationsName");
            }
        }

        public bool Enabled
        {
            get
            {
                // Enabled only when the project holds at least one visual object.
                return VisualCommandHelper.AllVisualMetaObjectStubs.Length > 0;
            }
        }
        #endregion

        #region IBatchCommand Members
        static private readonly string[] BATCH_COMMAND = new string[] { "visual", "mergelanguagemodel" };

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            // The table is filled before any visualization is visited, so every element looks up
            // the same signature set. A later signature with the same name overwrites an earlier
            // one, so the last one wins.
            ISignature[] signs = SystemInstances.LanguageModelMgr.AllPrecompiledSignatures(true, true);
            foreach (ISignature sign in signs)
                _htSigns[sign.Name] = sign;
            VisualCommandHelper.ExecuteForAllVisualObjects(this);
        }
        #endregion

        #region IElementalCommand Members
        public void AddedToUI()
        {
            // Do nothing
        }
        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public void RemovedFromUI()
        {
            // Do nothing
        }
        #endregion

        #region ICategorizedCommand Members

        public Guid Category
        {
            get
            {
                return VisualEditorCommandCategory.Guid;
            }
        }

        #endregion
        #endregion

        #region IVisualObjectCommand Members

        public void Execute(IVisualObject obj)
        {
            // Works on the flattened element list where possible, so elements nested inside groups
            // are also merged.
            foreach (IVisualElem pElem in Utilities.GetElementListFlatIfPossible(obj))
            {
                // Hashtable returns null for a missing key, so an element whose type name has no
                // signature gets null passed to MergeWithLanguageModel.
                pElem.MergeWithLanguageModel((ISignature)_htSigns[pElem.TypeName]);
            }
        }

        public bool LenghtyOperation
        {
            get { return true; }
        }

        public string LenghtyOperationTitle
        {
            get { return SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "Updating_Visualizations"); }
        }


        public bool RefreshLanguageModelOnly
        {
            get { return false; }
        }
        
        #endregion
    }
    #endregion

    #region TrimVisualElementTexts Command
    /// <summary>
    /// Implementation of the command 'TrimVisualElementTexts'
    /// </summary>
    [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
    [TypeGuid("{21CF650F-3A94-4390-9953-024D662930DA}")]
    public class TrimVisualElementTextsCommand : IStandardCommand
        , IVisualObjectCommand
    {
        #region constants
        /// <summary>
        /// Characters trimmed from both ends of texts and tooltips.
        /// </summary>
        public char[] DELIMS = new char[] {'\r', '\n', '\t', ' ' };
        /// <summary>
        /// Member paths for the element's static text and tooltip, used with GetVisualElemMember.
        /// </summary>
        public const string TEXT =  "m_StaticTexts.pstText";
        public const string TOOLTIP =  "m_StaticTexts.pstToolTip";

        private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));
        private Hashtable _htSigns = new Hashtable();
        #endregion

        #region IStandardCommand Members
        #region ICommand Members
        public string[] CreateBatchArguments()
        {
            return BATCH_COMMAND;
        }

        public string ToolTipText
        {
            get
            {
                return "Trim visual element texts";
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu && VisualCommandHelper.ProjectHasVisualizations;
        }

        public Icon LargeIcon
        {
            get
            {
                return null;
            }
        }

        public string Description
        {
            get
            {
                return "Trim visual element texts";
            }
        }

        public string Name
        {
            get
            {
                return "Trim visual element texts";
            }
        }

        public bool Enabled
        {
            get
            {
                return VisualCommandHelper.AllVisualMetaObjectStubs.Length > 0;
            }
        }
        #endregion

        #region IBatchCommand Members
        static private readonly string[] BATCH_COMMAND = new string[] { "visual", "trimvisualelementtexts" };

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            VisualCommandHelper.ExecuteForAllVisualObjects(this);
        }
        #endregion

        #region IElementalCommand Members
        public void AddedToUI()
        {
            // Do nothing
        }
        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public void RemovedFromUI()
        {
            // Do nothing
        }
        #endregion

        #region ICategorizedCommand Members

        public Guid Category
        {
            get
            {
                return VisualEditorCommandCategory.Guid;
            }
        }

        #endregion
        #endregion

        #region IVisualObjectCommand Members

        public void Execute(IVisualObject obj)
        {
            IVisualElemMember pMem, pMemToolTip;
            // The flattened list also reaches elements inside groups, so their texts are trimmed
            // too.
            foreach (IVisualElem elem in Utilities.GetElementListFlatIfPossible(obj))
            {
                // Only non-empty texts are touched; null or empty texts are skipped, so their
                // members are never read or cast.
                if (elem.Text != null && elem.Text.Length > 0)
                {
                    pMem = elem.GetVisualElemMember(TrimVisualElementTextsCommand.TEXT);
                    // The member value is cast to string and trimmed of carriage returns, line
                    // feeds, tabs and spaces at both ends only; inner whitespace stays. For
                    // example "\r\n Start \t" becomes "Start".
                    pMem.Value = ((string)(pMem.Value)).Trim(DELIMS);;
                    // Marks the element for repaint so the trimmed text is shown.
                    elem.Repaint = true;
                }
                if (elem.Tooltip != null && elem.Tooltip.Length > 0)
                {
                    pMemToolTip = elem.GetVisualElemMember(TrimVisualElementTextsCommand.TOOLTIP);
                    // The tooltip is trimmed the same way as the text, using the same delimiter
                    // set.
                    pMemToolTip.Value = ((string)(pMemToolTip.Value)).Trim(DELIMS);
                    elem.Repaint = true;
                }
            }
        }

        public bool LenghtyOperation
        {
            get { return true; }
        }

        public string LenghtyOperationTitle
        {
            get { return SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "Updating_Visualizations"); }
        }

        public bool RefreshLanguageModelOnly
        {
            get { return false; }
        }
        #endregion
    }
    #endregion

    #region ExecuteFrameSelectionCommand
    /// <summary>
    /// Command to surround the current selection with a frame
    /// </summary>
    [TypeGuid("{0042D1D1-EF6F-42F2-840D-BAF6BD55545F}")]
    [AssociatedOnlineHelpTopic("core.VisualCommands.VisualCommands.chm::/Frame_selection.htm")]
    public class ExecuteFrameSelectionCommand : IStandardCommand
    {
        private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

        #region ICommand Members

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public string ToolTipText
        {
            get
            {
                return SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "FrameSelection_Tooltip");
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            VisualEditor ve = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            return ve != null;
        }

        public Icon LargeIcon
        {
            get
            {
                return null;
            }
        }

        public string Description
        {
            get
            {
                return this.ToolTipText;
            }
        }

        public string Name
        {
            get
            {
                return SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "FrameSelection_Name");
            }
        }

        public bool Enabled
        {
            get
            {
                VisualEditor ve = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
                if (ve == null)
                {
                    return false;
                }

                // The editor itself decides whether framing is possible for the current selection.
                return ve.CheckFrameCommandsEnabledState();
            }
        }
        #endregion

        #region IBatchCommand Members

        static private readonly string[] BATCH_COMMAND = new string[] {"visual", "frameselection"};

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            // Batch execution uses the editor within the compound element list, the same one
            // that IsVisible and Enabled check.
            VisualEditor ve = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            if (ve != null)
            {
                // Passes false to ExecuteFrameSelection.
                ve.ExecuteFrameSelection(false);
            }
        }

        #endregion

        #region IElementalCommand Members
        
        public void AddedToUI()
        {
            // Do nothing
        }

        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public void RemovedFromUI()
        {
            // Do nothing
        }

        #endregion

        #region ICategorizedCommand Members

        public Guid Category
        {
            get
            {
                return VisualEditorCommandCategory.Guid;
            }
        }

        #endregion
    }
	#endregion

	#region SetObjectGuidInElements Command
    /// <summary>
    /// Implementation of the command 'SetObjectGuidInElements'
    /// </summary>
    [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
	[TypeGuid("{B26C72B9-1AA8-4882-A43B-CAE565BB58DB}")]
	public class SetObjectGuidsInElement : IStandardCommand, IVisualObjectCommand
	{
		#region IStandardCommand Members

		#region ICommand Members

		/// <summary>
		/// Creates the batch arguments for this command
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		/// <summary>
		/// Gets the tooltip text for this command instance
		/// </summary>
		public string ToolTipText
        {
			get { return this.Description; }
        }

		/// <summary>
		/// Should return true to get the command visible
		/// </summary>
		/// <param name="bContextMenu">in case of context menu or drag and drop</param>
        public bool IsVisible(bool bContextMenu)
        {
			return !bContextMenu && VisualCommandHelper.ProjectHasVisualizations;
        }

		/// <summary>
		/// Should return the large icon or null if none available
		/// </summary>
		public Icon LargeIcon
		{
			get { return null; }
		}

		/// <summary>
		/// Gets a description text of this command (inclusive mnemonic)
		/// </summary>
		public string Description
		{
			get { return "TODO: Set guid of visualobject in all elements"; }
		}
		/// <summary>
		/// Gets the name of this menu or toolbar command (inclusive mnemonic)
		/// </summary>
		public string Name
		{
			get { return "TODO: Set Visualobject-Guid"; }
		}
		/// <summary>
		/// Gets the enabled state of this command
		/// </summary>
		public bool Enabled
		{
			get { return true; }
		}

		#endregion

		#region ICommand ExecuteBatch..()
		/// <summary>
		/// Batch language command of this command
		/// </summary>
		static private readonly string[] BATCH_COMMAND = new string[] {"visual", "setobjectguids"};

		/// <summary>
		/// Gets the fixed batch language command for this command
		/// </summary>
		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		/// <summary>
		/// Executes the current instance of the command with the given batch arguments
		/// </summary>
		/// <param name="arguments">Arguments from the batch language execution</param>
		public void ExecuteBatch(string[] arguments)
		{
			VisualCommandHelper.ExecuteForAllVisualObjects(this);
		}
		#endregion

		#region IElementalCommand Members

		/// <summary>
		/// Is called if the command was added to the environment of the UI
		/// </summary>
		/// <remarks>
		/// The command should at this point do all initialising work to establish its basis for 
		/// further behaviour. It receives its arguments as attributes and can be integrated into 
		/// menus and toolbars.
		/// </remarks>
		public void AddedToUI()
		{
			//do nothing
		}

		/// <summary>
		/// should return the small icon or null if none available
		/// </summary>
		public Icon SmallIcon
		{
			get { return null; }
		}

		/// <summary>
		/// Will be executed if the command will be removed from UI environment
		/// </summary>
		public void RemovedFromUI()
		{
			//do nothing
		}

		#endregion

		#region ICategorizedCommand Members

		/// <summary>
		/// Returns the Id of the command category. Use the predefined <code>VisualEditorCommandCategory.Guid</code>
		/// as return value to let your command be sorted in the visual editor category.
		/// </summary>
		/// <seealso cref="PELTELOR.ElreVia.VisualEditor.VisualEditorCommandCategory"/>
		/// <seealso cref="PELTELOR.ElreVia.Core.Commands.ICategorizedCommand#Category"/>
		public Guid Category
		{
			get { return VisualEditorCommandCategory.Guid; }
		}

		#endregion
		#endregion

		#region IVisualObjectCommand Members

        /// <summary>
        /// Executed for each visu
        /// </summary>
        /// <param name="obj">IVisualObject</param>
        public void Execute(IVisualObject obj)
        {
            // Only the direct VisualElemList is walked here, not the flattened list, so nested
            // elements are left unchanged.
            for (int i = 0; i < obj.VisualElemList.Count; i++)
            {
                IVisualElem element = obj.VisualElemList[i];
                // Every element gets the owning object's guid; the cast to IObject assumes every
                // visual object also implements IObject.
                element.OwningObjectGuid = ((IObject)obj).MetaObject.ObjectGuid;
            }
        }

        public bool LenghtyOperation
		{
			// false, so this command runs without the lengthy-operation title that the other batch
			// commands show.
			get { return false; }
		}

        public string LenghtyOperationTitle
        {
			get { return string.Empty; }
        }

		public bool RefreshLanguageModelOnly
		{
			get { return false; }
		}

		#endregion

	}
	#endregion SetObjectGuidsInElement Command

    #region Implementation of UpdateLanguageModelCommand Command
	/// <summary>
	/// Implementation of the command 'UpdateLanguageModelCommand'
	/// </summary>
    [TypeGuid("{643CF6B6-2BC2-4B14-A68A-8A8D88DFE414}")]
    [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
    public class UpdateLanguageModelCommand : IStandardCommand, IVisualObjectCommand
	{
		#region IStandardCommand Members

        #region ICommand Members

        /// <summary>
		/// Creates the batch arguments for this command
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

        /// <summary>
		/// Gets the tooltip text for this command instance
        /// </summary>
        public string ToolTipText
        {
            get { return this.Description; }
        }

		/// <summary>
		/// Should return true to get the command visible
		/// </summary>
		/// <param name="bContextMenu">in case of context menu or drag and drop</param>
		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu && VisualCommandHelper.ProjectHasVisualizations;
		}

        /// <summary>
		/// Should return the large icon or null if none available
        /// </summary>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

		/// <summary>
		/// Gets a description text of this command (inclusive mnemonic)
		/// </summary>
		public string Description
		{
			get { return "TODO: Execute Updatelanguagemodel in all Visualobjects"; }
		}
		/// <summary>
		/// Gets the name of this menu or toolbar command (inclusive mnemonic)
		/// </summary>
		public string Name
		{
			get { return "TODO: Update Languagemodel"; }
		}
		/// <summary>
		/// Gets the enabled state of this command
		/// </summary>
		public bool Enabled
		{
			get { return true; }
		}

		#endregion

		#region ICommand ExecuteBatch..()
		/// <summary>
		/// Batch language command of this command
		/// </summary>
		static private readonly string[] BATCH_COMMAND = new string[] { "visual", "updatelanguagemodel" };

		/// <summary>
        /// Gets the fixed batch language command for this command
        /// </summary>
        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

		/// <summary>
		/// Executes the current instance of the command with the given batch arguments
		/// </summary>
		/// <param name="arguments">Arguments from the batch language execution</param>
		public void ExecuteBatch(string[] arguments)
		{
			VisualCommandHelper.ExecuteForAllVisualObjects(this);
		}
		#endregion

		#region IElementalCommand Members

		/// <summary>
		/// Is called if the command was added to the environment of the UI
		/// </summary>
		/// <remarks>
		/// The command should at this point do all initialising work to establish its basis for 
		/// further behaviour. It receives its arguments as attributes and can be integrated into 
		/// menus and toolbars.
		/// </remarks>
		public void AddedToUI()
		{
			// do nothing
		}

         /// <summary>
		/// should return the small icon or null if none available
         /// </summary>
         public Icon SmallIcon
         {
             get { return null; }
         }

		/// <summary>
		/// Will be executed if the command will be removed from UI environment
		/// </summary>
		public void RemovedFromUI()
		{
			// do nothing
		}

        #endregion

        #region ICategorizedCommand Members

        /// <summary>
        /// Returns the Id of the command category. Use the predefined <code>VisualEditorCommandCategory.Guid</code>
        /// as return value to let your command be sorted in the visual editor category.
        /// </summary>
		/// <seealso cref="PELTELOR.ElreVia.VisualEditor.VisualEditorCommandCategory"/>
        /// <seealso cref="PELTELOR.ElreVia.Core.Commands.ICategorizedCommand#Category"/>
        public Guid Category
        {
            get { return VisualEditorCommandCategory.Guid; }
        }
        #endregion

		#endregion

		#region IVisualObjectCommand Members

        /// <summary>
        /// Executed for each visu
        /// </summary>
        /// <param name="obj">IVisualObject</param>
        public void Execute(IVisualObject obj)
		{
		}

		public bool LenghtyOperation
		{
			get { return true; }
		}

		public string LenghtyOperationTitle
		{
            get { return SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "Updating_Visualizations"); }
		}

		public bool RefreshLanguageModelOnly
		{
			// Returning true tells the shared runner that this command only needs the language
			// model refresh, which is why Execute does nothing per object.
			get { return true; }
		}

		#endregion
	}
	#endregion UpdateLanguageModel Command



    #region implementation of VisuStressCommand Command
	[SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
	[TypeGuid("{1456DAA8-D2C9-4B3D-96C6-5AAE44216C4B}")]
	public class VisuStressCommand : IStandardCommand
	{
		#region IStandardCommand Members
		#region ICommand Members
		/// <summary>
		/// Creates the batch arguments for this command
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		/// <summary>
		/// Gets the tooltip text for this command instance
		/// </summary>
		public string ToolTipText
		{
			get { return this.Description; }
		}

		/// <summary>
		/// Should return true to get the command visible
		/// </summary>
		/// <param name="bContextMenu">in case of context menu or drag and drop</param>
		public bool IsVisible(bool bContextMenu)
		{
			// Visible only outside context menus and only when a visual editor is open inside a
			// compound editor, which ExecuteBatch saves.
			return !bContextMenu && VisualCommandHelper.CurrentOpenVisualEditorWithinCompound != null;
		}

		/// <summary>
		/// Should return the large icon or null if none available
		/// </summary>
		public Icon LargeIcon
		{
			get { return null; }
		}

		/// <summary>
		/// Gets a description text of this command (inclusive mnemonic)
		/// </summary>
		public string Description
		{
			get { return "Command to add a visualization with 1000 elements, for tests only"; }
		}
		/// <summary>
		/// Gets the name of this menu or toolbar command (inclusive mnemonic)
		/// </summary>
		public string Name
		{
			get { return "TODO: Visualization stress"; }
		}
		/// <summary>
		/// Gets the enabled state of this command
		/// </summary>
		public bool Enabled
		{
			get { return true; }
		}

		#endregion

		#region ICommand ExecuteBatch..()
		/// <summary>
		/// Batch language command of this command
		/// </summary>
		static private readonly string[] BATCH_COMMAND = new string[] { "visual", "stresstest" };

		/// <summary>
		/// Gets the fixed batch language command for this command
		/// </summary>
		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		/// <summary>
		/// Executes the current instance of the command with the given batch arguments
		/// </summary>
		/// <param name="arguments">Arguments from the batch language execution</param>
		public void ExecuteBatch(string[] arguments)
		{
			// Environment.TickCount is in milliseconds; dividing the differences by 1000 gives
			// seconds. The first span covers only the 1000 additions, the second only the save, so
			// the order of the two reads matters.
			long start = Environment.TickCount;
			string[] sElem = VisualCommandHelper.GetAvailableElements();
			// The count of 1000 is the number of elements added in one run; it matches the figure
			// in Description.
			for (int i = 0; i < 1000; i++)
			{
				// Cycles through the available element types round-robin; with 7 types, i = 9
				// picks sElem[2]. An empty type list makes the modulo throw a
				// DivideByZeroException before anything is added.
				string sSelector = sElem[i % sElem.Length];
				VisualCommandHelper.AddVisualElement(sSelector);
			}
			long pLengthAdd = Environment.TickCount; 
			// Saves the editor only after all elements are added, so the save time is measured
			// separately from the add time.
			VisualCommandHelper.CurrentOpenVisualEditorWithinCompound.Save(true);
            SystemInstances.MessageService.Information(string.Format(
                "Duration of Visustress (s): {0}\nDuration of Save: {1}", (pLengthAdd - start) / (float)(1000.0), (Environment.TickCount - pLengthAdd) / (float)(1000.0)), "VisualEditor_VisuStress_Info");
		}

		#endregion

		#region IElementalCommand Members

		/// <summary>
		/// Is called if the command was added to the environment of the UI
		/// </summary>
		/// <remarks>
		/// The command should at this point do all initialising work to establish its basis for 
		/// further behaviour. It receives its arguments as attributes and can be integrated into 
		/// menus and toolbars.
		/// </remarks>
		public void AddedToUI()
		{
			// do nothing
		}
		/// <summary>
		/// should return the small icon or null if none available
		/// </summary>
		public Icon SmallIcon
		{
			get { return null; }
		}
		/// <summary>
		/// Will be executed if the command will be removed from UI environment
		/// </summary>
		public void RemovedFromUI()
		{
			// do nothing
		}

		#endregion

		#region ICategorizedCommand Members
		/// <summary>
		/// Returns the Id of the command category. Use the predefined <code>VisualEditorCommandCategory.Guid</code>
		/// as return value to let your command be sorted in the visual editor category.
		/// </summary>
		/// <seealso cref="PELTELOR.ElreVia.VisualEditor.VisualEditorCommandCategory"/>
		/// <seealso cref="PELTELOR.ElreVia.Core.Commands.ICategorizedCommand#Category"/>
		public Guid Category
		{
			get { return VisualEditorCommandCategory.Guid; }
		}
		#endregion

		#endregion
	}
	#endregion
}

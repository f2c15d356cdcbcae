using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trend
{
	/// <summary>
	/// Wizard for creating Trend Control elements.
	/// </summary>
	[TypeGuid("{543524B5-7950-4C6F-9589-E5913AE3D403}")]
	[AssociatedOnlineHelpTopic("core_Visualization.chm::/_visu_cmd_trend_insert_elements_for_controlling.htm")]
	public class TrendWizardCommand : AbstractWizardCommand, IStandardCommand, ICommand
	{
		/// <summary>Name of string member on visual elem.</summary>
		private const string TREND_DATERANGESELECTOR_INSTANCE_NAME = "m_AttachedElementInstances.m_sDateRangeSelectorInstanceName";
		/// <summary>Name of string member on visual elem.</summary>
		private const string TREND_TIMESELECTOR_INSTANCE_NAME = "m_AttachedElementInstances.m_sTimeSelectorInstanceName";
		/// <summary>Name of string member on visual elem.</summary>
		private const string TREND_LEGENDDISPLAYER_INSTANCE_NAME = "m_AttachedElementInstances.m_sLegendDisplayerInstanceName";

		/// <summary>
		/// Default height of the DateRangeSelector.
		/// </summary>
		private const short DATERANGESELECTOR_DEFAULT_HEIGHT = 45;
		/// <summary>
		/// Default height of the TimeSelector.
		/// </summary>
		private const short TIMESELECTOR_DEFAULT_HEIGHT = 30;
		/// <summary>
		/// Default width of the TimeSelector.
		/// </summary>
		private const short TIMESELECTOR_DEFAULT_WIDTH = 40;
		/// <summary>
		/// Default height of the LegendDisplayer.
		/// </summary>
		private const short LEGENDDISPLAYER_DEFAULT_HEIGHT = 20;

		/// <summary>
		/// Dictionary looking up the member name (value) on visual elem corresponding to a control element (key).
		/// </summary>
		private static Dictionary<TrendControlElement, string> s_htControlElement2VisualElemMember;

		/// <summary>
		/// static initializer.
		/// </summary>
		static TrendWizardCommand()
		{
			s_htControlElement2VisualElemMember = new Dictionary<TrendControlElement,string>();
			s_htControlElement2VisualElemMember.Add(TrendControlElement.DateRangeSelector, TREND_DATERANGESELECTOR_INSTANCE_NAME);
			s_htControlElement2VisualElemMember.Add(TrendControlElement.TimeSelector, TREND_TIMESELECTOR_INSTANCE_NAME);
			s_htControlElement2VisualElemMember.Add(TrendControlElement.LegendDisplayer, TREND_LEGENDDISPLAYER_INSTANCE_NAME);
		}

		/// <summary>
		/// Calculates the position of the element based on the location and returns it.
		/// </summary>
		/// <param name="tcegi">The generation info for element to be inserted/changed.</param>
		/// <param name="iElementWidth">The width of the element.</param>
		/// <param name="trendPosition">The position of the TrendControl.</param>
		/// <returns>the position of the element for insertion/change.</returns>
		private Rectangle CalculateElementPosition(TrendControlElementGenerationInfo tcegi, int iElementWidth, Rectangle trendPosition)
		{
			Rectangle elementPosition = Rectangle.Empty;
			switch (tcegi.m_location)
			{
				case AttachedElementLocation.Left:
					elementPosition = new Rectangle(trendPosition.X - iElementWidth, trendPosition.Y, iElementWidth, trendPosition.Height);
					break;
				case AttachedElementLocation.Right:
					elementPosition = new Rectangle(trendPosition.X + trendPosition.Width, trendPosition.Y, iElementWidth, trendPosition.Height);
					break;
			}

			// Any location other than Left or Right gives Rectangle.Empty.
			return elementPosition;
		}

		/// <summary>
		/// Calculates the position of the element based on the location and returns it.
		/// </summary>
		/// <param name="tcegi">The generation info for element to be inserted/changed.</param>
		/// <param name="iElementHeight">The height of the element.</param>
		/// <param name="trendPosition">The position of the TrendControl.</param>
		/// <param name="bInsertOtherElement">if true, another element will be created with the same parent, so the width 
		/// will be reduced to half of the TrendWidth and the element will be alligned to left or right.</param>
		/// <param name="iElementWidth">The width of the element.</param>
		/// <returns>the position of the element for insertion/change.</returns>
		private Rectangle CalculateElementPosition(TrendControlElementGenerationInfo tcegi, int iElementHeight, Rectangle trendPosition, bool bInsertOtherElement, out int iElementWidth)
		{
			Rectangle elementPosition = Rectangle.Empty;
			iElementWidth = trendPosition.Width;
			if (bInsertOtherElement)
			{
				// When the TimeSelector and the legend sit on the same side, each takes half of
				// the trend width. Integer division drops the remainder, so an odd width leaves
				// one pixel unused. Example: a width of 301 gives 150.
				iElementWidth = iElementWidth / 2;
			}
			switch (tcegi.m_location)
			{
				case AttachedElementLocation.AboveLeftAligned:
					elementPosition = new Rectangle(trendPosition.X, trendPosition.Y - iElementHeight, iElementWidth, iElementHeight);
					break;
				case AttachedElementLocation.AboveRightAligned:
					// The right-aligned variants keep the element's right edge on the trend's
					// right edge, so the two half-width elements end up side by side.
					elementPosition = new Rectangle(trendPosition.X + trendPosition.Width - iElementWidth, trendPosition.Y - iElementHeight, iElementWidth, iElementHeight);
					break;
				case AttachedElementLocation.BelowLeftAligned:
					elementPosition = new Rectangle(trendPosition.X, trendPosition.Y + trendPosition.Height, iElementWidth, iElementHeight);
					break;
				case AttachedElementLocation.BelowRightAligned:
					elementPosition = new Rectangle(trendPosition.X + trendPosition.Width - iElementWidth, trendPosition.Y + trendPosition.Height, iElementWidth, iElementHeight);
					break;
			}

			// Only the four aligned Above and Below locations are handled here. Any other location
			// gives Rectangle.Empty, but the width is still passed out through the out parameter.
			return elementPosition;
		}

		/// <summary>
		/// Gets the visual elem creator for the element to create/change.
		/// </summary>
		/// <param name="tcegi">The generation info.</param>
		/// <param name="allVisualElemsOfVisu">All visual elements of the currently edited visualization.</param>
		/// <param name="stAlreadyExistingInstanceName">The instance name of the element to change.</param>
		/// <returns>the IVisualElemCreator for the element to change/create.</returns>
		private IVisualElemCreator GetVisualElemCreator(TrendControlElementGenerationInfo tcegi, IVisualElemList allVisualElemsOfVisu, string stAlreadyExistingInstanceName)
		{
			IVisualElemCreatorFactory visualElemCreatorFactory = VisualElemCreatorFactory;
			IVisualElemCreator visualElemCreator = null;
			// A new element needs a fresh creator for its IEC type, while an existing one gets a
			// creator from the controller, looked up by its current instance name.
			if (tcegi.m_bInsert)
			{
				visualElemCreator = visualElemCreatorFactory.CreateInstance(tcegi.m_visuElement.IECTypeName);
			}
			else
			{
				visualElemCreator = TrendWizardController.GetVisualElemCreator(allVisualElemsOfVisu, visualElemCreatorFactory, stAlreadyExistingInstanceName);
			}
			return visualElemCreator;
		}

		/// <summary>
		/// Creates the visual element using the given creator.
		/// </summary>
		/// <param name="visualElemCreator">The IVisualElemCreator for the visual element to create.</param>
		/// <param name="tcegi">The generation info.</param>
		/// <param name="editor">The visual editor.</param>
		/// <param name="stAlreadyExistingInstanceName">The instance name of the element to change.</param>
		private void CreateVisualElement(IVisualElemCreator visualElemCreator, TrendControlElementGenerationInfo tcegi, VisualEditor editor, string stAlreadyExistingInstanceName)
		{
			IVisualElemCreator3 visualElemCreator3 = visualElemCreator as IVisualElemCreator3;
			if (visualElemCreator3 != null)
			{
				visualElemCreator3.EditorContext = editor.EditorContext;
			}
			IVisualElem visualElem = visualElemCreator.CreateVisualElement(tcegi.m_stInstanceName);
			if (tcegi.m_bInsert)
			{
				editor.AddVisualElement(null, visualElem, false, tcegi.m_stInstanceName);
			}
			else
			{
				// FindVisualElem sets the index. If it leaves the index at 0, the element at that
				// index is overwritten.
				int iIndexOfVisualElem = 0;
				IVisualElem oldVisualElem = TrendWizardController.FindVisualElem(editor.CurrentVisualElemList, stAlreadyExistingInstanceName, out iIndexOfVisualElem);

				// Copying the Id means the replacement keeps the identity of the element it stands
				// in for, instead of counting as a new one.
				if (oldVisualElem is IVisualElem6 && visualElem is IVisualElem6)
				{
					((IVisualElem6)visualElem).Id = ((IVisualElem6)oldVisualElem).Id;
				}

				// The new element takes the old one's slot in the list, so its z-order stays the
				// same and no duplicate is left behind.
				editor.CurrentVisualElemList[iIndexOfVisualElem] = visualElem;
			}
		}

		/// <summary>
		/// Creates the DateRangeSelector.
		/// </summary>
		/// <param name="tcegi">The generation info.</param>
		/// <param name="editor">The visual editor.</param>
		/// <param name="trendPosition">The position of the TrendControl.</param>
		/// <param name="stTrendInstanceName">The instance name of the TrendControl.</param>
		/// <param name="stAlreadyExistingInstanceName">The instance name of the element to change.</param>
		private void CreateDateRangeSelector(TrendControlElementGenerationInfo tcegi, VisualEditor editor, Rectangle trendPosition, 
			string stTrendInstanceName, string stAlreadyExistingInstanceName)
		{
			IVisualElemCreator visualElemCreator = GetVisualElemCreator(tcegi, editor.CurrentVisualElemList, stAlreadyExistingInstanceName);
			// A direct cast: the creator for this element must implement
			// IDateRangeSelectorCreator, or an InvalidCastException is thrown.
			IDateRangeSelectorCreator dateRangeSelectorCreator = (IDateRangeSelectorCreator)visualElemCreator;

			//setting parameters for the wizard
			Rectangle dateRangeSelectorPosition = Rectangle.Empty;
			switch (tcegi.m_location)
			{
				case AttachedElementLocation.Above:
					// The extra 1 leaves a one-pixel gap between the picker and the trend.
					// Example: a trend at Y = 100 puts a 45-high picker at Y = 54.
					dateRangeSelectorPosition = new Rectangle(trendPosition.X, trendPosition.Y - DATERANGESELECTOR_DEFAULT_HEIGHT - 1, trendPosition.Width, DATERANGESELECTOR_DEFAULT_HEIGHT);
					break;
				case AttachedElementLocation.Below:
					dateRangeSelectorPosition = new Rectangle(trendPosition.X, trendPosition.Y + trendPosition.Height + 1, trendPosition.Width, DATERANGESELECTOR_DEFAULT_HEIGHT);
					break;
			}
			dateRangeSelectorCreator.Position = dateRangeSelectorPosition;
			dateRangeSelectorCreator.Resolution = VisuEnumResolution.Seconds;
			dateRangeSelectorCreator.AttachedElementInstanceName = stTrendInstanceName;
			dateRangeSelectorCreator.SetFont(new Font("Arial", 10.0f, FontStyle.Regular), Color.Black);

			CreateVisualElement(visualElemCreator, tcegi, editor, stAlreadyExistingInstanceName);
		}

		/// <summary>
		/// Creates the TimeSelector.
		/// </summary>
		/// <param name="tcegi">The generation info.</param>
		/// <param name="editor">The visual editor.</param>
		/// <param name="trendPosition">The position of the TrendControl.</param>
		/// <param name="stTrendInstanceName">The instance name of the TrendControl.</param>
		/// <param name="bInsertLegendDisplayer">if true a legend displayer is inserted.</param>
		/// <param name="stAlreadyExistingInstanceName">The instance name of the element to change.</param>
		private void CreateTimeSelector(TrendControlElementGenerationInfo tcegi, VisualEditor editor, Rectangle trendPosition, 
			string stTrendInstanceName, bool bInsertLegendDisplayer, string stAlreadyExistingInstanceName)
		{
			IVisualElemCreator visualElemCreator = GetVisualElemCreator(tcegi, editor.CurrentVisualElemList, stAlreadyExistingInstanceName);
			ITimeSelectorCreator timeSelectorCreator = (ITimeSelectorCreator)visualElemCreator;
			ITimeSelectorCreator2 timeSelectorCreator2 = timeSelectorCreator as ITimeSelectorCreator2;

			Rectangle timeSelectorPosition = Rectangle.Empty;
			if (AttachedElementLocation.Left == tcegi.m_location || AttachedElementLocation.Right == tcegi.m_location)
			{
				timeSelectorPosition = CalculateElementPosition(tcegi, TIMESELECTOR_DEFAULT_WIDTH, trendPosition);
				if (timeSelectorCreator2 != null)
				{
					timeSelectorCreator2.Orientation = EElementOrientation.Vertical;
				}
			}
			else
			{
				int iTimeSelectorWidth = 0;
				timeSelectorPosition = CalculateElementPosition(tcegi, TIMESELECTOR_DEFAULT_HEIGHT, trendPosition, bInsertLegendDisplayer, out iTimeSelectorWidth);
			}

			timeSelectorCreator.Position = timeSelectorPosition;
			timeSelectorCreator.Text = "Zoom:";
			timeSelectorCreator.Resolution = VisuEnumResolution.Seconds;
			// Six zoom spans in ascending order; the unit of these values is given by the
			// Resolution set on the line above, and the TimeSelector offers them as its choices.
			timeSelectorCreator.Times = new long[] { 1000000L, 10000000L, 30000000L, 60000000L, 600000000L, 1800000000L };
			timeSelectorCreator.AttachedElementInstanceName = stTrendInstanceName;

			CreateVisualElement(visualElemCreator, tcegi, editor, stAlreadyExistingInstanceName);
		}

		/// <summary>
		/// Creates the LegendDisplayer.
		/// </summary>
		/// <param name="tcegi">The generation info.</param>
		/// <param name="editor">The visual editor.</param>
		/// <param name="trendPosition">The position of the TrendControl.</param>
		/// <param name="iCountVariables">The number of variables in the trend.</param>
		/// <param name="bInsertTimeSelector">if true a TimeSelector is inserted.</param>
		/// <param name="stAlreadyExistingInstanceName">The instance name of the element to change.</param>
		private void CreateLegendDisplayer(TrendControlElementGenerationInfo tcegi, VisualEditor editor, Rectangle trendPosition, 
			int iCountVariables, bool bInsertTimeSelector, string stAlreadyExistingInstanceName)
		{
			IVisualElemCreator visualElemCreator = GetVisualElemCreator(tcegi, editor.CurrentVisualElemList, stAlreadyExistingInstanceName);
			ILegendDisplayerCreator legendDisplayerCreator = (ILegendDisplayerCreator)visualElemCreator;

			short iLegendDisplayerWidth = 125;
			Rectangle legendDisplayerPosition = Rectangle.Empty;
			int iMaxColumns = 0;
			int iMaxRows = 0;
			if (AttachedElementLocation.Left == tcegi.m_location || AttachedElementLocation.Right == tcegi.m_location)
			{
				legendDisplayerPosition = CalculateElementPosition(tcegi, iLegendDisplayerWidth, trendPosition);
				iMaxColumns = 1;
				// A vertical legend has a single column, and its row count is however many 20-high
				// rows fit in the trend height. Example: a height of 210 gives 10 rows.
				iMaxRows = trendPosition.Height / 20;
			}
			else
			{
				int iNewLegendDisplayerWidth = 0;
				// Called with a height of zero only to obtain the width the legend may use (the
				// whole trend width, or half of it when a TimeSelector shares that side). The
				// rectangle it returns is discarded.
				CalculateElementPosition(tcegi, 0, trendPosition, bInsertTimeSelector, out iNewLegendDisplayerWidth);
				// One legend box is 125 wide, so the columns are however many whole boxes fit in
				// the available width, and never fewer than one. Example: a 600 wide trend shared
				// with a TimeSelector gives 300 / 125 = 2 columns.
				iMaxColumns = Math.Max	(1, iNewLegendDisplayerWidth / iLegendDisplayerWidth); //legend displayer too small for one legend box
				// Rows are rounded up so every variable gets a box. Example: 5 variables in 2
				// columns need 3 rows, so the element becomes 3 * 20 = 60 high.
				iMaxRows = (int)Math.Ceiling((double)iCountVariables / (double)iMaxColumns);
				// Called a second time, now with the real height, to place the legend. Each row
				// takes 20, the same step used for iMaxRows on the left and right sides.
				legendDisplayerPosition = CalculateElementPosition(tcegi, iMaxRows * 20, trendPosition, bInsertTimeSelector, out iNewLegendDisplayerWidth);
			}
			legendDisplayerCreator.Position = legendDisplayerPosition;
			// The casts to ushort do not check their range, so they depend on the row and column
			// counts being non-negative and small.
			legendDisplayerCreator.MaxNumberOfColumns = (ushort)iMaxColumns;
			legendDisplayerCreator.MaxNumberOfRows = (ushort)iMaxRows;

			CreateVisualElement(visualElemCreator, tcegi, editor, stAlreadyExistingInstanceName);
		}

		/// <summary>
		/// Retrieves the function block linked to the given instance name.
		/// </summary>
		/// <param name="stInstanceName">The instance name.</param>
		/// <param name="editor">The visual editor containing the element with the given instance name.</param>
		/// <returns>the instance's function block name, null if no FB parameter is given.</returns>
		private string GetFbName(string stInstanceName, VisualEditor editor)
		{
			string stFbName = null;
			int iIndexOfVisualElem = 0;
			IVisualElem visualElem = null;
			// A null or empty name means no element is attached, and the result is null.
			if (!string.IsNullOrEmpty(stInstanceName))
			{
				visualElem = TrendWizardController.FindVisualElem(editor.CurrentVisualElemList, stInstanceName, out iIndexOfVisualElem);
				if (visualElem != null)
				{
					stFbName = visualElem.TypeName;
				}
			}
			return stFbName;
		}
		#region Implementation of ICommand

		/// <summary>
		/// This command is visible when a trend is currently selected.
		/// </summary>
		/// <seealso cref="ICommand"/>
		public bool IsVisible(
			bool bContextMenu)
		{
			VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			if (visualEditor == null)
			{
				return false;
			}

			int iIndexOfVisualElem = 0;
			IVisualElem8 visualElem = visualEditor.GetCurrentlySelectedTrend(out iIndexOfVisualElem);
			return null != visualElem;
		}

		#endregion
		#region Properties

		/// <summary>
		/// Gets the large icon for the command.  If the command does not provide a large icon,
		/// this method should return NULL.
		/// </summary>
		/// <seealso cref="ICommand"/>
		public Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		/// <summary>
		/// Gets the description describing in more detail what the command is about.
		/// </summary>
		/// <seealso cref="ICommand"/>
		public string Description
		{
			get
			{
				return ToolTipText;
			}
		}

		/// <summary>
		/// Gets the name of the command.
		/// If the application should use the command's default text, this method should return an empty string.
		/// ToolTipText, Description and Name should do the same thing for most cases. But
		/// there are situations where using the same text could be confusing.
		/// For example in a contextmenu it is possible to display a command with Name "<New>",
		/// ToolTipText "New element" and Description "Creates a new element". In this case the 
		/// same command is used in the toolbar with ToolTipText "New element".
		/// </summary>
		/// <seealso cref="ICommand"/>
		public string Name
		{
			get
			{
				return Strings.TrendWizard_Name;
			}
		}

		/// <summary>
		/// Gets the text which is presented to the user as a tooltip.
		/// </summary>
		/// <seealso cref="ICommand"/>
		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}

		/// <summary>
		/// Gets the small icon for the command.  If the command does not provide a small icon,
		/// this method should return NULL.
		/// </summary>
		/// <seealso cref="ICommand"/>
		public Icon SmallIcon
		{
			get
			{
				return Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.TrendWizardSmall.ico");
			}                       
		}

		#endregion

		/// <summary>
		/// Array containing just two strings denoting the execution location of this command through batch.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "visual", "trendwizard" };

		public void ExecuteBatch(string[] arguments)
		{
			VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			if (visualEditor == null)
			{
				return;
			}
			// The editor is saved before any change is made, and GetObjectToModify is called so
			// that the elements can then be edited.
			visualEditor.Save(true);

			visualEditor.GetObjectToModify();
			bool bChangedEditor = false;

			int iIndexOfVisualElem = 0;
			IVisualElem8 visualElem = visualEditor.GetCurrentlySelectedTrend(out iIndexOfVisualElem);
			if (visualEditor != null && visualElem != null)
			{
				TrendControlElements tce = new TrendControlElements();
				// The instance names already stored on the trend show whether each helper exists,
				// so the dialog can offer to change it instead of inserting a new one.
				tce.m_stDateRangeSelectorInstanceName = GetVisualElemMemberStringValue(visualElem, TREND_DATERANGESELECTOR_INSTANCE_NAME);
				tce.m_stTimeSelectorInstanceName = GetVisualElemMemberStringValue(visualElem, TREND_TIMESELECTOR_INSTANCE_NAME);
				tce.m_stLegendDisplayerInstanceName = GetVisualElemMemberStringValue(visualElem, TREND_LEGENDDISPLAYER_INSTANCE_NAME);
				tce.m_stDateRangeSelectorFbName = GetFbName(tce.m_stDateRangeSelectorInstanceName, visualEditor);
				tce.m_stTimeSelectorFbName = GetFbName(tce.m_stTimeSelectorInstanceName, visualEditor);
				tce.m_stLegendDisplayerFbName = GetFbName(tce.m_stLegendDisplayerInstanceName, visualEditor);

				// Position values are read as short and widened into the Rectangle that all of the
				// layout math works from.
				short iTrendX = GetVisualElemMemberShortValue(visualElem, "m_StaticPosition.iX");
				short iTrendY = GetVisualElemMemberShortValue(visualElem, "m_StaticPosition.iY");
				short iTrendHeight = GetVisualElemMemberShortValue(visualElem, "m_StaticPosition.iHeight");
				short iTrendWidth = GetVisualElemMemberShortValue(visualElem, "m_StaticPosition.iWidth");
				Rectangle trendPosition = new Rectangle(iTrendX, iTrendY, iTrendWidth, iTrendHeight);

				TrendWizardView twv = new TrendWizardView(tce, iIndexOfVisualElem, visualEditor.CurrentVisualElemList, VisualElemCreatorFactory, trendPosition);
				DialogResult result = twv.ShowDialog(visualEditor);

				// GenerationInfo is read before Dispose, so the dialog's result is not taken from
				// a disposed object.
				ICollection<TrendControlElementGenerationInfo> tcegis = twv.GenerationInfo;
				twv.Dispose();

				if (DialogResult.OK == result)
				{
					//count the variables for the legend displayer
					int iCountVariables = 2;
					IVisualElemMember elem = visualElem.GetVisualElemMember("Trace");
					ITraceMgrPacketContainer packetContainer = null;
					if (elem != null && elem.Value != null)
					{
						packetContainer = elem.Value as ITraceMgrPacketContainer;
					}
					if (packetContainer != null)
					{
						ITraceMgrVariable[] variables = packetContainer.Packet.Variables;
						if (variables != null && variables.Length > 0)
						{
							iCountVariables = variables.Length;
						}
					}

					// Both flags are collected before anything is created, because each element's
					// width depends on whether the other will share its side. Otherwise the one
					// handled first would take the full width.
					bool bInsertTimeSelector = false;
					bool bInsertLegendDisplayer = false;
					foreach (TrendControlElementGenerationInfo tcegi in tcegis)
					{
						TrendControlElement controlElement = tcegi.m_ControlElement;
						switch (controlElement)
						{
							case TrendControlElement.TimeSelector:
								bInsertTimeSelector = true;
								break;
							case TrendControlElement.LegendDisplayer:
								bInsertLegendDisplayer = true;
								break;
						}
					}

					// All inserts and replacements are grouped into one compound action, so a
					// single undo reverts the whole wizard run.
					IUndoManager undoManager = visualEditor.UndoManager;

					try
					{
						if (undoManager != null)
						{
							undoManager.BeginCompoundAction("TrendWizard");
						}


						foreach (TrendControlElementGenerationInfo tcegi in tcegis)
						{
							string stVisuElemMemberName = null;
							if (s_htControlElement2VisualElemMember.TryGetValue(tcegi.m_ControlElement, out stVisuElemMemberName))
							{
								// The new instance name is written to the trend before the element
								// is built, so the trend and its helper refer to each other.
								SetVisualElemMemberValue(visualElem, stVisuElemMemberName, tcegi.m_stInstanceName);
							}
							switch (tcegi.m_ControlElement)
							{
								case TrendControlElement.DateRangeSelector:
									CreateDateRangeSelector(tcegi, visualEditor, trendPosition, visualElem.InstanceName, tce.m_stDateRangeSelectorInstanceName);
									break;
								case TrendControlElement.TimeSelector:
									CreateTimeSelector(tcegi, visualEditor, trendPosition, visualElem.InstanceName, bInsertLegendDisplayer, tce.m_stTimeSelectorInstanceName);
									break;
								case TrendControlElement.LegendDisplayer:
									CreateLegendDisplayer(tcegi, visualEditor, trendPosition, iCountVariables, bInsertTimeSelector, tce.m_stLegendDisplayerInstanceName);
									break;
							}
						}
					}
					finally
					{
						if (undoManager != null)
						{
							undoManager.EndCompoundAction();
						}
					}

					bChangedEditor = true; //the visual editor has to be updated
				}
			}

			// The editor is saved in every case, but it is only redrawn when the dialog was
			// confirmed.
			visualEditor.Save(bChangedEditor);
			if (bChangedEditor)
			{
				visualEditor.UpdateAndInvalidate();
			}
		}

		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}
	}
}

/*
 * Builds the trend wizard's table of three attachable control elements and decides whether its OK
 * button may be used. Initialize fills in default instance names and checks which named elements
 * already exist in the visualization and where they sit relative to the trend rectangle. It then
 * creates the table model, subscribes to its change event, hands the model to the listener and
 * validates. Each later table change reruns Validate, which reports at most one error or warning
 * and sets OK enablement. Ok converts the selected rows into generation infos, using the existence
 * set recorded by Initialize. Initialize must run before Validate or Ok, since both read
 * _tableModel.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
using PELTELOR.ElreVia.VisualElem;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trend
{
	/* ******************************************************************
	 * Class TrendWizardController																				*
	 * ****************************************************************** 
	 * Part of MVC.
	 * ******************************************************************/
	internal sealed class TrendWizardController : ITrendWizardViewListener
	{
		/* ******************************************************************
		 * Private fields
		 * ******************************************************************/
		private TrendWizardTreeTableModel _tableModel;
		/// <summary>
		/// Keys are the control elements whose instance name matched an existing visual element
		/// with a resolvable location; values are always null. Ok only tests for a key's presence.
		/// </summary>
		private Dictionary<TrendControlElement, object> _htAlreadyExistingElements;
		/// <summary>
		/// Receives the table model, the error or warning text and the OK enablement.
		/// </summary>
		private ITrendWizardModelListener _trendWizardModelListener;

		/* ******************************************************************
		 * Constructors
		 * ******************************************************************/
		internal TrendWizardController( ITrendWizardModelListener trendWizardModelListener )
		{
			_trendWizardModelListener = trendWizardModelListener;
		}

		/* ******************************************************************
		 * Internal members
		 *******************************************************************/
		#region --- internal members ---

		internal static IVisualElem FindVisualElem( IVisualElemList allVisualElemsOfVisu, string stElementInstanceName, 
			out int i )
		{
			// This is a linear scan comparing InstanceName exactly and case-sensitively. It
			// returns the first match with i set to its index. With no match it returns null and
			// leaves i equal to the list count. Example: names [A, B, B] searched for "B" return
			// the element at index 1 with i = 1.
			IVisualElem visuElementRet = null;
			bool bFound = false;
			i = 0;
			int iCount = allVisualElemsOfVisu.Count;
			while ( !bFound && (i < iCount) )
			{
				if ( allVisualElemsOfVisu[i].InstanceName.Equals( stElementInstanceName ) )
				{
					bFound = true;
					visuElementRet = allVisualElemsOfVisu[i];
				}
				else
				{
					i++;
				}
			}

			return visuElementRet;
		}

		internal static IVisualElemCreator GetVisualElemCreator( IVisualElemList allVisualElemsOfVisu, 
			IVisualElemCreatorFactory visualElemCreatorFactory,
			string stElementInstanceName )
		{
			// The result is null when no element has the name; otherwise it is whatever the
			// factory creates for the first matching element. The index from FindVisualElem is not
			// used.
			IVisualElemCreator visuElementCreatorRet = null;
			
			int i = 0;
			IVisualElem visuElement = FindVisualElem( allVisualElemsOfVisu, stElementInstanceName, out i );
			if ( visuElement != null )
			{
				visuElementCreatorRet = visualElemCreatorFactory.CreateInstance( visuElement );
			}

			return visuElementCreatorRet;
		}

		#endregion

		/* ******************************************************************
		 * Private members
		 * ******************************************************************/
		#region --- private members ---

		private void Validate()
		{
			// Only selected editable nodes are examined, so unselected rows never cause an error
			// or a warning.
			TrendWizardTreeTableNode[] nodes = _tableModel.EditableNodes;
			bool isSomeElementSelected = false;
			bool isDateRangeSelectorSelected = false;
			bool isNoLocationDefined = false;
			bool isEmptyInstanceNameFound = false;
			bool isDuplicateInstanceNameFound = false;
			// This is used as a set of instance names. Add throws ArgumentException on a repeated
			// key, and that is how duplicates are detected. The default string comparer is
			// case-sensitive, so "Legend" and "legend" do not count as duplicates.
			Dictionary<string, object> hashtable = new Dictionary<string, object>();
			List<AttachedElementLocation> locations = new List<AttachedElementLocation>();

			for ( int i = 0; i < nodes.Length; i++ )
			{
				if ( nodes[i].Selected )
				{
					isSomeElementSelected = true;

					// Every selected node's location is collected, including Undefined ones,
					// before the overlap check runs.
					locations.Add( nodes[i].Location );
				
					if ( TrendControlElement.DateRangeSelector == nodes[i].TrendControlElement )
					{
						isDateRangeSelectorSelected = true;
					}

					if ( AttachedElementLocation.Undefined == nodes[i].Location )
					{
						isNoLocationDefined = true;
					}

					if ( String.IsNullOrEmpty( nodes[i].InstanceName ) )
					{
						isEmptyInstanceNameFound = true;
					}
					else
					{
						try
						{
							hashtable.Add( nodes[i].InstanceName, null );
						}
						catch ( System.ArgumentException )
						{
							isDuplicateInstanceNameFound = true;
						}
					}
				}
			}

			// With nothing selected, isValid starts false and stError stays null, so OK is
			// disabled with no message.
			bool isValid = isSomeElementSelected;
			string stError = null;
			
			// Checks run in a fixed priority order: overlap, undefined location, empty name,
			// duplicate name. The first failing check sets the message, and the later ones are
			// skipped because isValid is already false.
			if ( isValid )
			{
				if ( AttachedElementLocationHelper.IsOverlapping( locations ) )
				{
					stError = Strings.OverlappingLocations_Error;
					isValid = false;
				}
			}
			
			if ( isValid )
			{
				if ( isNoLocationDefined )
				{
					stError = Strings.UndefinedLocation_Error;
					isValid = false;
				}
			}

			if ( isValid )
			{
				if ( isEmptyInstanceNameFound )
				{
					stError = Strings.EmptyInstanceNameFound_Error;
					isValid = false;
				}
			}

			if ( isValid )
			{
				if ( isDuplicateInstanceNameFound )
				{
					stError = Strings.DuplicateInstanceNameFound_Error;
					isValid = false;
				}
			}

			// A missing date-range selector only produces a warning, so OK stays enabled while the
			// text is shown.
			if ( isValid && !isDateRangeSelectorSelected )
			{
				stError = Strings.NoDateRangeSelector_Warning;
			}

			// ShowError receives null when every check passes and a date-range selector is
			// selected.
			_trendWizardModelListener.ShowError( stError );
			_trendWizardModelListener.SetOkEnabled( isValid );
		}

		/// <summary>
		/// Subscribed to TrendWizardChanged in Initialize, so each change the table model raises
		/// triggers revalidation.
		/// </summary>
		private void OnTableModelChanged()
		{
			Validate();
		}

		private AttachedElementLocationDescription DetermineExistingLocation( IVisualElemList allVisualElemsOfVisu, 
			IVisualElemCreatorFactory visualElemCreatorFactory,
			string stElementInstanceName, Rectangle trendPosition, AttachedElementLocationDescription[] possibleElementLocations )
		{
			// The result is null when no element has the name or when its creator is not an
			// ISimpleRectangularElementCreator. Otherwise the element's rectangle is classified
			// against the trend rectangle, and the matching entry among the allowed descriptions
			// is returned. Initialize treats a null result as "not existing" and keeps its default
			// location.
			AttachedElementLocationDescription descriptionRet = null;
			IVisualElemCreator creator = GetVisualElemCreator( allVisualElemsOfVisu, visualElemCreatorFactory,
				stElementInstanceName );
			
			if ( creator != null )
			{
				ISimpleRectangularElementCreator elementCreator = creator as ISimpleRectangularElementCreator;
				if ( elementCreator != null )
				{
					Rectangle elementPosition = elementCreator.Position;
					AttachedElementLocation location = AttachedElementLocationHelper.DetermineLocation( trendPosition, elementPosition );
					descriptionRet = AttachedElementLocationHelper.FindLocation( location, possibleElementLocations );
				}
			}

			return descriptionRet;
		}

		private VisualElementDescription FindVisualElementDescription( ICollection<VisualElementDescription> possibleElements, string stFbName )
		{
			// A null or empty collection yields null.
			if ( (possibleElements == null) || (possibleElements.Count == 0) )
			{
				return null;
			}

			// Returns the first description whose IECTypeName equals stFbName ignoring case,
			// otherwise the first element in enumeration order. Example: [Std, Ext] with "ext"
			// gives Ext, and with "Other" gives Std.
			bool isFirst = true;
			VisualElementDescription firstElement = null;
			foreach ( VisualElementDescription element in possibleElements )
			{
				if ( isFirst )
				{
					firstElement = element;
					isFirst = false;
				}

				if ( element.IECTypeName.Equals( stFbName, StringComparison.OrdinalIgnoreCase ) )
				{
					return element;
				}
			}

			return firstElement;
		}

		#endregion

		/* ******************************************************************
		 * ITrendWizardViewListener Members
		 * ******************************************************************/
		#region --- ITrendWizardViewListener Members ---

		public void Initialize( TrendControlElements trendControlElements, int iIndexOfTrendWithinAllTrends,
			IVisualElemList allVisualElemsOfVisu, IVisualElemCreatorFactory visualElemCreatorFactory, Rectangle trendPosition )
		{
			// Recreated on every call so existence flags from a previous initialization do not
			// carry over into Ok.
			_htAlreadyExistingElements = new Dictionary<TrendControlElement,object>();

			AttachedElementLocationDescription above = AttachedElementLocationDescription.CreateInstance( AttachedElementLocation.Above );
			AttachedElementLocationDescription below = AttachedElementLocationDescription.CreateInstance( AttachedElementLocation.Below );
			AttachedElementLocationDescription aboveLeftAligned = AttachedElementLocationDescription.CreateInstance( AttachedElementLocation.AboveLeftAligned );
			AttachedElementLocationDescription aboveRightAligned = AttachedElementLocationDescription.CreateInstance( AttachedElementLocation.AboveRightAligned );
			AttachedElementLocationDescription belowLeftAligned = AttachedElementLocationDescription.CreateInstance( AttachedElementLocation.BelowLeftAligned );
			AttachedElementLocationDescription belowRightAligned = AttachedElementLocationDescription.CreateInstance( AttachedElementLocation.BelowRightAligned );
			AttachedElementLocationDescription locationLeft = AttachedElementLocationDescription.CreateInstance( AttachedElementLocation.Left );
			AttachedElementLocationDescription locationRight = AttachedElementLocationDescription.CreateInstance( AttachedElementLocation.Right );

			// The date-range selector may only go above or below the trend; the time selector and
			// legend share the six aligned and side positions.
			AttachedElementLocationDescription[] possibleDateRangeSelectorLocations = new AttachedElementLocationDescription[] 
				{ above, below };
			AttachedElementLocationDescription[] possibleOtherLocations = new AttachedElementLocationDescription[] 
				{ aboveLeftAligned, aboveRightAligned, belowLeftAligned, belowRightAligned, locationLeft, locationRight };

			// These defaults apply when an element is new or when its existing location cannot be
			// resolved.
			AttachedElementLocationDescription locationDateRangeSelector = below;
			AttachedElementLocationDescription locationTimeSelector = aboveLeftAligned;
			AttachedElementLocationDescription locationLegendDisplayer = aboveRightAligned;
			
			AttachedElementLocationDescription locationDescription = null;
			// The three candidate type collections are looked up by interface name; they also feed
			// the table model's type combo lists.
			ICollection<VisualElementDescription> dateRangeSelectorElements = VisualElementDescription.GetVisualElementsImplementingInterface( "IDateRangeSelector" );
			ICollection<VisualElementDescription> timeSelectorElements = VisualElementDescription.GetVisualElementsImplementingInterface( "ITimeSelector" );
			ICollection<VisualElementDescription> legendDisplayerElements = VisualElementDescription.GetVisualElementsImplementingInterface( "ILegendDisplayer" );

			// The preselected type comes from the stored function block name, falling back to the
			// first available type.
			VisualElementDescription selectedDateRangeSelector = FindVisualElementDescription( dateRangeSelectorElements, trendControlElements.m_stDateRangeSelectorFbName );
			VisualElementDescription selectedTimeSelector = FindVisualElementDescription( timeSelectorElements, trendControlElements.m_stTimeSelectorFbName );
			VisualElementDescription selectedLegendDisplayer = FindVisualElementDescription( legendDisplayerElements, trendControlElements.m_stLegendDisplayerFbName );

			// determine Instance Names and locations:
			if ( String.IsNullOrEmpty( trendControlElements.m_stDateRangeSelectorInstanceName ) )
			{
				// An empty name means no element yet, so a default name is built from the trend
				// index without any existence lookup. Example: index 2 gives
				// "Trend2DateRangeSelector".
				trendControlElements.m_stDateRangeSelectorInstanceName = String.Format( "Trend{0}DateRangeSelector", iIndexOfTrendWithinAllTrends );
			}
			else
			{
				// A non-empty name is looked up in the visualization. Only if a location resolves
				// is the element marked existing and its detected location used. A name with no
				// match keeps the default location and will be inserted by Ok.
				locationDescription = DetermineExistingLocation( allVisualElemsOfVisu, visualElemCreatorFactory, trendControlElements.m_stDateRangeSelectorInstanceName, 
					trendPosition, possibleDateRangeSelectorLocations );
				if ( locationDescription != null )
				{
					_htAlreadyExistingElements.Add( TrendControlElement.DateRangeSelector, null );

					locationDateRangeSelector = locationDescription;
				}
			}
			
			// Same handling as the date-range selector, but using the six shared locations and the
			// "Trend{n}TimeSelector" default.
			if ( String.IsNullOrEmpty( trendControlElements.m_stTimeSelectorInstanceName ) )
			{
				trendControlElements.m_stTimeSelectorInstanceName = String.Format( "Trend{0}TimeSelector", iIndexOfTrendWithinAllTrends );
			}
			else
			{
				locationDescription = DetermineExistingLocation( allVisualElemsOfVisu, visualElemCreatorFactory, trendControlElements.m_stTimeSelectorInstanceName, 
					trendPosition, possibleOtherLocations );
				if ( locationDescription != null )
				{
					_htAlreadyExistingElements.Add( TrendControlElement.TimeSelector, null );

					locationTimeSelector = locationDescription;
				}
			}

			// Same handling again for the legend, with the "Trend{n}Legend" default name.
			if ( String.IsNullOrEmpty( trendControlElements.m_stLegendDisplayerInstanceName ) )
			{
				trendControlElements.m_stLegendDisplayerInstanceName = String.Format( "Trend{0}Legend", iIndexOfTrendWithinAllTrends );
			}
			else
			{
				locationDescription = DetermineExistingLocation( allVisualElemsOfVisu, visualElemCreatorFactory, trendControlElements.m_stLegendDisplayerInstanceName, 
					trendPosition, possibleOtherLocations );
				if ( locationDescription != null )
				{
					_htAlreadyExistingElements.Add( TrendControlElement.LegendDisplayer, null );

					locationLegendDisplayer = locationDescription;
				}
			}

			// initialize table model:
			_tableModel = new TrendWizardTreeTableModel( possibleDateRangeSelectorLocations, possibleOtherLocations, dateRangeSelectorElements, 
				timeSelectorElements, legendDisplayerElements );
			// Routes every TrendWizardChanged raised by the model to Validate.
			_tableModel.TrendWizardChanged += new TrendWizardTreeTableModel.TrendWizardEventHandler( OnTableModelChanged );
			// Rows are added in a fixed order: date-range selector, time selector, legend
			// displayer.
			_tableModel.AddNode( new TrendWizardTreeTableNode( _tableModel, true, TrendControlElement.DateRangeSelector, Strings.DateRangeSelector_Text, 
				trendControlElements.m_stDateRangeSelectorInstanceName, selectedDateRangeSelector, locationDateRangeSelector ) );
			_tableModel.AddNode( new TrendWizardTreeTableNode( _tableModel, true, TrendControlElement.TimeSelector, Strings.TimeSelector_Text, 
				trendControlElements.m_stTimeSelectorInstanceName, selectedTimeSelector, locationTimeSelector ) );
			_tableModel.AddNode( new TrendWizardTreeTableNode( _tableModel, true, TrendControlElement.LegendDisplayer, Strings.LegendDisplayer_Text, 
				trendControlElements.m_stLegendDisplayerInstanceName, selectedLegendDisplayer, locationLegendDisplayer ) );

			// inform model listener:
			_trendWizardModelListener.SetTableModel( _tableModel );
			
			// validate:
			Validate();
		}

		public void Ok( out ICollection<TrendControlElementGenerationInfo> generationInfo )
		{
			// Creates one entry per selected editable node. With nothing selected, the collection
			// is empty.
			generationInfo = new List<TrendControlElementGenerationInfo>();

			TrendWizardTreeTableNode[] nodes = _tableModel.EditableNodes;
			for ( int i = 0; i < nodes.Length; i++ )
			{
				if ( nodes[i].Selected )
				{
					TrendControlElementGenerationInfo genInfo = new TrendControlElementGenerationInfo();
					genInfo.m_ControlElement = nodes[i].TrendControlElement;
					genInfo.m_location = nodes[i].Location;
					genInfo.m_visuElement = nodes[i].VisuElement;
					genInfo.m_stInstanceName = nodes[i].InstanceName;
					object o = null;
					// m_bInsert is true unless Initialize recorded this control element as already
					// present in the visualization.
					genInfo.m_bInsert = !_htAlreadyExistingElements.TryGetValue( nodes[i].TrendControlElement, out o );

					generationInfo.Add( genInfo );
				}
			}
		}

		#endregion
	}
}

/*
 * Table model for the trend wizard with five columns: selection checkbox, element label, location
 * combo, element type combo and instance name; the controller adds the rows. It acts as the item
 * provider for the location and type combo editors, choosing among lists built once in the
 * constructor according to each row's control element. EditableNodes flattens the tree one level
 * so that rows with children are replaced by their children. RaiseTrendWizardChanged fires the
 * parameterless event the controller uses to revalidate. Two nested renderers paint rows that have
 * child nodes in light gray, and the label renderer draws unselected leaf text in dark gray.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trend
{
	public sealed class TrendWizardTreeTableModel : AbstractTreeTableModel, IElementLocationProvider, IVisualElementDescriptionProvider
	{
		/* ******************************************************************
		 * Private fields
		 * ******************************************************************/
		private List<IconComboBoxItem> _lstLoactionDateRangeSelector;
		/// <summary>
		/// These lists, like the date-range location list above, are built once in the constructor.
		/// The provider methods return the same list instances on every call.
		/// </summary>
		private List<IconComboBoxItem> _lstLocationOther;
		private List<IconComboBoxItem> _lstElementsDateRangeSelector;
		private List<IconComboBoxItem> _lstElementsTimeSelector;
		private List<IconComboBoxItem> _lstElementsLegendDisplayer;

		/* ******************************************************************
		 * Private members: CreateIconComboBoxItemList
		 * ******************************************************************/
		#region --- CreateIconComboBoxItemList ---

		private static List<IconComboBoxItem> CreateIconComboBoxItemList( AttachedElementLocationDescription[] possibleLocations )
		{
			// Creates one item per location in array order, showing DisplayName and Icon and
			// carrying the description itself as the item's value.
			List<IconComboBoxItem> lstLoaction = new List<IconComboBoxItem>();
			for ( int i = 0; i < possibleLocations.Length; i++ )
			{
				lstLoaction.Add( new IconComboBoxItem( possibleLocations[i].DisplayName, possibleLocations[i].Icon, possibleLocations[i] ) );
			}
			return lstLoaction;
		}

		private static List<IconComboBoxItem> CreateIconComboBoxItemList( ICollection<VisualElementDescription> possibleElements )
		{
			List<IconComboBoxItem> lst = new List<IconComboBoxItem>();
			// Creates one item per description in the collection's enumeration order, with the
			// description carried as the value.
			foreach ( VisualElementDescription description in possibleElements )
			{
				lst.Add( new IconComboBoxItem( description.DisplayName, description.Icon, description ) );
			}
			return lst;
		}
		#endregion

		/* ******************************************************************
		 * Internal members: Constructor
		 * ******************************************************************/
		#region --- Constructor ---

		internal TrendWizardTreeTableModel( AttachedElementLocationDescription[] possibleLocationsDateRangeSelector, 
			AttachedElementLocationDescription[] possibleLocationsOther,
			ICollection<VisualElementDescription> possibleDateRangeSelectorElements,
			ICollection<VisualElementDescription> possibleTimeSelectorElements,
			ICollection<VisualElementDescription> possibleLegendDisplayerElements )
		{
			// All five combo lists are prepared before the columns that use them are defined.
			_lstLoactionDateRangeSelector = CreateIconComboBoxItemList( possibleLocationsDateRangeSelector );
			_lstLocationOther = CreateIconComboBoxItemList( possibleLocationsOther );
			_lstElementsDateRangeSelector = CreateIconComboBoxItemList( possibleDateRangeSelectorElements );
			_lstElementsTimeSelector = CreateIconComboBoxItemList( possibleTimeSelectorElements );
			_lstElementsLegendDisplayer = CreateIconComboBoxItemList( possibleLegendDisplayerElements );

			// Columns are added in display order: checkbox, control element label, location,
			// element type, instance name. The location and type editors receive this model as
			// their item provider.
			UnderlyingModel.AddColumn( " ", HorizontalAlignment.Center,
				new LeafNodeCheckBoxTreeTableViewRenderer(), CheckBoxTreeTableViewEditor.CheckBox, true );
			UnderlyingModel.AddColumn( Strings.TrendWizardControlElementColumn_Title, HorizontalAlignment.Left,
				new MinimumWidthLabelTreeTableViewRenderer( 110 ), TextBoxTreeTableViewEditor.TextBox, false );
			UnderlyingModel.AddColumn( Strings.TrendWizardLocationColumn_Title, HorizontalAlignment.Left,
				new IconSupportingDescriptionTreeTableViewRenderer( 170, 0 ), new AttachedElementLocationComboBoxTreeTableViewEditor( this ), true );
			UnderlyingModel.AddColumn( Strings.TrendWizardTypeOfElementToInsertColumn_Title, HorizontalAlignment.Left,
				new IconSupportingDescriptionTreeTableViewRenderer( 170, 0 ), new VisualElementDescriptionComboBoxTreeTableViewEditor( this ), true );
			UnderlyingModel.AddColumn( Strings.TrendWizardInstanceNameColumn_Title, HorizontalAlignment.Left, 
				new MinimumWidthLabelTreeTableViewRenderer( 170 ), TextBoxTreeTableViewEditor.TextBox, true );
		}
		#endregion

		/* ******************************************************************
		 * Internal members: AddNode
		 * ******************************************************************/
		#region --- AddNode ---

		internal void AddNode( TrendWizardTreeTableNode node )
		{
			// Each node becomes a root node; EditableNodes later replaces any root that has
			// children by those children.
			UnderlyingModel.AddRootNode( node );
		}
		#endregion

		/* ******************************************************************
		 * Internal members: EditableNodes
		 * ******************************************************************/
		#region --- EditableNodes ---
		internal TrendWizardTreeTableNode[] EditableNodes
		{
			get
			{
				// Flattens one level only: a root with children contributes its direct children
				// instead of itself, and a root without children contributes itself. Example:
				// roots [A, B(b1, b2), C] give [A, b1, b2, C]. A new array is built on every
				// access.
				List<TrendWizardTreeTableNode> nodes = new List<TrendWizardTreeTableNode>();
				int iNumberOfRootNodes = UnderlyingModel.Sentinel.ChildCount;
				for ( int i = 0; i < iNumberOfRootNodes; i++ )
				{
					TrendWizardTreeTableNode rootNode = (TrendWizardTreeTableNode)UnderlyingModel.Sentinel.GetChild( i );
					if ( rootNode.HasChildren )
					{
						int iNumberOfSubNodes = rootNode.ChildCount;
						for ( int j = 0; j < iNumberOfSubNodes; j++ )
						{
							TrendWizardTreeTableNode subNode = (TrendWizardTreeTableNode)rootNode.GetChild( j );
							nodes.Add( subNode );
						}
					}
					else
					{
						nodes.Add( rootNode );
					}
				}

				return nodes.ToArray();
			}
		}
		#endregion

		/* ******************************************************************
		 * Internal members: RaiseChanged
		 * ******************************************************************/
		#region --- RaiseChanged ---
		
		internal void RaiseChanged( TrendWizardTreeTableNode node )
		{
			// The index is the node's position among the sentinel's direct children, so it
			// describes a root-level row.
			base.RaiseChanged( new TreeTableModelEventArgs( Sentinel, Sentinel.GetIndex( node ), node ) );
		}
		#endregion

		/* ******************************************************************
		 * Internal members: TrendWizardChanged, RaiseTrendWizardEvent
		 * ******************************************************************/
		#region --- TrendWizardChanged, RaiseTrendWizardEvent ---
		
		internal delegate void TrendWizardEventHandler();
		
		internal void RaiseTrendWizardChanged()
		{
			// Raising is skipped when no handler is subscribed.
			if ( TrendWizardChanged != null )
			{
				TrendWizardChanged();
			}
		}

		/// <summary>
		/// Handlers receive no arguments and must re-read the model's state, as Validate does
		/// through EditableNodes.
		/// </summary>
		internal event TrendWizardEventHandler TrendWizardChanged;
		#endregion

		/* ******************************************************************
		 * IElementLocationProvider, IVisualElementDescriptionProvider Members
		 * ******************************************************************/
		#region --- IElementLocationProvider, IVisualElementDescriptionProvider Members ---

		public List<IconComboBoxItem> GetPossibleLocations( TreeTableViewNode node )
		{
			// Only the date-range selector gets the above/below list; every other control element
			// gets the shared list of six locations.
			TreeTableView view = node.View;
			TrendWizardTreeTableNode referencedNode = view.GetModelNode( node ) as TrendWizardTreeTableNode;
			if ( referencedNode.TrendControlElement == TrendControlElement.DateRangeSelector )
			{
				return _lstLoactionDateRangeSelector;
			}

			return _lstLocationOther;
		}

		public List<IconComboBoxItem> GetPossibleVisualElements( TreeTableViewNode node )
		{
			TreeTableView view = node.View;
			TrendWizardTreeTableNode referencedNode = view.GetModelNode( node ) as TrendWizardTreeTableNode;
			List<IconComboBoxItem> lstTypes = null;

			// A control element outside these three cases leaves the result null.
			switch ( referencedNode.TrendControlElement )
			{
				case ( TrendControlElement.DateRangeSelector ):
					lstTypes = _lstElementsDateRangeSelector;
					break;
				case ( TrendControlElement.TimeSelector ):
					lstTypes = _lstElementsTimeSelector;
					break;
				case ( TrendControlElement.LegendDisplayer ):
					lstTypes = _lstElementsLegendDisplayer;
					break;
			}

			return lstTypes;
		}
		#endregion

		/* ******************************************************************
		 * Private class: MinimumWidthLabelTreeTableViewRenderer
		 * ******************************************************************/
		#region --- MinimumWidthLabelTreeTableViewRenderer ---
		
		private sealed class MinimumWidthLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
		{
			/// <summary>
			/// This is the lower bound applied to the base renderer's preferred width.
			/// </summary>
			int _iMinWidth;

			internal MinimumWidthLabelTreeTableViewRenderer( int iMinWidth ) : base( false )
			{
				_iMinWidth = iMinWidth;
			}

			public override int GetPreferredWidth( TreeTableViewNode node, int nColumnIndex, Graphics g )
			{
				// Returns the larger of the base preferred width and the minimum. Example: with a
				// minimum of 110, a base width of 80 gives 110 and a base width of 140 gives 140.
				int iPreferredWidth = base.GetPreferredWidth( node, nColumnIndex, g );
				if ( _iMinWidth < iPreferredWidth )
				{
					return iPreferredWidth;
				}

				return _iMinWidth;
			}

			protected override Brush GetForeColorBrush( TreeTableViewNode node, int nColumnIndex )
			{
				// Rows with a nonzero node count keep the base text color. Leaf rows whose
				// selection cell is false are drawn in dark gray.
				if ( 0 < node.GetNodeCount( true ) )
				{
					return base.GetForeColorBrush( node, nColumnIndex );
				}

				if ( !((bool)node.CellValues[TrendWizardTreeTableNode.COLIDX_SELECTED]) )
				{
					return new SolidBrush( Color.DarkGray );
				}

				return base.GetForeColorBrush( node, nColumnIndex );
			}

			protected override Brush GetBackColorBrush( TreeTableViewNode node, int nColumnIndex )
			{
				// Rows with a nonzero node count get a light gray background; leaf rows keep the
				// base background.
				if ( 0 < node.GetNodeCount( true ) )
				{
					return new SolidBrush( Color.LightGray );
				}

				return base.GetBackColorBrush( node, nColumnIndex );
			}
		}
		#endregion

		/* ******************************************************************
		 * Internal class: LeafNodeCheckBoxTreeTableViewRenderer
		 * ******************************************************************/
		#region --- LeafNodeCheckBoxTreeTableViewRenderer ---
		
		internal sealed class LeafNodeCheckBoxTreeTableViewRenderer : CheckBoxTreeTableViewRenderer
		{
			public override void DrawCell( TreeTableViewNode node, int nColumnIndex, Graphics g )
			{
				// For rows with a nonzero node count, the header area is filled light gray and the
				// checkbox is not drawn, so only leaf rows show a checkbox.
				if ( 0 < node.GetNodeCount( true ) )
				{
					Rectangle bounds = node.GetBounds( nColumnIndex, CellBoundsPortion.Header );
					using ( Brush brushBack = new SolidBrush( Color.LightGray ) )
					{
						g.FillRectangle( brushBack, bounds );
					}
					return;
				}
				base.DrawCell( node, nColumnIndex, g );
			}
		}
		#endregion
	}
}

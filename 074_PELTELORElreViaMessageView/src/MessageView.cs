/*
 * Shows the messages of one message category at a time in a tree table, with a toolbar combo box
 * to pick the category, severity toggle buttons that also show counts, and a delete button that
 * clears the current category. A MessageListModel feeds the tree, and the view keeps the combo box
 * and the model in step in both directions; _bProgrammaticSelectionChanged stops the combo box
 * handler from re-entering while the model drives the change. A 500 ms timer drains the model's
 * message queue, then refreshes the button texts and the frame caption. Next/previous browsing
 * walks the tree's nodes with wrap-around, skipping messages that have no source position.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.MessageView
{
    [AssociatedOnlineHelpTopic( "elrevia.chm::/_cds_cmd_messages.htm" )]
    [AssociatedOnlineHelpTopic( "core.MessageView.View.chm::/Messages.htm" )]
	public partial class MessageView : UserControl, IView2
	{
		#region Members

		private static readonly Guid GUID_EDITCOPY = new Guid( "{E76B8E0B-9247-41e7-93D5-80FE36AF9449}" );

		private static readonly string ERROR_COUNT_PATTERN = APEnvironment.Engine.ResourceManager.GetString( typeof( Strings ), "ErrorCount" );
		private static readonly string WARNING_COUNT_PATTERN = APEnvironment.Engine.ResourceManager.GetString( typeof( Strings ), "WarningCount" );
		private static readonly string MESSAGE_COUNT_PATTERN = APEnvironment.Engine.ResourceManager.GetString( typeof( Strings ), "MessageCount" );

		private static readonly Bitmap ERROR_BITMAP = Bitmap.FromHicon( APEnvironment.Engine.ResourceManager.GetIcon( typeof( MessageView ), "PELTELOR.ElreVia.MessageView.Resources.Error.ico" ).Handle );
		private static readonly Bitmap WARNING_BITMAP = Bitmap.FromHicon( APEnvironment.Engine.ResourceManager.GetIcon( typeof( MessageView ), "PELTELOR.ElreVia.MessageView.Resources.Warning.ico" ).Handle );
		private static readonly Bitmap OK_BITMAP = Bitmap.FromHicon( APEnvironment.Engine.ResourceManager.GetIcon( typeof( MessageView ), "PELTELOR.ElreVia.MessageView.Resources.OK.ico" ).Handle );

		private static readonly Guid GUID_PRECOMPILEMESSAGECATEGORY = new Guid( "{217bc73e-759b-4a3c-bfa1-991c938a6541}" );

		/// <summary>
		/// Single model for the lifetime of the view; it is bound to the tree in the constructor
		/// and every category switch goes through it.
		/// </summary>
		MessageListModel _model = new MessageListModel();
		/// <summary>
		/// Combo box item whose SelectedRow receives the focused row when the user switches away,
		/// so the row can be restored on return.
		/// </summary>
		MessageCategoryItem _selectedCategory = null;
		/// <summary>
		/// Set only while OnCategoryChanged pushes the model's category into the combo box, so that
		/// OnCategoryComboBoxSelectedIndexChanged ignores that change instead of calling back into
		/// the model.
		/// </summary>
		bool _bProgrammaticSelectionChanged = false;
		#endregion

		#region Constructors

		public MessageView()
		{
			InitializeComponent();

			// The model is attached before its events are hooked, so any events it raises from
			// here on reach the handlers below.
			_treeTableView.Model = _model;
			_toolStrip.Renderer = new ProfessionalToolStripRenderer();

			_model.MessagesAdded += new EventHandler<MessagesAddedEventArgs>( OnMessageAdded );
			_model.BeginLengthyOperation += new EventHandler( OnBeginLengthyOperation );
			_model.EndLengthyOperation += new EventHandler( OnEndLengthyOperation );

			_model.CategoryChanged += new EventHandler( OnCategoryChanged );
			_categoryComboBox.SelectedIndexChanged += new EventHandler( OnCategoryComboBoxSelectedIndexChanged );
			_treeTableView.ColumnWidthChanged += new EventHandler( OnColumnWidthChanged );
		}

		#endregion

		#region Methods

		/// <summary>
		/// Every MessageView compares equal to any other MessageView, and GetHashCode returns the
		/// type's hash so equal instances share one hash code.
		/// </summary>
		public override bool Equals( object obj )
		{
			return ( obj is MessageView );
		}

		public override int GetHashCode()
		{
			return GetType().GetHashCode();
		}

		/// <summary>
		/// Works on the focused node, not the selection; nodes whose model node is not a
		/// MessageItem are ignored.
		/// </summary>
		public void GotoSourcePosition()
		{
			TreeTableViewNode node = _treeTableView.FocusedNode;
			MessageItem item = _treeTableView.GetModelNode( node ) as MessageItem;
			if ( item != null )
				item.GotoSourcePosition();
		}

		public bool CanGotoSourcePosition()
		{
			TreeTableViewNode node = _treeTableView.FocusedNode;
			MessageItem item = _treeTableView.GetModelNode( node ) as MessageItem;
			if ( item == null )
				return false;
			return item.CanGotoSourcePosition();
		}

		/// <summary>
		/// Focus must be set before GotoSourcePosition, because that method reads FocusedNode to
		/// find the message to jump to.
		/// </summary>
		public void NextMessage()
		{
			TreeTableViewNode node = NextBrowsableNode;
			if ( node != null )
			{
                DeselectAll();
                
                node.Selected = true;
                node.Focus( 0 );
                node.EnsureVisible( 0 );

				GotoSourcePosition();
			}
		}

		public bool CanNextMessage()
		{
			return ( NextBrowsableNode != null );
		}

		public void PrevMessage()
		{
			TreeTableViewNode node = PrevBrowsableNode;
			if ( node != null )
			{
                DeselectAll();

				node.Selected = true;
                node.Focus( 0 );
                node.EnsureVisible( 0 );

				GotoSourcePosition();
			}
		}

		public bool CanPrevMessage()
		{
			return ( PrevBrowsableNode != null );
		}

        /// <summary>
        /// Clears every selected node so that NextMessage and PrevMessage leave only the newly
        /// chosen node selected.
        /// </summary>
        private void DeselectAll()
        {
            // copy the selected nodes to a local array, because setting the Selected property
            // inside the loop below modifies the _treeTableView.SelectedNodes collection from which
            // we're currently reading, and that is later modified by the Selected setter.
            TreeTableViewNode[] selectedNodes = new TreeTableViewNode[ _treeTableView.SelectedNodes.Count ];
            _treeTableView.SelectedNodes.CopyTo( selectedNodes, 0 );

            foreach ( TreeTableViewNode node in selectedNodes )
                node.Selected = false;
        }

		/// <summary>
		/// Searches forward from the focused node, wrapping from the end to Nodes[0], for the first
		/// node whose message can go to a source position. Example: nodes A, B, C with focus on B,
		/// C not browsable and A browsable: C is skipped, C.NextNode is null so the search wraps to
		/// A, and A is returned. If the search comes back round to the focused node, null is
		/// returned, so the focused node itself is never a result. No focus or no nodes also gives
		/// null.
		/// </summary>
		TreeTableViewNode NextBrowsableNode
		{
			get
			{
				TreeTableViewNode node = _treeTableView.FocusedNode;
				TreeTableViewNode nextNode = ( node == null ) ? null : node.NextNode;
				if ( _treeTableView.Nodes.Count > 0 && node != null )
				{
					while ( true )
					{
						if ( nextNode == null )
							nextNode = _treeTableView.Nodes[ 0 ];
						if ( nextNode == node )
							return null;
						MessageItem item = _treeTableView.GetModelNode( nextNode ) as MessageItem;
						System.Diagnostics.Debug.Assert( item != null );
						if ( item.CanGotoSourcePosition() )
							return nextNode;
						nextNode = nextNode.NextNode;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Mirror of NextBrowsableNode: searches backward and wraps from the first node to the last
		/// one in Nodes.
		/// </summary>
		TreeTableViewNode PrevBrowsableNode
		{
			get
			{
				TreeTableViewNode node = _treeTableView.FocusedNode;
				TreeTableViewNode prevNode = ( node == null ) ? null : node.PrevNode;
				if ( _treeTableView.Nodes.Count > 0 && node != null )
				{
					while ( true )
					{
						if ( prevNode == null )
							prevNode = _treeTableView.Nodes[ _treeTableView.Nodes.Count - 1 ];
						if ( prevNode == node )
							return null;
						MessageItem item = _treeTableView.GetModelNode( prevNode ) as MessageItem;
						System.Diagnostics.Debug.Assert( item != null );
						if ( item.CanGotoSourcePosition() )
							return prevNode;
						prevNode = prevNode.PrevNode;
					}
				}
				return null;
			}
		}

		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );

			User32.SendMessage( _categoryComboBox.ComboBox.Handle, 0x0155, 1, 0 );

			// Runs here because UpdateColumns does nothing until the handle exists; bInitial
			// restores the saved column order and widths.
			UpdateColumns( true );

			// Categories already in the storage are added here; categories created later arrive
			// through the CategoryAdded subscription made when the handle was created.
			foreach ( IMessageCategory category in APEnvironment.MessageStorage.Categories )
				OnCategoryAdded( category );
		}

		protected override void OnHandleCreated( EventArgs e )
		{
			base.OnHandleCreated( e );

			APEnvironment.MessageStorage.CategoryAdded += new MessageCategoryEventHandler( OnCategoryAdded );
            // Subscribed on handle creation and removed in OnHandleDestroyed, so the storage only
            // calls back into this view while it has a window handle.
            APEnvironment.MessageStorage.CategoryRemoved += new EventHandler<MessageCategoryEventArgs>(OnCategoryRemoved);
		}

		void OnCategoryRemoved( object sender, MessageCategoryEventArgs args )
		{
			int c = _categoryComboBox.Items.Count;
			// Walks the items from last to first so that removing an item does not shift the
			// indices still to be visited.
			while ( c-- > 0 )
			{
				MessageCategoryItem item = _categoryComboBox.Items[c] as MessageCategoryItem;
				if ( item != null && item.MessageCategory.Equals( args.Category ) )
				{
					int i = _categoryComboBox.Items.IndexOf( item );
					_categoryComboBox.Items.RemoveAt( i );
				}
			}
		}

		protected override void OnHandleDestroyed( EventArgs e )
		{
			base.OnHandleDestroyed( e );

			APEnvironment.MessageStorage.CategoryAdded -= new MessageCategoryEventHandler( OnCategoryAdded );
            // Removing with a new delegate works because delegates compare equal when they share
            // target and method.
            APEnvironment.MessageStorage.CategoryRemoved -= new EventHandler<MessageCategoryEventArgs>(OnCategoryRemoved);
		}

		void UpdateColumns( bool bInitial )
		{
			if ( this.IsHandleCreated )
			{
				if ( bInitial )
				{
					// A stored column order that does not fit the current columns makes
					// SetViewColumnIndices throw; the exception is caught and the default order
					// stays.
					try
					{
						int[] indices = OptionsHelper.ViewColumnIndices;
						if ( indices != null )
							_treeTableView.SetViewColumnIndices( indices );
					}
					catch
					{
						// if no valid column sequence from options (e.g. because of changing the number of columns)
						// we keep the default sequence.
					}

					_treeTableView.Columns2[MessageItem.COLUMNINDEX_DETAILS].Width = 32;
					// Each saved width is raised to at least 120 pixels, so a column cannot be
					// restored in a collapsed state.
					_treeTableView.Columns2[MessageItem.COLUMNINDEX_PROJECT].Width = Math.Max( 120, OptionsHelper.ProjectColumnWidth );
					_treeTableView.Columns2[MessageItem.COLUMNINDEX_OBJECT].Width = Math.Max( 120, OptionsHelper.ObjectColumnWidth );
					_treeTableView.Columns2[MessageItem.COLUMNINDEX_POSITION].Width = Math.Max( 120, OptionsHelper.PositionColumnWidth );
				}

				// first column (message) has to fill the remaining area of the view
				_treeTableView.Columns2[MessageItem.COLUMNINDEX_DESCRIPTION].Width = Math.Max( 240,
					_treeTableView.Width
					- SystemInformation.VerticalScrollBarWidth
					- 2 * SystemInformation.Border3DSize.Width
					- _treeTableView.Columns2[MessageItem.COLUMNINDEX_DETAILS].Width
					- _treeTableView.Columns2[MessageItem.COLUMNINDEX_PROJECT].Width
					- _treeTableView.Columns2[MessageItem.COLUMNINDEX_OBJECT].Width
					- _treeTableView.Columns2[MessageItem.COLUMNINDEX_POSITION].Width );
			}
		}

		/// <summary>
		/// Persists the widths of the project, object and position columns and the column order to
		/// the options whenever a column is resized; the details column is then forced back to 32
		/// pixels, so its width is never kept.
		/// </summary>
		void OnColumnWidthChanged( object sender, EventArgs e )
		{
			OptionsHelper.ProjectColumnWidth = _treeTableView.Columns2[MessageItem.COLUMNINDEX_PROJECT].Width;
			OptionsHelper.ObjectColumnWidth = _treeTableView.Columns2[MessageItem.COLUMNINDEX_OBJECT].Width;
			OptionsHelper.PositionColumnWidth = _treeTableView.Columns2[MessageItem.COLUMNINDEX_POSITION].Width;
			OptionsHelper.ViewColumnIndices = _treeTableView.GetViewColumnIndices();
			_treeTableView.Columns2[MessageItem.COLUMNINDEX_DETAILS].Width = 32;
		}

		/// <summary>
		/// Only the GUID_EDITCOPY command is supported; ExecuteStandardCommand handles that same
		/// command.
		/// </summary>
		public bool CanExecuteStandardCommand( Guid commandGuid )
		{
			return ( commandGuid == GUID_EDITCOPY );
		}

        public Control Control
        {
            get { return this; }
        }

        public Control[] Panes
        {
            // The tree and the inner WinForms combo box of the tool strip item are the panes
            // exposed to the frame.
            get { return new Control[] { _treeTableView, _categoryComboBox.ComboBox }; }
        }

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Caption
		{
			// Counts across every category in the message storage, not only the one shown.
			// FatalError and Error both count as errors; severities other than those listed are
			// not counted. Categories whose message array is null are skipped.
			get
			{
                int errorCount = 0;
                int warningCount = 0;
                int messageCount = 0;
                IMessageCategory[] categories = APEnvironment.MessageStorage.Categories;
                if ( categories != null )
                {
                    foreach ( IMessageCategory category in categories )
                    {
                        IMessage[] messages = APEnvironment.MessageStorage.GetMessages( category );
                        if ( messages == null )
                            continue;
                        foreach ( IMessage message in messages )
                        {
                            switch ( message.Severity )
                            {
                                case Severity.FatalError:
                                case Severity.Error:
                                    ++errorCount;
                                    break;
                                case Severity.Warning:
                                    ++warningCount;
                                    break;
                                case Severity.Information:
                                    messageCount++;
                                    break;
                            }
                        }
                    }
                }

                return string.Format( Strings.MessageView_Caption2, errorCount, warningCount, messageCount );
			}
		}

		public string Description
		{
			// The description is the live caption with the current counts.
			get { return this.Caption; }
		}

		public DockingPosition DefaultDockingPosition
		{
			get { return DockingPosition.Down; }
		}

        public void ExecuteStandardCommand( Guid commandGuid )
        {
            if ( commandGuid == GUID_EDITCOPY )
                Clipboard.SetDataObject( _model.ToString(), true ); // "true" means: data should persist after ElreVia shutdown
        }

		public Icon SmallIcon
		{
            get { return APEnvironment.Engine.ResourceManager.GetIcon( this.GetType(), "PELTELOR.ElreVia.MessageView.Resources.MessageViewSmall.ico" ); }
		}

		public DockingPosition PossibleDockingPositions
		{
			get { return ( DockingPosition.Left | DockingPosition.Right | DockingPosition.Down ); }
		}

        internal void SelectCategory( IMessageCategory category )
        {
            // Goes through the model; the model's CategoryChanged event then updates the combo box
            // via OnCategoryChanged.
            _model.SelectCategory( category );
        }

		/// <summary>
		/// Adds the category to the combo box and normally selects it, which shows it through
		/// OnCategoryComboBoxSelectedIndexChanged. The only exception: a new precompile category
		/// does not take the selection while a compiler category is selected.
		/// </summary>
		void OnCategoryAdded( IMessageCategory category )
		{
			System.Diagnostics.Debug.Assert( category != null );

			MessageCategoryItem item = new MessageCategoryItem( category );
			_categoryComboBox.Items.Add( item );
			if ( !Common.IsPrecompileMessageCategory( category )
				|| !( this._categoryComboBox.SelectedItem is MessageCategoryItem )
				|| !Common.IsCompilerMessageCategory( ( this._categoryComboBox.SelectedItem as MessageCategoryItem ).MessageCategory ) )
			{
				_categoryComboBox.SelectedItem = item;
			}
		}

		void OnCategoryComboBoxSelectedIndexChanged( object sender, EventArgs e )
		{
			// True only while OnCategoryChanged syncs the combo box from the model, which already
			// shows that category.
			if ( _bProgrammaticSelectionChanged )
				return;
			if ( _selectedCategory != null )
			{
				// Remembers the focused row (-1 when nothing is focused) in the category being
				// left.
				TreeTableViewNode node = _treeTableView.FocusedNode;
				int nSelectedRow = ( node == null ) ? -1 : _treeTableView.GetRowOfNode( node );
				_selectedCategory.SelectedRow = nSelectedRow;
			}

			_selectedCategory = _categoryComboBox.SelectedItem as MessageCategoryItem;
			if ( _selectedCategory != null )
			{
				_model.SelectCategory( _selectedCategory.MessageCategory );
                // Example: category A left with row 5 focused and later reselected: row 5 is
                // selected and focused again only if A now has more than 5 visible rows, otherwise
                // nothing is selected.
                if ( _selectedCategory.SelectedRow >= 0 && _selectedCategory.SelectedRow < _treeTableView.VisibleRowCount )
                {
                    TreeTableViewNode nodeToSelect = _treeTableView.GetNodeAtRow( _selectedCategory.SelectedRow );
                    nodeToSelect.Selected = true;
                    nodeToSelect.Focus( 0 );
                }
			}
			else
			{
				_model.SelectCategory( null );
			}
		}

		void OnCategoryChanged( object sender, EventArgs e )
		{
			try
			{
				// The flag must be set before SelectedItem or SelectedIndex change, because those
				// raise SelectedIndexChanged at once; finally resets it even when the assignment
				// throws.
				_bProgrammaticSelectionChanged = true;
				if ( _model.Category != null )
				{
					_selectedCategory = new MessageCategoryItem( _model.Category );
					_categoryComboBox.SelectedItem = _selectedCategory;
				}
				else
				{
					_selectedCategory = null;
					_categoryComboBox.SelectedIndex = -1;
				}
			}
			catch
			{
			}
			finally
			{
				_bProgrammaticSelectionChanged = false;
			}
		}

		/// <summary>
		/// Messages other than precompile-only ones open (or bring up) a message view through the
		/// frame, and that view is flashed when a countable message arrived and the frame supports
		/// IFrame9. Precompile-only messages open nothing and flash the existing view only when
		/// exactly one message view exists.
		/// </summary>
		void OnMessageAdded( object sender, MessagesAddedEventArgs e )
		{
            // open a new message view:
            IView messageViewToFlash = null;
            IView[] existingMessageViews = null;
            if ( !e.OnlyPrecompileMessagesHasBeenAdded )
                messageViewToFlash = APEnvironment.Engine.Frame.OpenView( MessageViewFactory.TypeGuid, null );
            else // e.OnlyPrecompileMessagesHasBeenAdded == true
                existingMessageViews = APEnvironment.Engine.Frame.GetViews( MessageViewFactory.TypeGuid );

            if ( e.CountableMessageHasBeenAdded
				&& messageViewToFlash != null
				&& APEnvironment.Engine.Frame is IFrame9 )
            {
				( APEnvironment.Engine.Frame as IFrame9 ).FlashView( messageViewToFlash );
			}
            else if ( e.OnlyPrecompileMessagesHasBeenAdded
                && existingMessageViews != null
                && existingMessageViews.Length == 1
                && APEnvironment.Engine.Frame is IFrame9 )
            {
                ( APEnvironment.Engine.Frame as IFrame9 ).FlashView( existingMessageViews[ 0 ] );
            }

			// set selection on the last visible row
			int lastRow = _treeTableView.VisibleRowCount - 1;
			// With no visible rows lastRow is -1 and nothing is selected.
			TreeTableViewNode node = ( lastRow >= 0 ) ? _treeTableView.GetNodeAtRow( lastRow ) : null;
			if ( node != null )
			{
				node.Selected = true;
				node.Focus( 0 );
				node.EnsureVisible( 0 );
			}
		}

		void OnTreeTableViewSizeChanged( object sender, EventArgs e )
		{
			UpdateColumns( false );
		}

		void OnTreeTableViewDoubleClick( object sender, EventArgs e )
		{
			GotoSourcePosition();
		}

		void OnTreeTableViewMouseUp( object sender, MouseEventArgs e )
		{
			if ( e.Button == MouseButtons.Right )
			{
				// Right click shows the frame's context menu at the click point in tree
				// coordinates, with an empty GUID.
				APEnvironment.Engine.Frame.DisplayContextMenu( Guid.Empty, null, null, 
					_treeTableView, new System.Drawing.Point( e.X, e.Y ) );
			}
		}

		void OnBeginLengthyOperation( object sender, EventArgs e )
		{
			// Paired with EndUpdate below, so that the tree does not repaint for every change
			// while the model performs a bulk operation.
			_treeTableView.BeginUpdate();
		}

		void OnEndLengthyOperation( object sender, EventArgs e )
		{
			_treeTableView.EndUpdate();
		}

		void UpdateShowButtons()
		{
			SetButtonState( _showErrorsButton, string.Format( ERROR_COUNT_PATTERN, _model.ErrorCount ), _model.ErrorsVisible );
			SetButtonState( _showWarningsButton, string.Format( WARNING_COUNT_PATTERN, _model.WarningCount ), _model.WarningsVisible );
            SetButtonState( _showMessagesButton, string.Format( MESSAGE_COUNT_PATTERN, _model.MessageCount ), _model.MessagesVisible );
		}

		/// <summary>
		/// Assigns only values that differ, so the 500 ms refresh changes a button only when its
		/// count text or checked state changes.
		/// </summary>
		static void SetButtonState( ToolStripButton button, string stText, bool bChecked )
		{
			if ( button.Text != stText )
				button.Text = stText;
			if ( button.Checked != bChecked )
				button.Checked = bChecked;
		}

		static void SetLinkLabelText( LinkLabel linkLabel, string stText )
		{
			if ( linkLabel.Text != stText )
				linkLabel.Text = stText;
		}

		static void SetLabelImage( Label label, Image image )
		{
			if ( label.Image != image )
				label.Image = image;
		}

		void OnShowErrorsButtonClick( object sender, EventArgs e )
		{
			// The flag is toggled, then the current category is passed back to SelectCategory so
			// that the changed filter applies to the listed rows; the severity buttons for
			// warnings and messages follow the same pattern.
			_model.ErrorsVisible = !_model.ErrorsVisible;
			_model.SelectCategory( _model.Category );
		}

		void OnShowWarningsButtonClick( object sender, EventArgs e )
		{
			_model.WarningsVisible = !_model.WarningsVisible;
			_model.SelectCategory( _model.Category );
		}

		void OnShowMessagesButtonItemClick( object sender, EventArgs e )
        {
			_model.MessagesVisible = !_model.MessagesVisible;
			_model.SelectCategory( _model.Category );
		}

		/// <summary>
		/// Order: queued messages are processed first, so the button counts and the caption
		/// computed next already include them.
		/// </summary>
		void OnTimerTick( object sender, EventArgs e )
		{
			_model.ProcessMessageQueue();
			UpdateShowButtons();
            APEnvironment.Engine.Frame.UpdateCaption( this );
        }

        /// <summary>
        /// Only a left click that hits column index 1 of a message node whose message is an
        /// IMessage3 with a DetailsHandler does anything; the handler gets the message and its
        /// DetailsHandlerData, and any exception from it is swallowed.
        /// </summary>
        void OnTreeTableViewMouseDown( object sender, MouseEventArgs e )
        {
            if ( e.Button != MouseButtons.Left )
                return;
            TreeTableViewNode node;
            int col;
            node = _treeTableView.GetNodeAt( e.X, e.Y, out col );
            if ( node == null || col != 1 )
                return;

            MessageItem item = _treeTableView.GetModelNode( node ) as MessageItem;
            if ( item == null )
                return;

            IMessage3 message = item.Message as IMessage3;
            if ( message == null || message.DetailsHandler == null )
                return;

            try
            {
                message.DetailsHandler( message, message.DetailsHandlerData );
            }
            catch
            {
            }
        }

		void OnDeleteButtonClick( object sender, EventArgs e )
		{
			// Clears the messages of the shown category in the message storage; with no category
			// selected the click does nothing.
			if ( _model.Category != null )
				APEnvironment.MessageStorage.ClearMessages( _model.Category );
		}
		#endregion

		#region Properties

		public bool CollapseByDefault
		{
			get { return true; }
		}

		#endregion
	}
}

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CodeBaseUI.Loader
{
    /// <summary>
    /// Simplifies the load passes for X, Y channels-like tables
    /// </summary>
    [ SuppressMessage( "StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "TODO: Fix and remove this when possible." ) ]
    public class ChannelsTableBuilder
    {
        private readonly List<ColumnDefinition> _columnsDefs;
        private readonly List<RowDefinition> _rowsDefs;
        /// <summary>
        /// Maps a control type to its setup action; only types listed here can be used as columns,
        /// and ComboBox is the one supported.
        /// </summary>
        private readonly Dictionary<Type, Action<Control>> _initializers;

        /// <summary>
        /// Simplifies the load passes for X, Y channels-like tables
        /// </summary>
        public ChannelsTableBuilder()
        {
            _columnsDefs = new List<ColumnDefinition>();
            _rowsDefs = new List<RowDefinition>();
            _initializers = new Dictionary<Type, Action<Control>>
            {
                { typeof( ComboBox ), ( control ) =>
                {
                    ( ( ComboBox )control ).Dock = DockStyle.Fill;
                } }
            };
        }

        /// <summary>
        /// Defines the column settings
        /// </summary>
        /// <param name="name">The title for the column</param>
        /// <param name="controlType">The type of the control associated with this column</param>
        [ SuppressMessage( "StyleCop.CSharp.SpacingRules", "SA1000:KeywordsMustBeSpacedCorrectly", Justification = "TODO: Fix and remove this when possible" ) ]
        public void AddColumn( string name, Type controlType )
        {
            if ( name == null )
            {
                throw new ArgumentNullException( "name" );
            }

            if ( string.IsNullOrWhiteSpace( name ) )
            {
                throw new ArgumentException( "Cannot be empty.", "name" );
            }

            if ( controlType == null )
            {
                throw new ArgumentNullException( "controlType" );
            }

            if ( !( typeof( Control ).IsAssignableFrom( controlType ) ) )
            {
                throw new ArgumentException( "Must be derived from 'System.Window.Forms.Control'.", "controlType" );
            }

            // Checked here so Build can index the initializer table without a lookup failure.
            if ( !( _initializers.ContainsKey( controlType ) ) )
            {
                throw new ArgumentException( "The control " + controlType.FullName + " is no supported because it does not have a initializer.", "controlType" );
            }

            _columnsDefs.Add( new ColumnDefinition
            {
                Name = name,
                ControlType = controlType
            } );
        }

        /// <summary>
        /// Defines the row settings
        /// </summary>
        /// <param name="name">The title for the row</param>
        public void AddRow( string name )
        {
            if ( name == null )
            {
                throw new ArgumentNullException( "name" );
            }

            if ( string.IsNullOrWhiteSpace( name ) )
            {
                throw new ArgumentException( "Cannot be empty.", "name" );
            }

            _rowsDefs.Add( new RowDefinition
            {
                Name = name
            } );
        }

        /// <summary>
        /// Generates the regarding controls in the tablelayout
        /// </summary>
        /// <param name="loader">The current instance of handling class</param>
        /// <param name="tableLayout">The target tablelayout</param>
        /// <param name="getPropertyName">Called once per loop in the procedure, this method should return the property name that should be load.</param>
        /// <param name="posBuild">This is called for each row moments after the controls of that row had been created.</param>
        [ SuppressMessage( "Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.") ]
        public void Build( FormParameterLoader loader, TableLayoutPanel tableLayout, GetPropertyName getPropertyName, Action<IList<Control>> posBuild = null )
        {
            if ( loader == null )
            {
                throw new ArgumentNullException( "loader" );
            }

            if ( tableLayout == null )
            {
                throw new ArgumentNullException( "tableLayout" );
            }

            if ( getPropertyName == null )
            {
                throw new ArgumentNullException( "getPropertyName" );
            }

            try
            {
                // Both offsets are 0, so headers sit in row 0 and row labels in column 0, and data
                // cells start at index 1.
                int SPACE_BETWEEN_COLUMNS = 0;
                int SPACE_BETWEEN_ROWS = 0;
                // Layout is suspended while many controls are added and always resumed in finally,
                // even if a load throws.
                tableLayout.SuspendLayout();
                tableLayout.ColumnCount = _columnsDefs.Count + 1;
                // Only the styles already in the collection become AutoSize; raising ColumnCount
                // or RowCount does not add style entries.
                tableLayout.ColumnStyles.Cast<ColumnStyle>().ToList().ForEach( ( c ) => c.SizeType = SizeType.AutoSize );
                tableLayout.RowCount = _rowsDefs.Count + 1;
                tableLayout.RowStyles.Cast<RowStyle>().ToList().ForEach( ( r ) => r.SizeType = SizeType.AutoSize );
                foreach ( var rowIndex in Enumerable.Range( 0, _rowsDefs.Count ) )
                {
                    var lbl = new Label();
                    tableLayout.Controls.Add( lbl, SPACE_BETWEEN_COLUMNS, rowIndex + SPACE_BETWEEN_ROWS + 1 );
                    lbl.Text = _rowsDefs[rowIndex].Name;
                    lbl.AutoSize = true;
                    lbl.Dock = DockStyle.Fill;
                    lbl.TextAlign = ContentAlignment.MiddleRight;
                    var controlsCreated = new List<Control>();
                    foreach ( var columnIndex in Enumerable.Range( 0, _columnsDefs.Count ) )
                    {
                        // Column headers are created during the first row only, so each appears
                        // once.
                        if ( rowIndex == 0 )
                        {
                            var lblDevice = new Label();
                            tableLayout.Controls.Add( lblDevice, columnIndex + SPACE_BETWEEN_COLUMNS + 1, SPACE_BETWEEN_ROWS );
                            lblDevice.Text = _columnsDefs[columnIndex].Name;
                            lblDevice.AutoSize = true;
                            lblDevice.Dock = DockStyle.Fill;
                            lblDevice.Margin = new Padding( 3, 3, 3, 0 );
                            lblDevice.TextAlign = ContentAlignment.BottomCenter;
                        }

                        var control = (Control)Activator.CreateInstance( _columnsDefs[columnIndex].ControlType );
                        // Looked up by the created instance's type, so the column type must match
                        // an initializer key exactly.
                        _initializers[control.GetType()]( control );

                        string propertyName = getPropertyName( columnIndex, rowIndex );
                        // The control is placed in the table before binding, so a parameter
                        // missing from the device hides a control already in the grid.
                        tableLayout.Controls.Add( control, columnIndex + SPACE_BETWEEN_COLUMNS + 1, rowIndex + SPACE_BETWEEN_ROWS + 1 );
                        loader.LoadControl( propertyName, control, null );
                        controlsCreated.Add( control );
                    }

                    if ( posBuild != null )
                    {
                        // Receives this row's controls in column order, after all of them are
                        // bound.
                        posBuild( controlsCreated );
                    }
                }
            }
            finally
            {
                tableLayout.ResumeLayout();
            }
        }


        /// <summary>
        /// Default stores of settings per column
        /// </summary>
        private class ColumnDefinition
        {
            /// <summary>
            /// The column title
            /// </summary>
            [ SuppressMessage( "StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "TODO: Fix and remove this when possible." ) ]
            public string Name;

            /// <summary>
            /// The control type associated with the column 
            /// </summary>
            [ SuppressMessage( "StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "TODO: Fix and remove this when possible." ) ]
            public Type ControlType;
        }

        /// <summary>
        /// Default stores of settings per row
        /// </summary>
        private class RowDefinition
        {
            /// <summary>
            /// The row title
            /// </summary>
            [ SuppressMessage( "StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "TODO: Fix and remove this when possible." ) ]
            public string Name;
        }

        /// <summary>
        /// Exposes the GetPropertyName delegate.
        /// </summary>
        /// <param name="columnIndex">The column index</param>
        /// <param name="rowIndex">The row index</param>
        /// <returns>
        /// The property name
        /// </returns>
        public delegate string GetPropertyName( int columnIndex, int rowIndex );
    }
}

using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.PropertyView
{
    #region PropertyViewModel
    /// <summary>
    /// The <see cref="PropertyViewModel"/> class is necessary for representing a list of PropertyItems with a <see cref="PropertyView"/>.
    /// </summary>
    /// <remarks>
    /// Each <see cref="PropertyModel"/> contains a TreeTableModel which is necessary for the PropertyView.
    /// </remarks>
    public class PropertyViewModel : PropertyModel
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of a <see cref="PropertyViewModel"/> object.
        /// </summary>
        public PropertyViewModel()
            : base()
        {
            // Removes every column the base created so the model always ends up with exactly the
            // two columns below.
            while (this.UnderlyingModel.ColumnCount > 0)
                this.UnderlyingModel.RemoveColumn(0);

            // Property name column, left aligned and edited with a plain text box; its last
            // argument is false.
            this.UnderlyingModel.AddColumn(Strings.Property, HorizontalAlignment.Left, GenericPropertyViewRenderer.Control, TextBoxTreeTableViewEditor.TextBox, false);
            // Value column using the generic renderer and editor; its last argument is true.
            this.UnderlyingModel.AddColumn(Strings.Value, HorizontalAlignment.Left, GenericPropertyViewRenderer.Control, GenericPropertyViewEditor.Control, true);
        }

        /// <summary>
        /// Create a ne instance of a <see cref="PropertyViewModel"/> object and specify initial data values.
        /// </summary>
        /// <param name="provider"><see cref="IPropertyModelProvider"/> that provides the initial data values.</param>
        public PropertyViewModel(IPropertyModelProvider provider)
            : base(provider)
        {
            // Same column setup as the default constructor, so both constructors produce the same
            // layout.
            while (this.UnderlyingModel.ColumnCount > 0)
                this.UnderlyingModel.RemoveColumn(0);

            this.UnderlyingModel.AddColumn(Strings.Property, HorizontalAlignment.Left, GenericPropertyViewRenderer.Control, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Strings.Value, HorizontalAlignment.Left, GenericPropertyViewRenderer.Control, GenericPropertyViewEditor.Control, true);
        }
        #endregion
    }
    #endregion
}

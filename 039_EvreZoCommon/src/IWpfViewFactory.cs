using System.Windows.Controls;
using System.Windows.Media;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace EvreZo.Common
{
    /// <summary>
    /// Describes a view without creating one. Create builds the IWpfView, which carries its own
    /// caption, description and icons.
    /// </summary>
    [ReleasedInterface]
    public interface IWpfViewFactory
    {
        #region Public Properties

        /// <summary>
        /// Gets the caption of this view.
        /// </summary>
        string Description
        {
            get;
        }

        /// <summary>
        /// Gets the large icon of this view.
        /// </summary>
        ImageSource LargeIcon
        {
            get;
        }

        /// <summary>
        /// Gets the name of this view which is used internally.
        /// </summary>
        string Name
        {
            // Kept apart from Description: this is the internal key and Description is the caption
            // shown to the user. Changing the caption must not change Name.
            get;
        }

        /// <summary>
        /// Gets the small icon of this view.
        /// </summary>
        ImageSource SmallIcon
        {
            get;
        }
        #endregion Public: Properties

        #region Public: Operations
        /// <summary>
        /// Creates a view of type IWpfView.
        /// </summary>
        /// <returns>A <see cref="IWpfView" />.</returns>
        IWpfView Create();
        #endregion Public: Operations
    }
}

using System;

namespace EvreZo.Common.Plugin
{
    using System.Drawing;
    using System.Windows.Controls;

    /// <summary>
    /// Presents a WPF user control as a named page with an identifier and an icon. Icon is a
    /// System.Drawing icon, not a WPF image source. IsHidden can be set but not read back.
    /// Disposable so the owner can release the wrapper's resources.
    /// </summary>
    public interface IWpfUserControlWrapper : IDisposable
    {
        /// <summary>
        /// Gets the wpf user control.
        /// </summary>
        /// <value>
        /// The wpf user control.
        /// </value>
        UserControl WpfUserControl { get; }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        /// <value>
        /// The icon.
        /// </value>
        Icon Icon { get; }

        /// <summary>
        /// Gets the name of the page.
        /// </summary>
        /// <value>
        /// The name of the page.
        /// </value>
        string PageName { get; }

        /// <summary>
        /// Gets the page identifier.
        /// </summary>
        /// <value>
        /// The page identifier.
        /// </value>
        string PageIdentifier { get; }

        /// <summary>
        /// Gets a value indicating whether this instance has online mode.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has online mode; otherwise, <c>false</c>.
        /// </value>
        bool HasOnlineMode { get; }

        /// <summary>
        /// Sets a value indicating whether this instance is hidden.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is hidden; otherwise, <c>false</c>.
        /// </value>
        bool IsHidden { set; }
    }
}

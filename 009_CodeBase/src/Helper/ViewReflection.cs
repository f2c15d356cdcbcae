namespace CodeBase.Helper
{
    using System;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.DeviceEditor;

    /// <summary>
    /// This class is used to handle the interaction with the user interface.
    /// </summary>
    public static class ViewReflection
    {
        /// <summary>
        /// Finds the control recursive by type.
        /// </summary>
        /// <param name="parentControl">The parent control.</param>
        /// <param name="typeName">Name of the type.</param>
        /// <returns>Returns a control that matches the type.</returns>
        public static Control FindControlByType(Control parentControl, string typeName)
        {
            // Compares the simple type name only, so a class with that name in any namespace
            // matches.
            return FindControl(parentControl, (Control control) => { return control.GetType().Name == typeName; });
        }

        /// <summary>
        /// Finds the control recursive by type.
        /// </summary>
        /// <typeparam name="T">Referenced Type.</typeparam>
        /// <param name="parentControl">The parent control.</param>
        /// <returns>Returns a control that matches the type.</returns>
        public static T FindControlByType<T>(Control parentControl) where T : class
        {
            // The is-test also matches controls of types derived from T.
            return FindControl(parentControl, (Control control) => { return control is T; }) as T;
        }

        /// <summary>
        /// Finds the control recursive by name.
        /// </summary>
        /// <param name="parentControl">The parent control.</param>
        /// <param name="controlName">Name of the control.</param>
        /// <returns>Return a control that matches the name.</returns>
        public static Control FindControlByName(Control parentControl, string controlName)
        {
            return FindControl(parentControl, (Control control) => { return control.Name  == controlName; });
        }

        /// <summary>
        /// Finds the page control with the specified identifier recursive by name.
        /// </summary>
        /// <param name="parentControl">The parent control.</param>
        /// <param name="pageIdentifier">The identifier.</param>
        /// <returns>Return a control that matches the name.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification = "DoNotCastUnnecessarily suggests invalid.")]
        public static Control FindControlByPageIdentifier(Control parentControl, string pageIdentifier)
        {
            // Only controls implementing IEditorPageAppearance are considered. The identifier
            // comparison is ordinal and case-sensitive.
            return FindControl(parentControl, (Control control) => { return control is IEditorPageAppearance  && (control as IEditorPageAppearance).PageIdentifier == pageIdentifier; });
        }

        /// <summary>
        /// Finds the control.
        /// </summary>
        /// <param name="parentControl">The parent control.</param>
        /// <param name="match">The match predicate.</param>
        /// <returns>Return a control that matches the predicate.</returns>
        public static Control FindControl(Control parentControl, Predicate<Control> match)
        {
            Control firstChild;

            // Depth-first, pre-order: each child is tested before its own children, and
            // parentControl itself is never tested. Returns the first match or null; parentControl
            // must not be null.
            foreach (Control child in parentControl.Controls)
            {
                if (match(child))
                {
                    return child;
                }

                // A match deep inside an earlier child wins over a direct child that comes later.
                firstChild = FindControl(child, match);

                if (firstChild != null)
                {
                    return firstChild;
                }
            }

            return null;
        }
    }
}

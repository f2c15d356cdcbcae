using System.Collections.Generic;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisualEditor.IntegratedVisu
{
    /// <summary>
    /// Helper class to use standard dialogs within <see cref="IContext"/>.
    /// </summary>
    internal sealed class DialogInterface : IDialogInterface
    {
        /// <summary>
        /// Set a value of the dialog.
        /// </summary>
        /// <param name="stVariableName">The variable name without Dialog. prefix.</param>
        /// <param name="value">The value (Must be a simple IEC value type).</param>
        public void SetValue(string stVariableName, object value)
        {
            // Overwrites an existing value. Names differ only in case match the same entry, so the
            // stored key keeps its first casing.
            if(_values.ContainsKey(stVariableName))
            {
                _values.Remove(stVariableName);
            }
            _values.Add(stVariableName, value);
        }

        /// <summary>
        /// Get a value of the dialog.
        /// </summary>
        /// <param name="stVariableName">The variable name without Dialog. prefix.</param>
        /// <returns>The value or null.</returns>
        public object GetValue(string stVariableName)
        {
            object result = null;
            // An unknown name returns null, the same as a name that was stored with a null value.
            if (_values.ContainsKey(stVariableName))
            {
                result = _values[stVariableName];
            }
            return result;
        }

        /// <summary>
        /// Get a list of used variables.
        /// </summary>
        public ICollection<string> Variables
        {
            // A live view of the keys. It changes as values are set and must not be enumerated
            // while SetValue runs.
            get { return _values.Keys; }
        }

        /// <summary>
        /// The values of the dialog.
        /// </summary>
        private Dictionary<string, object> _values = new Dictionary<string, object>(System.StringComparer.OrdinalIgnoreCase);
    }
}

using System;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.TaskConfig;
using CodeBase.Customization.Serializable;
using CodeBase.Helper;

namespace CodeBase.Customization
{
    /// <summary>
    /// Represents a OemValue based on <see cref="KindOfTask"/>.
    /// </summary>
    /// <seealso cref="CodeBase.Customization.ITaskValue{_3S.ElreVia.TaskConfig.KindOfTask}" />
    public class TaskType : ITaskValue<KindOfTask>
    {
        private OemValue _taskType;
        /// <summary>
        /// A null Value leaves this empty, and ValidValues then falls back to the full list.
        /// </summary>
        SplittedOemValues _acceptedValues;

        public TaskType(OemValue value)
        {
            if (value == null)
            {
                this.HasValue = false;
                value = new OemValue();
            }
            else
            {
                this.HasValue = true;
            }

            _taskType = value;
            _acceptedValues = new SplittedOemValues(_taskType.Value);
        }

        public KindOfTask DefaultValue
        {
            get
            {
                if (this.IsReadOnly)
                {
                    // Read-only uses the first accepted kind.
                    return this.ValidValues[0];
                }

                if (!String.IsNullOrEmpty(_taskType.Default))
                {
                    // Convert throws ArgumentException if the Default text is not a KindOfTask
                    // name.
                    return this.Convert(_taskType.Default);
                }

                if (this.ValidValues.Length!=0)
                {
                    return this.ValidValues[0];
                }

                // Only reached when Value splits into no entries.
                return KindOfTask.TaskStateUndefined;
            }
        }

        /// <summary>
        /// Gets the valid values for this attribute.
        /// </summary>
        /// <value>
        /// The valid values.
        /// </value>
        public KindOfTask[] ValidValues
        {
            get 
            {
                // A missing or empty Value allows these five kinds; undefined is never offered.
                if (String.IsNullOrEmpty(_taskType.Value))
                {
                    return new KindOfTask[] { KindOfTask.TaskStateRunning, KindOfTask.TaskStateCyclic, KindOfTask.TaskStateExternEvent, KindOfTask.TaskStateFreeWheeling, KindOfTask.TaskStateBackground };
                }

                // Converted on each read; any unknown name in the file throws here.
                return this._acceptedValues.Values.Select(av => this.Convert(av)).ToArray();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this value is read only.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public bool IsReadOnly
        {
            get { return this._acceptedValues.IsReadOnly; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has one value at least.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has value; otherwise, <c>false</c>.
        /// </value>
        public bool HasValue
        {
            get;
            private set;
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The type converted value.</returns>
        /// <exception cref="System.ArgumentException">The kind of task does not exist.</exception>
        public KindOfTask Convert(string value)
        {
            KindOfTask taskType;
            // Case-insensitive, so "cyclic" parses. Enum.TryParse also accepts numeric text such
            // as "1".
            if (Enum.TryParse(value, true, out taskType))
            {
                return taskType;
            }

            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "The kind of task {0} not exists.", value));
        }

        /// <summary>
        /// Valides the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if is valid value; otherwise, <c>false</c></returns>
        public bool ValidadeValue(string value)
        {
            if (!this.HasValue)
            {
                return true;
            }

            try
            {
                var kindOfTask = this.Convert(value);
                // Routes to the typed overload so string and enum checks share one rule.
                return this.ValidadeValue(kindOfTask);
            }
            catch (ArgumentException)
            {
                // An unparseable name counts as invalid rather than failing.
                return false;
            }
        }

        /// <summary>
        /// Valides the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if is valid value; otherwise, <c>false</c></returns>
        public bool ValidadeValue(KindOfTask value)
        {
            if (!this.HasValue)
            {
                return true;
            }
            // The set comes from ValidValues, so the five-kind default applies when Value is
            // empty.
            return this.ValidValues.Contains(value);
        }
    }

}

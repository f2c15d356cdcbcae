/*
 * Shows the device bindings of one device in a DataGridView backed by a DeviceDataTable. Setup
 * must run first: it fixes the binding type and picks the properties marked VisibleInGridAttribute
 * in declaration order. It then creates one table column and one grid column for each of those
 * properties. Reload fills the rows from the adapter and queues verification, and Save writes the
 * rows back by position, with table row i going to binding i. FindCell maps the positions that
 * verifiers report to cells through PositionIdAttribute.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CodeBase.DeviceBinding;
using CodeBase.Mappings.Verifiers;

namespace CodeBase.Grid
{
    /// <summary>
    /// Grid of the device bindings of a device editor page: one row per binding of the device
    /// (in the order of their index), one column per property marked <see cref="VisibleInGridAttribute"/>.
    /// </summary>
    public class DeviceDataGrid : DataGridView
    {
        /// <summary>The platform's standard commands that the grid handles.</summary>
        private static readonly Guid GuidEditDelete = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");

        private static readonly Guid GuidEditSelectAll = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");

        private DeviceAdapter _adapter;

        private Type _bindingType;

        private int _projectHandle;

        private Guid _objectGuid;

        private List<PropertyInfo> _properties = new List<PropertyInfo>();

        /// <summary>
        /// Parallel to the table rows: Table.Rows[i] was filled from _bindings[i], and Save pairs
        /// them by that same index.
        /// </summary>
        private List<IDeviceBinding> _bindings = new List<IDeviceBinding>();

        /// <summary>
        /// Gets the rows of the grid, one per device binding.
        /// </summary>
        public DeviceDataTable Table { get; private set; }

        /// <summary>
        /// Gets the device bindings that the rows show, as last reloaded or saved.
        /// </summary>
        public IList<IDeviceBinding> DeviceBindings
        {
            // The wrapper is over the current list instance, so a list returned before Reload or
            // Save keeps showing the old bindings after _bindings is replaced.
            get { return _bindings.AsReadOnly(); }
        }

        /// <summary>
        /// Converts a cell value to the type of the property it is stored in. An empty cell fits
        /// a property that can hold null.
        /// </summary>
        /// <returns>false when the value does not convert to that type.</returns>
        public static bool TryParse(Type propertyType, object value, out object result)
        {
            result = null;
            if (value == null || value is DBNull)
            {
                // Null or DBNull fits reference types and Nullable<T>. For example, an empty cell
                // for an int property fails, while for an int? property it succeeds with the
                // result null.
                return !propertyType.IsValueType || Nullable.GetUnderlyingType(propertyType) != null;
            }

            // A value that already has the property type passes through unchanged.
            if (propertyType.IsInstanceOfType(value))
            {
                result = value;
                return true;
            }

            try
            {
                // Otherwise the value goes through its invariant-culture string to the
                // TypeDescriptor converter of the underlying type. For example, the string "12"
                // for an int? property is converted by Int32's converter to 12.
                var converter = TypeDescriptor.GetConverter(Nullable.GetUnderlyingType(propertyType) ?? propertyType);
                result = converter.ConvertFrom(null, CultureInfo.InvariantCulture, Convert.ToString(value, CultureInfo.InvariantCulture));
                // A converter that returns null counts as a failure.
                return result != null;
            }
            catch (Exception)
            {
                // Any exception from the converter, for example for "abc" into an int, becomes
                // false rather than reaching the caller.
                result = null;
                return false;
            }
        }

        /// <summary>
        /// Binds the grid to the bindings of the adapter's (first) type of one device and builds
        /// its columns.
        /// </summary>
        /// <param name="isReadOnly">No cell can be edited.</param>
        /// <param name="allowUserToAddRows">The user may add a binding in the new row.</param>
        /// <param name="allowUserToDeleteRows">The user may delete bindings.</param>
        public void Setup(DeviceAdapter deviceAdapter, int projectHandle, Guid objectGuid, bool isReadOnly = false, bool allowUserToAddRows = false, bool allowUserToDeleteRows = false)
        {
            _adapter = deviceAdapter;
            // Only the adapter's first device type is used; First throws when the adapter reports
            // none.
            _bindingType = deviceAdapter.GetDeviceTypes().First();
            _projectHandle = projectHandle;
            _objectGuid = objectGuid;

            AutoGenerateColumns = false;
            ReadOnly = isReadOnly;
            // A read-only grid overrides both the add permission and the delete permission.
            AllowUserToAddRows = allowUserToAddRows && !isReadOnly;
            AllowUserToDeleteRows = allowUserToDeleteRows && !isReadOnly;

            // Declaration order of the properties gives the column order.
            _properties = _bindingType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetCustomAttributes(typeof(VisibleInGridAttribute), true).Length != 0)
                .OrderBy(p => p.MetadataToken)
                .ToList();

            // The invariant locale matches the invariant-culture conversion that TryParse uses.
            Table = new DeviceDataTable { Locale = CultureInfo.InvariantCulture };
            Columns.Clear();
            foreach (var property in _properties)
            {
                // A property without a setter, or one marked ReadOnlyPropertyAttribute, gives a
                // read-only column in both the table and the grid.
                Table.Columns.Add(new DeviceDataColumn(property.Name, property.PropertyType) { ReadOnly = !property.CanWrite || IsAlwaysReadOnly(property) });
                Columns.Add(CreateColumn(property));
            }

            // AutoGenerateColumns is off, so binding shows only the columns created above, matched
            // to the table through DataPropertyName.
            DataSource = Table;
        }

        /// <summary>
        /// Loads the bindings of the device (through the open editor where there is one) into the
        /// rows and queues their verification.
        /// </summary>
        public void Reload()
        {
            // Only bindings of exactly the binding type are kept, not subtypes. They are sorted by
            // Index, with bindings that aren't indexed sorting as 0; OrderBy is stable, so equal
            // indexes keep their load order.
            _bindings = _adapter.LoadDevices(_projectHandle, _objectGuid, true)
                .Where(b => b.GetType() == _bindingType)
                .OrderBy(b => b is IDeviceIndexed ? ((IDeviceIndexed)b).Index : 0)
                .ToList();

            Table.Rows.Clear();
            foreach (var binding in _bindings)
            {
                var row = Table.NewRow();
                foreach (var property in _properties)
                {
                    row[property.Name] = IsObfuscated(property, binding) ? null : property.GetValue(binding, null);
                }

                Table.Rows.Add(row);
            }

            // AcceptChanges marks the loaded rows Unchanged, so later edits and deletions are
            // tracked from this point on.
            Table.AcceptChanges();
            for (int i = 0; i < _bindings.Count; i++)
            {
                // The same index i is used for the binding, the table row and the grid row.
                UpdateErrorText.Instance.AddDeviceBinding(i, _bindings[i], _adapter, Table, _projectHandle, _objectGuid);
                UpdateReadOnlyCells(i);
            }
        }

        /// <summary>
        /// Writes the rows back: each row's values into its binding (a new row makes a new
        /// binding), indexed bindings numbered in row order, and the complete list saved.
        /// </summary>
        public void Save()
        {
            // EndEdit commits the cell being edited, so its value reaches the table before it is
            // read.
            EndEdit();
            var bindings = new List<IDeviceBinding>();
            // New bindings take the meta object of an existing binding of the device. When the
            // device has none, the meta object comes from the object manager instead.
            var metaObject = _adapter.LoadDevices(_projectHandle, _objectGuid, true).Select(b => b.MetaObject).FirstOrDefault()
                ?? PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(_projectHandle, _objectGuid);
            for (int i = 0; i < Table.Rows.Count; i++)
            {
                var row = Table.Rows[i];
                // Rows loaded and then deleted stay in Table.Rows as Deleted. Skipping them still
                // advances i, so later rows keep pairing with their own bindings and the deleted
                // binding is simply left out of the list.
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }

                // Rows past the loaded bindings are rows the user added, and each gets a fresh
                // binding.
                IDeviceBinding binding = i < _bindings.Count ? _bindings[i] : CreateBinding(metaObject);
                foreach (var property in _properties.Where(p => p.CanWrite && !IsAlwaysReadOnly(p)))
                {
                    object value;
                    // A value that fails TryParse leaves the property as it was rather than
                    // stopping the save.
                    if (!IsObfuscated(property, binding) && TryParse(property.PropertyType, row[property.Name], out value))
                    {
                        property.SetValue(binding, value, null);
                    }
                }

                var indexed = binding as IDeviceIndexed;
                if (indexed != null)
                {
                    // Indexes are renumbered 0, 1, 2 over the kept rows. For example, deleting the
                    // second of three rows gives the third binding index 1.
                    indexed.Index = bindings.Count;
                }

                bindings.Add(binding);
            }

            // The complete list is saved in Update mode, and _bindings is replaced only after
            // SaveDevices returns.
            _adapter.SaveDevices(bindings, SaveMode.Update, true);
            _bindings = bindings;
        }

        /// <summary>
        /// A position is on this grid when a column's position id, offset by a row's index,
        /// names it (the positions the verifiers report).
        /// </summary>
        public bool CanSelectPosition(long position, int length)
        {
            int row, column;
            // Uses the same lookup as SelectPosition but without its check against the grid's row
            // count.
            return FindCell(position, out row, out column);
        }

        public void SelectPosition(long position, int length)
        {
            int row, column;
            // The row is also checked against the grid's rows, because FindCell accepts row 0 even
            // when there are no bindings.
            if (FindCell(position, out row, out column) && row < Rows.Count)
            {
                ClearSelection();
                CurrentCell = Rows[row].Cells[column];
                CurrentCell.Selected = true;
            }
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == GuidEditDelete)
            {
                // Delete is offered only when deleting is allowed and a real row, not the new-row
                // placeholder, is selected.
                return AllowUserToDeleteRows && SelectedRows.Cast<DataGridViewRow>().Any(r => !r.IsNewRow);
            }

            return commandGuid == GuidEditSelectAll && Rows.Count > 0;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // Reusing the check makes unknown command guids and unavailable commands do nothing.
            if (!CanExecuteStandardCommand(commandGuid))
            {
                return;
            }

            if (commandGuid == GuidEditDelete)
            {
                // The selection is copied with ToList before any row is removed, because removing
                // rows changes SelectedRows.
                foreach (var row in SelectedRows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).ToList())
                {
                    Rows.Remove(row);
                }
            }
            else
            {
                SelectAll();
            }
        }

        /// <summary>
        /// Online, the values are shown and cannot be edited.
        /// </summary>
        public void UpdateOnlineMode(bool isOnline)
        {
            this.ReadOnly = isOnline;
        }

        private static bool IsAlwaysReadOnly(PropertyInfo property)
        {
            return property.GetCustomAttributes(typeof(ReadOnlyPropertyAttribute), true).Length != 0;
        }

        private static bool IsObfuscated(PropertyInfo property, IDeviceBinding binding)
        {
            return property.GetCustomAttributes(typeof(IObfuscatedPropertyAttribute), true).Cast<IObfuscatedPropertyAttribute>().Any(a => a.IsObfuscated(binding));
        }

        private IDeviceBinding CreateBinding(PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject)
        {
            // The binding type needs a public parameterless constructor, and the new binding is
            // tied to the device's meta object.
            var binding = (IDeviceBinding)Activator.CreateInstance(_bindingType);
            binding.SetDeviceBinding(metaObject);
            return binding;
        }

        private void UpdateReadOnlyCells(int rowIndex)
        {
            // Indexes beyond the grid's rows are skipped.
            if (rowIndex >= Rows.Count)
            {
                return;
            }

            for (int i = 0; i < _properties.Count; i++)
            {
                var property = _properties[i];
                // A cell is read-only when any IReadOnlyPropertyAttribute says so for this row's
                // binding, or when its column is read-only. Grid column i and table column i both
                // come from _properties[i].
                var readOnly = property.GetCustomAttributes(typeof(IReadOnlyPropertyAttribute), true).Cast<IReadOnlyPropertyAttribute>().Any(a => a.IsReadOnly(_bindings[rowIndex]));
                Rows[rowIndex].Cells[i].ReadOnly = readOnly || Table.Columns[i].ReadOnly;
            }
        }

        private bool FindCell(long position, out int row, out int column)
        {
            long positionId;
            short offset;
            // The position splits into a position id and an offset. A column matches when its
            // PositionIdAttribute has the same offset (a null offset counts as 0), and the row is
            // the position id minus the attribute's position. For example, attribute position 1000
            // and position id 1003 give row 3, which is accepted when there are at least 4
            // bindings. The first matching column wins.
            CodeBase.ThreeS.Utilities.PositionHelperWrapper.SplitPosition(position, out positionId, out offset);
            for (column = 0; column < _properties.Count; column++)
            {
                var positionIdAttribute = _properties[column].GetCustomAttributes(typeof(PositionIdAttribute), true).OfType<PositionIdAttribute>().FirstOrDefault();
                if (positionIdAttribute != null && (positionIdAttribute.Offset ?? 0) == offset)
                {
                    row = (int)(positionId - positionIdAttribute.Position);
                    // Math.Max lets row 0 match even when there are no bindings.
                    if (row >= 0 && row < Math.Max(1, _bindings.Count))
                    {
                        return true;
                    }
                }
            }

            row = -1;
            column = -1;
            return false;
        }

        private DataGridViewColumn CreateColumn(PropertyInfo property)
        {
            DataGridViewColumn column;
            var description = _adapter.GetPropertyDescription(_bindingType, property.Name);
            // Enum properties get a combo box listing every enum value, with the text taken from
            // DescriptionLocalizedAttribute.
            if (property.PropertyType.IsEnum)
            {
                var comboBox = new DataGridViewComboBoxColumn { ValueType = property.PropertyType, DisplayMember = "Text", ValueMember = "Value" };
                comboBox.DataSource = Enum.GetValues(property.PropertyType).Cast<object>()
                    .Select(value => new ListItem(value, GetEnumText(property.PropertyType, value))).ToList();
                column = comboBox;
            }
            else if (description != null && description.IsEnumerationType && description.EnumerationValues != null && property.PropertyType == typeof(int))
            {
                // For an int property that the adapter describes as an enumeration, the stored
                // value is the position in EnumerationValues. For example, choosing the third
                // visible name stores 2.
                var comboBox = new DataGridViewComboBoxColumn { ValueType = typeof(int), DisplayMember = "Text", ValueMember = "Value" };
                comboBox.DataSource = description.EnumerationValues.Select((value, i) => new ListItem(i, value.VisibleName)).ToList();
                column = comboBox;
            }
            else if (property.PropertyType == typeof(bool))
            {
                column = new DataGridViewCheckBoxColumn();
            }
            else if (property.GetCustomAttributes(typeof(MappingVariableNameVerifierAttribute), true).Length != 0)
            {
                // Properties checked by MappingVariableNameVerifierAttribute are edited with the
                // single-line mapping variable editor.
                column = new DataGridViewSingleLineMappingVariableColumn();
            }
            else
            {
                column = new DataGridViewTextBoxColumn();
            }

            var displayName = property.GetCustomAttributes(typeof(DisplayNameLocalizedAttribute), true).OfType<DisplayNameLocalizedAttribute>().FirstOrDefault();
            column.Name = property.Name;
            column.DataPropertyName = property.Name;
            // The header text comes from DisplayNameLocalizedAttribute first, then the adapter's
            // non-empty visible name, then the property name.
            column.HeaderText = displayName != null ? displayName.DisplayName : description != null && !string.IsNullOrEmpty(description.VisibleName) ? description.VisibleName : property.Name;
            column.ReadOnly = !property.CanWrite || IsAlwaysReadOnly(property);
            return column;
        }

        private static string GetEnumText(Type enumType, object value)
        {
            // The field is looked up by the value's name. A combined flags value such as "A, B"
            // has no field and falls back to ToString.
            var field = enumType.GetField(value.ToString());
            var attribute = field == null ? null : field.GetCustomAttributes(typeof(DescriptionLocalizedAttribute), false).OfType<DescriptionLocalizedAttribute>().FirstOrDefault();
            return attribute != null ? attribute.Description : value.ToString();
        }

        /// <summary>A value of a combo box column and its text.</summary>
        private class ListItem
        {
            public ListItem(object value, string text)
            {
                Value = value;
                Text = text;
            }

            public object Value { get; private set; }

            public string Text { get; private set; }
        }
    }
}

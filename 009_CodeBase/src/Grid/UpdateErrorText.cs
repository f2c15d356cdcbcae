using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.DeviceBinding;
using CodeBase.Messages;
using Message = CodeBase.Messages.Message;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace CodeBase.Grid
{
  /// <summary>
  /// Updates the error text for processes in the Value column of the DeviceBindingEditor.
  /// </summary>
  public class UpdateErrorText
  {
    private static UpdateErrorText instance;
    private object _lock;
    private bool _hasDeviceBinding;
    private bool _isRunnning;
    private List<Task> _tasks;
    private ComponentManager _componentManager;
    private SynchronizationContext _uiContext;

    /// <summary>
    /// Creates a new instance of the class <see cref="UpdateErrorText"/>
    /// </summary>
    private UpdateErrorText()
    {
      this._hasDeviceBinding = false;
      this._isRunnning = false;
      this._lock = new object();
      this._tasks = new List<Task>();
      this._componentManager = ComponentManager.Singleton;
      // Application.Idle is tied to the message loop of the subscribing thread, so the first
      // access to Instance decides which thread's idle events drive the checks.
      Application.Idle += OnApplicationIdle;
    }

    /// <summary>
    /// Gets the instance of this class.
    /// </summary>
    /// <value>the instance of this class.</value>
    public static UpdateErrorText Instance
    {
      get
      {
        if (instance == null)
        {
          instance = new UpdateErrorText();
        }
        return instance;
      }
    }

    /// <summary>
    /// Adds a device binding process to queue.
    /// </summary>
    /// <param name="rowIndex">Row of the process.</param>
    /// <param name="deviceBinding"><see cref="IDeviceBinding"/> that should be updated.</param>
    /// <param name="deviceAdapter"><see cref="DeviceAdapter"/> containing the logic for the validation.</param>
    /// <param name="deviceDataTable"><see cref="DeviceDataTable"/> containting the data with validation results.</param>
    /// <param name="projectHandle">Project handle of open instance.</param>
    /// <param name="objectGuid">Object guid of open instance</param>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "The parameter name is correct.")]
    public void AddDeviceBinding(int rowIndex, IDeviceBinding deviceBinding, DeviceAdapter deviceAdapter, DeviceDataTable deviceDataTable, int projectHandle, Guid objectGuid)
    {
      lock (this._lock)
      {
        this._tasks.Add(new Task { RowIndex = rowIndex, DeviceBinding = deviceBinding, DeviceAdapter = deviceAdapter, DeviceDataTable = deviceDataTable, ProjectHandle = projectHandle, ObjectGuid = objectGuid });
      }
      // This tells the idle handler that the queue has work. A row added while a run is in
      // progress sets it again, so the next idle event starts another run.
      this._hasDeviceBinding = true;
    }

    /// <summary>Triggers the <see cref="Update"/> method when the <see cref="Application.Idle"/> is invoked.</summary>
    /// <param name="sender">Sender of the event.</param>
    /// <param name="e">Parameters of the event.</param>
    private void OnApplicationIdle(object sender, EventArgs e)
    {
      // Idle fires repeatedly. A run starts only when rows are queued, no run is active, and the
      // library load queue is empty.
      if (this._hasDeviceBinding && !this._isRunnning && ((ILanguageModelManager21)SystemInstances.LanguageModelMgr).PendingLibrariesInLoadQueue == 0)
      {
        // Both flags change on the idle thread before the worker starts, so the next idle event
        // cannot start a second worker.
        this._hasDeviceBinding = false;
        this._isRunnning = true;
        this._uiContext = SynchronizationContext.Current;
        new Thread(Update).Start();
      }
    }

    /// <summary>
    /// Updates the error text by using the <see cref="DeviceAdapter.Verifier"/> 
    /// method.
    /// </summary>
    private void Update()
    {
      // A new thread does not take the UI thread's culture, so the startup UI culture is copied to
      // get messages in the editor's language.
      if (this._componentManager != null && !this._componentManager.SameStartupCultureAsOS)
      {
        Thread.CurrentThread.CurrentUICulture = this._componentManager.SpecificStartupCulture;
      }

      // Culture-sensitive parsing and formatting on this thread use en-US, whatever the OS
      // settings.
      Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo("en-US");
      Task[] tasks = null;
      // The queue is taken as a snapshot and emptied under the lock, so AddDeviceBinding is not
      // blocked while rows are checked. Rows added later wait for the next run.
      lock (this._lock)
      {
        tasks = this._tasks.ToArray();
        this._tasks.Clear();
      }

      try
      {
        foreach (Task task in tasks)
        {
          // Rows whose editor (same project handle and object guid) has closed are skipped.
          if (SystemInstances.Engine.EditorManager.GetEditors().Any(editor => editor.ProjectHandle == task.ProjectHandle && editor.ObjectGuid == task.ObjectGuid))
          {
            int rowIndex = task.RowIndex;
            IDeviceBinding deviceBinding = task.DeviceBinding;
            DeviceAdapter deviceBindingAdapter = task.DeviceAdapter;
            DeviceDataTable deviceDataTable = task.DeviceDataTable;
            int columnsCount = deviceDataTable.Columns.Count;
            DeviceAdapter.ReloadMappingVariables(deviceBinding);
            for (int columnIndex = 0; columnIndex < columnsCount; columnIndex++)
            {
              DeviceDataColumn column = null;
              DataRow row = null;
              object value = null;
              this._uiContext.Send(state =>
              {
                column = deviceDataTable.Columns[columnIndex] as DeviceDataColumn;
                // The table may have lost rows since the row was queued. An index past the end
                // leaves every column of that row unchecked.
                if (deviceDataTable.Rows.Count > rowIndex)
                {
                  row = deviceDataTable.Rows[rowIndex];
                  // Clears any earlier message, so a cell that is now valid loses its old error.
                  row.SetColumnError(column, string.Empty);
                  if (!column.ReadOnly)
                  {
                    value = row[columnIndex];
                  }
                }
              }, null);
              if (row != null)
              {
                string errorText = string.Empty;
                // Read-only columns skip the type check but still go through the verifier.
                if (!column.ReadOnly)
                {
                  object result = null;
                  if (!DeviceDataGrid.TryParse(column.PropertyType, value, out result))
                  {
                    errorText = Strings.DeviceDataGrid_DataTypeDoesNotMatch;
                  }
                }

                // The verifier runs only after the type check passes, so a type mismatch takes
                // precedence.
                if (string.IsNullOrEmpty(errorText))
                {
                  // The column name must match a property name of the binding's runtime type.
                  PropertyDescriptor property = TypeDescriptor.GetProperties(deviceBinding.GetType())[column.ColumnName];
                  Message error = deviceBindingAdapter.Verifier(deviceBinding, property.Name);
                  if (error != null)
                  {
                    errorText = error.Text;
                  }
                }

                string helper = string.IsNullOrEmpty(errorText) ? string.Empty : errorText;
                this._uiContext.Send(state => row.SetColumnError(column, helper), null);
              }
            }
          }
        }
      }
      catch (Exception)
      {
        throw;
      }
      finally
      {
        // Runs even when a check throws, so later idle events can start a new run.
        this._isRunnning = false;
      }
    }

    /// <summary>
    /// All necessary informations needed to update error text of a <see cref="IDeviceBinding"/>.
    /// </summary>
    private class Task
    {
      /// <summary>
      /// Gets or sets the index of the row.
      /// </summary>
      /// <value>The index of the row.</value>
      public int RowIndex { get; set; }

      /// <summary>
      /// Gets or sets the <see cref="IDeviceBinding"/> needs to calculated.
      /// </summary>
      /// <value>The <see cref="IDeviceBinding"/> needs to calculated.</value>
      public IDeviceBinding DeviceBinding { get; set; }

      /// <summary>
      /// Gets or sets the <see cref="DeviceAdapter"/> related to the device binding.
      /// </summary>
      /// <value>The <see cref="DeviceAdapter"/> related to the device binding.</value>
      public DeviceAdapter DeviceAdapter { get; set; }

      /// <summary>
      /// Gets or sets the <see cref="DeviceDataTable"/> that contains the device binding.
      /// </summary>
      /// <value>The <see cref="DeviceDataTable"/> that contains the device binding.</value>
      public DeviceDataTable DeviceDataTable { get; set; }

      /// <summary>
      /// Gets or sets the project handle of the current project.
      /// </summary>
      /// <value>Project handle of the current project</value>
      public int ProjectHandle { get; set; }

      /// <summary>
      /// Gets or sets the object guid of the current project object.
      /// </summary>
      /// <value>Object guid of the current project object</value>
      public Guid ObjectGuid { get; set; }
    }
  }
}

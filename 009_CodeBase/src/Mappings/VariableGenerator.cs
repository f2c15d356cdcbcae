namespace CodeBase.Mappings
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.GVLObject;
    using PELTELOR.ElreVia.Redundancy;

    using CodeBase.DeviceBinding;
    using CodeBase.DeviceBinding.SavingDevices;
    using CodeBase.Gvl;
    using CodeBase.Grid;
    using CodeBase.Helper;

    using Utility;

    /// <summary>
    /// Provides methods for generating new variables to a GVL.
    /// </summary>
    public class VariableGenerator
    {
        /// <summary>
        /// Project handle.
        /// </summary>
        private int _projectHandle;

        /// <summary>
        /// Device's guid.
        /// </summary>
        private Guid _deviceObjectGuid;

        /// <summary>
        /// GVL's name.
        /// </summary>
        private string _gvlName;

        /// <summary>
        /// Model's name.
        /// </summary>
        private string _modelName;

        /// <summary>
        /// Variable type (optional).
        /// </summary>
        private string _type;

        /// <summary>
        /// GVL's id.
        /// </summary>
        private Guid _gvlId;

        /// <summary>
        /// Variables generation counter.
        /// </summary>
        private int _counter;

        /// <summary>
        /// Application guid.
        /// </summary>
        private Guid _applicationGuid;

        /// <summary>
        /// Precompile context.
        /// </summary>
        private IPreCompileContext _preCompileContext;

        /// <summary>
        /// GVL helper.
        /// </summary>
        private GvlHelper _helper;

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableGenerator"/> class.
        /// </summary>
        /// <param name="editor">Device editor.</param>
        /// <param name="gvlName">Name of the container GVL.</param>
        /// <param name="modelName">Device model name.</param>
        /// <param name="type">Variable type (optional).</param>
        public VariableGenerator(IEditor editor, string gvlName, string modelName, string type = null)
            : this(editor.ProjectHandle, editor.ObjectGuid, gvlName, modelName, type)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableGenerator"/> class.
        /// </summary>
        /// <param name="projectHandle">ELREVIA project handle.</param>
        /// <param name="deviceObjectGuid">Device object guid.</param>
        /// <param name="gvlName">Name of the container GVL.</param>
        /// <param name="modelName">Device model name.</param>
        /// <param name="type">Variable type (optional).</param>
        public VariableGenerator(int projectHandle, Guid deviceObjectGuid, string gvlName, string modelName, string type = null)
        {
            // The counter starts at zero for each generator, so the first generated suffix is 0001
            // and numbering continues across later calls on the same instance.
            this._counter = 0;
            this._projectHandle = projectHandle;
            this._deviceObjectGuid = deviceObjectGuid;
            // The precompile context is captured once here, so every existence check made by this
            // instance reads the same context.
            this._preCompileContext = GvlHelper.GetPrecompileContext(projectHandle);
            this._gvlName = gvlName;
            this._modelName = modelName;
            this._type = type;
            this._helper = new GvlHelper();

            IProject project = SystemInstances.Engine.Projects.GetProjectByHandle(this._projectHandle);
            // Generated array and scalar types are resolved against the application that is active
            // when the generator is built, not at generation time.
            this._applicationGuid = project.ActiveApplication;
        }

        /// <summary>
        /// Generates the variables for mappings that holds mapping variables but that do not have values.
        /// </summary>
        /// <param name="bindingType">Binding type to filter </param>
        /// <param name="propertyName">Device parameter namer.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exceptions is appropriate here.")]
        public void GenerateVariablesByMappingVariable(Type bindingType, string propertyName)
        {
            // Nothing is loaded or changed when the target GVL is ambiguous or has the wrong type;
            // the error has already been shown to the user.
            if (!this.MaintainsGvlObject())
            {
                return;
            }

            // The storage is static and is replaced on every call, so two generations must not run
            // at the same time.
            GenerationStorage.LoadGenerationStorage(this._projectHandle, this._deviceObjectGuid, bindingType, propertyName);

            var bindingsToSave = new List<IDeviceBinding>();

            bool legacyErrorFlag = true;
            try
            {
                this._helper.OpenTransaction(this._projectHandle, this._gvlId);

                SavingDeviceRepository savingDeviceRepository = new SavingDeviceRepository();
                foreach (var binding in GenerationStorage.Mappings)
                {
                    IDeviceBinding deviceBinding = binding;
                    // A binding whose editor gives no object to modify cancels the whole run: the
                    // transaction is rolled back and, because the flag stays false, nothing is
                    // saved.
                    legacyErrorFlag = savingDeviceRepository.GetSavingDevice(deviceBinding, SaveMode.TryUseEditorSave).DeviceEditor.GetObjectToModify() != null;
                    if (!legacyErrorFlag)
                    {
                        this._helper.RollbackTransaction();
                        break;
                    }

                    // Only empty values get a generated name; a value that is already set or a
                    // property marked read-only for this binding is kept as it is.
                    bool useDefault = string.IsNullOrEmpty(Convert.ToString(GenerationStorage.PropInfo.GetValue(binding, null), CultureInfo.InvariantCulture)) && !GenerationStorage.IsPropertyReadonly(binding);
                    if (useDefault)
                    {
                        string variableName = this.GetNextVariable(binding);

                        IMappingVariable mappingVariable = binding as IMappingVariable;
                        if (mappingVariable.MappingVariable.AccessName.Split('.').Length <= 1)
                        {
                            // The property is assigned its own value, which runs the setter again
                            // for names without a dot before the access name is resolved below.
                            mappingVariable.MappingVariable.VariableName = mappingVariable.MappingVariable.VariableName;
                        }

                        IIdentifierInfo variableIdentifierInfo = GvlHelper.GetVariableIdentifierInfo(this._applicationGuid, this._preCompileContext, mappingVariable.MappingVariable.AccessName);
                        // When the mapped variable's type cannot be resolved, the reserved name is
                        // not written back and no GVL entry is made, but the binding is still
                        // saved.
                        if (variableIdentifierInfo.Type != null)
                        {
                            IArrayType arrayType = variableIdentifierInfo.Type as IArrayType;
                            if (arrayType == null)
                            {
                                // A type given to the constructor takes precedence over the type
                                // resolved from the mapping.
                                string value = this._type ?? variableIdentifierInfo.Type.ToString();
                                variableName = this._helper.CreateVariable(variableName, value);
                            }
                            else
                            {
                                ArrayDimensionPair[] dimensionPairs = new ArrayDimensionPair[arrayType.Dimensions.Length];
                                for (int i = 0; i < arrayType.Dimensions.Length; i++)
                                {
                                    // Bounds are parsed as plain integers, so a bound given by a
                                    // constant name instead of a literal makes Parse throw and
                                    // sends the run to the rollback below.
                                    int lower = int.Parse(arrayType.Dimensions[i].LowerBorder.ToString(), CultureInfo.InvariantCulture);
                                    int upper = int.Parse(arrayType.Dimensions[i].UpperBorder.ToString(), CultureInfo.InvariantCulture);
                                    dimensionPairs[i] = new ArrayDimensionPair(lower, upper);
                                }

                                var value = this._type ?? arrayType.Base.ToString();
                                variableName = this._helper.CreateArray(variableName, value, dimensionPairs);
                            }

                            // The name returned by the helper is written back, not the requested
                            // one, in case the helper adjusts it.
                            GenerationStorage.PropInfo.SetValue(binding, variableName, null);
                        }
                    }

                    bindingsToSave.Add(binding);
                }
            }
            catch
            {
                // Any failure discards every GVL change made so far in this run, and the flag
                // is cleared, so bindings gathered before the failure are not saved.
                legacyErrorFlag = false;
                this._helper.RollbackTransaction();
            }
            finally
            {
                // Closing is skipped after a rollback, which ends the transaction itself.
                if (this._helper.InTransaction)
                {
                    this._helper.CloseTransaction();
                }
            }

            if (legacyErrorFlag)
            {
                // Bindings are saved only after the GVL transaction is closed, so the saved names
                // refer to variables that already exist.
                GenerationStorage.Adapter.SaveDevices(bindingsToSave, SaveMode.TryUseEditorSave, true, null);
            }
        }

        /// <summary>
        /// Generates the variables for mappings that do not have values.
        /// </summary>
        /// <param name="bindingType">Binding type to filter </param>
        /// <param name="propertyName">Device parameter namer.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exceptions is appropriate here.")]
        public void GenerateVariables(Type bindingType, string propertyName)
        {
            if (!this.MaintainsGvlObject())
            {
                return;
            }

            GenerationStorage.LoadGenerationStorage(this._projectHandle, this._deviceObjectGuid, bindingType, propertyName);

            var bindingsToSave = new List<IDeviceBinding>();

            bool legacyErrorFlag = true;
            try
            {
                this._helper.OpenTransaction(this._projectHandle, this._gvlId);

                SavingDeviceRepository savingDeviceRepository = new SavingDeviceRepository();
                foreach (var binding in GenerationStorage.Mappings)
                {
                    IDeviceBinding deviceBinding = binding;
                    // A binding whose editor gives no object to modify cancels the whole run: the
                    // transaction is rolled back and nothing is saved.
                    legacyErrorFlag = savingDeviceRepository.GetSavingDevice(deviceBinding, SaveMode.TryUseEditorSave).DeviceEditor.GetObjectToModify() != null;
                    if (!legacyErrorFlag)
                    {
                        this._helper.RollbackTransaction();
                        break;
                    }

                    bool useDefault = string.IsNullOrEmpty(Convert.ToString(GenerationStorage.PropInfo.GetValue(binding, null), CultureInfo.InvariantCulture))
                                      && !GenerationStorage.IsPropertyReadonly(binding);
                    if (useDefault)
                    {
                        var variableName = this.GetNextVariable(binding);
                        // Unlike the mapping variable version, the type always comes from the
                        // constructor and no array is created.
                        variableName = this._helper.CreateVariable(variableName, this._type);
                        GenerationStorage.PropInfo.SetValue(binding, variableName, null);
                    }

                    bindingsToSave.Add(binding);
                }
            }
            catch
            {
                legacyErrorFlag = false;

                // Rollback is guarded here because the transaction may already have been rolled
                // back inside the loop before an exception.
                if (this._helper.InTransaction)
                {
                    this._helper.RollbackTransaction();
                }
            }
            finally
            {
                if (this._helper.InTransaction)
                {
                    this._helper.CloseTransaction();
                }
            }

            if (legacyErrorFlag)
            {
                GenerationStorage.Adapter.SaveDevices(bindingsToSave, SaveMode.TryUseEditorSave, true, null);
            }
        }

        /// <summary>
        /// Verifies if the variable name is in use.
        /// </summary>
        /// <param name="variableName">Variable to be analyzed.</param>
        /// <returns>True if all ready in use, otherwise False.</returns>
        private static bool NameInUse(string variableName)
        {
            // Names are matched on the part after the last dot, so a qualified name already in the
            // list blocks the same bare name.
            var comparer = new VariableNameEqualityComparer();

            if (!GenerationStorage.UsedNames.Contains(variableName, comparer))
            {
                // A free name is reserved at the moment it is checked, so the next request in the
                // same run never gets it again.
                GenerationStorage.UsedNames.Add(variableName);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Verifies if the gvl exists, if is the correct type or if it's necessary to create it.
        /// </summary>
        /// <returns>True if the gvl is available, otherwise false.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        private bool MaintainsGvlObject()
        {
            IGVLObject gvlObject = null;

            // The GVL is looked up by name over the whole project, so two objects with that name
            // anywhere stop generation.
            Guid[] objectIds = SystemInstances.ObjectMgr.GetAllObjects(this._projectHandle, this._gvlName);
            if (objectIds.Length > 1)
            {
                VeltebexMessageBox.ShowError(string.Format(
                    CultureInfo.InvariantCulture,
                    Strings.VariableGenerator_OnlyOneObject,
                    this._gvlName));
                return false;
            }

            if (objectIds.Length == 1)
            {
                var result = SystemInstances.ObjectMgr.GetObjectToRead(this._projectHandle, objectIds[0]);
                gvlObject = result.Object as IGVLObject;
                // An object that exists under this name but is not a GVL is reported and never
                // replaced.
                if (result != null && gvlObject == null)
                {
                    VeltebexMessageBox.ShowError(string.Format(
                        CultureInfo.InvariantCulture,
                        Strings.VariableGenerator_IncorrectObjectType,
                        this._gvlName));
                    return false;
                }
            }

            if (gvlObject == null)
            {
                // A GVL is created only when no object with this name exists.
                gvlObject = GvlHelper.CreateGvl(this._projectHandle, this._applicationGuid, this._gvlName);
            }

            this._gvlId = gvlObject.MetaObject.ObjectGuid;

            IEnumerable<IView> views = SystemInstances.Engine.Frame.GetViews();

            foreach (IView view in views)
            {
                Type viewType = view.GetType();
                // These views are matched by type name and skipped before the redundancy check
                // below.
                if (viewType.Name.Equals("DiagramEditor")
                    || viewType.Name.Equals("MessageView")
                    || viewType.Name.Equals("LibraryBrowserWrapper")
                    || viewType.Name.Equals("NavigatorControl")
                    || viewType.Name.Equals("DiagramEditorWrapper")
                    || viewType.Name.Equals("StartPageView"))
                {
                    continue;
                }

                IEditorView editorView = view as IEditorView;

                if (editorView != null)
                {
                    IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(
                        editorView.Editor.ProjectHandle,
                        editorView.Editor.ObjectGuid);

                    if (metaObject != null && metaObject.Object is IRedundancyObject)
                    {
                        // Open editors of redundancy objects are reloaded so they show the new or
                        // current GVL.
                        editorView.Editor.Reload();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the next variable.
        /// </summary>
        /// <param name="mapping">Device mapping.</param>
        /// <returns>New variable to be used.</returns>
        private string GetNextVariable(IDeviceBinding mapping)
        {
            string currentVariable = this.GenerateNextName(mapping);

            // A name that is free among the mappings can still be taken by a variable already
            // declared in the GVL, so the loop continues until both are free.
            while (GvlHelper.ExistsVariable(this._gvlId, this._preCompileContext, currentVariable))
            {
                currentVariable = this.GenerateNextName(mapping);
            }

            return currentVariable;
        }

        /// <summary>
        /// Generates the next variable using the formula bellow.
        /// DEVICE_MODEL_0000 wherein the zeroed positions bein the next number available.
        /// </summary>
        /// <param name="mapping">Device mapping.</param>
        /// <returns>New variable.</returns>
        private string GenerateNextName(IDeviceBinding mapping)
        {
            // The mapping's object name is put before the model and counter; for example object
            // "Dev1", model "M" and counter 7 give "Dev1_M_0007".
            string variable = string.Empty;

            do
            {
                this._counter++;
                // The format pads to four digits but does not cut longer numbers, so counter 12345
                // gives "12345".
                var counter = this._counter.ToString("0000", CultureInfo.InvariantCulture);
                variable = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", this._modelName, counter);
                variable = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", mapping.MetaObject.Name, variable);
            }
            while (NameInUse(variable));

            return variable;
        }

        /// <summary>
        /// Holds some informations when is necessary to generate the variables to the devices.
        /// </summary>
        private static class GenerationStorage
        {
            /// <summary>
            /// Gets the device adapter.
            /// </summary>
            public static DeviceAdapter Adapter { get; private set; }

            /// <summary>
            /// Gets the bindingType.
            /// </summary>
            public static Type BindingType { get; private set; }

            /// <summary>
            /// Gets the property info.
            /// </summary>
            public static PropertyInfo PropInfo { get; private set; }

            /// <summary>
            /// Gets the already used names into the variables list.
            /// </summary>
            public static List<string> UsedNames { get; private set; }

            /// <summary>
            /// Gets the device mappings.
            /// </summary>
            public static IEnumerable<IDeviceBinding> Mappings { get; private set; }

            /// <summary>
            /// Gets the read only attributes for the property.
            /// </summary>
            public static IReadOnlyPropertyAttribute[] ReadOnlyAttributes { get; private set; }

            /// <summary>
            /// Verifies all read only attributes of the current property and identify if the property is actually readonly.
            /// </summary>
            /// <param name="deviceBinding">Device binding.</param>
            /// <returns>True if is read only, otherwise false.</returns>
            public static bool IsPropertyReadonly(IDeviceBinding deviceBinding)
            {
                // The property counts as read-only for a binding if any of its read-only
                // attributes says so; it is writable when there are none.
                return ReadOnlyAttributes.Any(attrib => attrib.IsReadOnly(deviceBinding));
            }

            /// <summary>
            /// Loads the storage.
            /// </summary>
            /// <param name="projectHandle">Project handle.</param>
            /// <param name="deviceObjectGuid">Device's guid.</param>
            /// <param name="bindingType">Binding Type to get its mappings.</param>
            /// <param name="propertyName">Property's name.</param>
            public static void LoadGenerationStorage(int projectHandle, Guid deviceObjectGuid, Type bindingType, string propertyName)
            {
                BindingType = bindingType;

                Adapter = new DeviceAdapter();
                Adapter.AddDeviceBindType(BindingType);

                // Non-public and static properties are also found; a property name that is not
                // found leaves PropInfo null, and the attribute lookup below then throws.
                PropInfo = BindingType.GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public |
                                                     BindingFlags.NonPublic);

                Mappings = Adapter.LoadDevices(projectHandle, deviceObjectGuid, false);
                UsedNames = new List<string>();

                ReadOnlyAttributes = PropInfo.GetCustomAttributes().
                    Select(attrib => attrib as IReadOnlyPropertyAttribute).
                    Where(readOnlyAttrib => readOnlyAttrib != null).
                    ToArray();

                foreach (IDeviceBinding binding in Mappings)
                {
                    string used = Convert.ToString(PropInfo.GetValue(binding, null), CultureInfo.InvariantCulture);

                    if (!string.IsNullOrEmpty(used))
                    {
                        UsedNames.Add(used);
                    }
                }
            }
        }

        /// <summary>
        /// Compare the variables names.
        /// </summary>
        private class VariableNameEqualityComparer : IEqualityComparer<string>
        {
            /// <summary>
            /// Verifies if both strings are equal.
            /// </summary>
            /// <param name="x">First string.</param>
            /// <param name="y">Second string.</param>
            /// <returns>True, if both are equal, otherwise false.</returns>
            [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
            public bool Equals(string x, string y)
            {
                // Only the last segment after a dot is compared, with the default ordinal
                // comparison, so "a.X" equals "X".
                string[] partsOfX = x.Split('.');
                string[] partsOfY = y.Split('.');

                return partsOfX[partsOfX.Length - 1].Equals(partsOfY[partsOfY.Length - 1]);
            }

            /// <summary>
            /// Gets a variable hash code.
            /// </summary>
            /// <param name="obj">Object to get the hash code.</param>
            /// <returns>Hash of the current variable.</returns>
            public int GetHashCode(string obj)
            {
                // This hash uses the whole string and is not consistent with Equals, so this
                // comparer works only where the hash is not used, such as the linear Contains
                // above.
                return obj.GetHashCode();
            }
        }
    }
}

namespace CodeBase
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text.RegularExpressions;
    using System.Reflection;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.GVLObject;
    using PELTELOR.ElreVia.ProjectInfoObject;
    using PELTELOR.ElreVia.TaskConfig;
    using PELTELOR.ElreVia.VarDeclObject;
    using global::CodeBase.DeviceBinding;
    using global::CodeBase.Expressions;
    using global::CodeBase.Extensions;
    using global::CodeBase.Guids;
    using global::CodeBase.Helper;
    using global::CodeBase.Messages;
    using Message = global::CodeBase.Messages.Message;

    /// <summary>
    /// Common code for all PLCOpen plugins.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1311:StaticReadonlyFieldsMustBeginWithUpperCaseLetter", Justification = "Rule not apply.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1060:MovePInvokesToNativeMethodsClass", Justification = "TODO: Fix and remove this when possible.")]
    public static class CommonCode
     {
        #region Public contants

        /// <summary>
        /// Name of the properties element 'Project Profile'.
        /// </summary>
        public const string ProjectProfileKeyName = "Project Profile";

        /// <summary>
        /// Property of the 'Project Profile' element 'Machine Profile'.
        /// </summary>
        public const string ProjectMachineProfileName = "MachineProfile";

        /// <summary>
        /// Configuration task name.
        /// </summary>
        public const string ConfigurationTaskName = "Configuration";

        /// <summary>
        /// Name prefix of PLC modbus task.
        /// </summary>
        public const string ModbusTaskPrefix = "ATModbus";

        /// <summary>
        /// Name of the visualization task.
        /// </summary>
        public const string VisualizationTaskName = "VISU_TASK";

        /// <summary>
        /// Name of the alarm manager task.
        /// </summary>
        public const string AlarmManagerTaskName = "AlarmManagerTask";

        /// <summary>
        /// Name of the trend recordering task.
        /// </summary>
        public const string TrendRecordingTaskName = "TrendRecordingTask";

        /// <summary>
        /// Name prefix of PLC PID task.
        /// </summary>
        public const string PidTaskPrefix = "ATPid11efa6fa_";

        /// <summary>
        /// Variable element Quality in the library LibVarQuality.
        /// </summary>
        private const string QualityElement = "VALIDITY";

        /// <summary>
        /// Variable element (DBP_ON) from library LibXenoDBP_ON.XnDiscrete
        /// </summary>
        private const string DbpElement   = "ON";
        #endregion

        #region Private Members

        /// <summary>
        /// LibDataTypes library path.
        /// </summary>
        private static readonly Regex _expectedLibraryPath = new Regex(@"(LibDataTypes, )(([0-9.]+))( \(Manufacturer\))", RegexOptions.IgnoreCase);

        /// <summary>
        /// Regular expression to get the Start and End indexes from an array base type.
        /// </summary>
        private static readonly Regex _expectedBaseType = new Regex(@"(?<Start>[0-9]+)\s*(..)\s*(?<End>[0-9]+)", RegexOptions.IgnoreCase);

        /// <summary>
        /// Regular expression to get the offset value from an byte address.
        /// </summary>
        private static readonly Regex _expectedByteAddress = new Regex(@"^.*?(?<Offset>\d+)", RegexOptions.IgnoreCase);

        /// <summary>
        /// Regular expression to get the variable name from an array access.
        /// </summary>
        private static readonly Regex _expectedArrayVariableName = new Regex(@"(?<Variable>[\w.]+)\[([\w,]*)\]", RegexOptions.IgnoreCase);

        /// <summary>
        /// Indicates whether the system is importing and preparing the FB VF_Init.
        /// </summary>
        private static bool isSystemImportFBInit = false;
        #endregion

        #region Public methods

        /// <summary>
        /// Gets a value indicating whether the system is importing and preparing the FB VF_Init.
        /// </summary>
        /// <value>
        /// True while the FB VF_Init is being imported and prepared.
        /// </value>
        public static bool IsSystemImportFBInit { get => isSystemImportFBInit; }

        /// <summary>
        /// Verify if a variable is from LibDataType library.
        /// </summary>
        /// <param name="signatureName">Name of the signature that defines the variable.</param>
        /// <param name="variableName">Name of the variable.</param>
        /// <param name="elementName">Element of the variable(Required when the variable is a structure type).</param>
        /// <param name="variableType">The type of the variable.</param>
        /// <returns>True if the variable is from LibDataType library. False otherwise.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return the variable type and bool to inform if the type returned is from LibDataType")]
        public static bool IsLibDataTypeVariable(string signatureName, string variableName, string elementName, out string variableType)
        {
            // Without a primary project the result is false with an empty type.
            IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
            if (primaryProject != null)
            {
                int projectHandle = primaryProject.Handle;
                Guid applicationGuid = primaryProject.ActiveApplication;
                IPreCompileContext preCompileContext = SystemInstances.LanguageModelMgr.GetPrecompileContext(applicationGuid);
                string applicationName = GetApplicationName(projectHandle, applicationGuid);

                foreach (ISignature signature in preCompileContext.AllSignatures)
                {
                    bool isSignatureMatch = signature.Name.Equals(signatureName, StringComparison.OrdinalIgnoreCase);
                    // When the caller names the application itself, every global variable list
                    // counts as a match. Interfaces always match, whatever the caller passed.
                    bool isTopLevelParent = signatureName.Equals(applicationName, StringComparison.OrdinalIgnoreCase) && signature.POUType == Operator.GlobalVariables;
                    bool isInterface = signature.POUType == Operator.Interface;

                    if (isSignatureMatch || isTopLevelParent || isInterface)
                    {
                        foreach (IVariable variable in signature.All)
                        {
                            if (variable.Name.Equals(variableName, StringComparison.OrdinalIgnoreCase))
                            {
                                string variableToVerify = string.Empty;
                                IArrayType arrayVar = variable.Type as IArrayType;
                                if (arrayVar != null)
                                {
                                    List<int> listOfDimensionLowerBounds = new List<int>();
                                    foreach (IArrayDimension arrayDimension in arrayVar.Dimensions)
                                    {
                                        // A lower border that is not a plain integer literal
                                        // throws here.
                                        int lowerBound = int.Parse(arrayDimension.LowerBorder.ToString(), CultureInfo.InvariantCulture);
                                        listOfDimensionLowerBounds.Add(lowerBound);
                                    }

                                    string[] arrayDimensions = listOfDimensionLowerBounds.Select(i => i.ToString(CultureInfo.InvariantCulture)).ToArray();
                                    variableToVerify = string.Format(CultureInfo.InvariantCulture, "{0}[{1}].{2}", variableName, string.Join(", ", arrayDimensions), elementName);
                                }
                                else
                                {
                                    variableToVerify = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", variableName, elementName);
                                }

                                // Only the first resolution is used. The first variable that
                                // resolves to a signature ends the whole search, even if later
                                // signatures also declare it.
                                IIdentifierInfo identifierInfo = preCompileContext.GetIdentifierInfo(signature.ObjectGuid, variableToVerify).FirstOrDefault();

                                if (identifierInfo != null && identifierInfo.Signature != null)
                                {
                                    // The reported type is the name of the signature that declares
                                    // the element, which the private overload compares to
                                    // "QUALITY" or "DBP".
                                    variableType = identifierInfo.Signature.Name;
                                    return IsLibDataTypeDeclaration(identifierInfo);
                                }
                            }
                        }
                    }
                }
            }

            variableType = string.Empty;
            return false;
        }

        /// <summary>
        /// Verify if a variable has the LibDataType library quality struct.
        /// </summary>
        /// <param name="variableAccessName">Name of the accessed variable.</param>
        /// <returns>True if the variable name given is from LibDataType library.</returns>
        public static bool IsLibDataTypeQualityVariable(string variableAccessName)
        {
            return IsLibDataTypeVariable(variableAccessName, "QUALITY", QualityElement);
        }

        /// <summary>
        /// Verify if a variable has the LibXenoDBP_ON.xnDiscrete library dbp struct.
        /// </summary>
        /// <param name="variableAccessName">Name of the accessed variable.</param>
        /// <returns>True if the variable name given is from LibDataType library.</returns>
        public static bool IsLibDataTypeDbpVariable(string variableAccessName)
        {
            return IsLibDataTypeVariable(variableAccessName, "DBP", DbpElement);
        }

        /// <summary>
        /// Get the size of the array.
        /// </summary>
        /// <param name="baseType">String that contains the start and end indexes. start..end</param>
        /// <returns>The size of the array.</returns>
        public static int GetArraySize(string baseType)
        {
            // For example, "ARRAY[2..5] OF INT" gives 5 - 2 + 1 = 4. Text without two numbers
            // gives 0, and the first such pair found in the text is used.
            var m = _expectedBaseType.Match(baseType);
            if (m.Length > 0)
            {
                var start = int.Parse(m.Groups["Start"].ToString(), CultureInfo.InvariantCulture);
                var end = int.Parse(m.Groups["End"].ToString(), CultureInfo.InvariantCulture);

                return end - start + 1;
            }

            return 0;
        }

        /// <summary>
        /// Get the byte offset from a byte address.
        /// </summary>
        /// <param name="byteAddress">The byte address.</param>
        /// <returns>The byte offset, if the address is not valid, returns 0.</returns>
        public static int GetByteOffset(string byteAddress)
        {
            // The lazy prefix skips to the first run of digits, so "%IB12" gives 12 and "%QW3.1"
            // gives 3. Text without digits gives 0.
            var m = _expectedByteAddress.Match(byteAddress);
            if (m.Length > 0)
            {
                return int.Parse(m.Groups["Offset"].Value, CultureInfo.InvariantCulture);
            }

            return 0;
        }

        /// <summary>
        /// Get the variable name without its access indexes, if exists.
        /// </summary>
        /// <param name="variable">The variable to get the name; e.g. testArray[0,1].</param>
        /// <returns>The variable name without its access indexes. e.g. testArray.</returns>
        public static string GetVariableNameWithoutIndexes(string variable)
        {
            // Only the first "name[...]" is used, and the indexes may hold only word characters
            // and commas. For example, "arr[0,1]" gives "arr", while "arr[i + 1]" (with spaces) or
            // a name without brackets is returned unchanged.
            var m = _expectedArrayVariableName.Match(variable);
            if (m.Length > 0)
            {
                return m.Groups["Variable"].ToString();
            }

            return variable;
        }

        /// <summary>
        /// Parse from string to double the time interval.
        /// </summary>
        /// <param name="intervalText">The interval in string (T#).</param>
        /// <returns>The interval in µs.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        public static double ParseInterval(string intervalText)
        {
            var intervalArray = intervalText.Split('#');
            if (intervalArray[0].ToUpper(CultureInfo.InvariantCulture).Equals("T"))
            {
                // The part after '#' is cut at its first lowercase letter, and what is left is
                // parsed as an invariant-culture double. Text with no '#' throws on
                // intervalArray[1].
                var intervalNumber = Convert.ToDouble(Regex.Split(intervalArray[1], "[a-z]")[0], CultureInfo.InvariantCulture);
                // This split keeps the text after the number and is used as the unit. Only "h",
                // "m", "s" and "ms" are recognized; any other unit, or a prefix other than "T"/"t"
                // before '#', gives 0.
                var regex = Regex.Split(intervalArray[1], "[0-9.]+");
                // Each factor converts the unit to microseconds, for example 2 s gives 2 * 1000000
                // = 2000000 µs.
                switch (regex[regex.Length - 1])
                {
                    case "h":
                        return intervalNumber * 3600000000;

                    case "m":
                        return intervalNumber * 60000000;

                    case "s":
                        return intervalNumber * 1000000;

                    case "ms":
                        return intervalNumber * 1000;

                    default:
                        break;
                }
            }

            return 0;
        }

        /// <summary>
        /// Close all open views.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        public static void CloseAllViews()
        {
            IFrame11 frame = SystemInstances.Engine.Frame as IFrame11;

            // First, close all views except basic ones.
            List<IView> viewsToClose = new List<IView>();
            // Views are collected first and closed afterwards, so that no view is closed while
            // GetViews is still being enumerated.
            foreach (IView view in frame.GetViews())
            {
                Type type = view.GetType();
                // View types are compared by their simple type name. The listed views stay open.
                if (!type.Name.Equals("PropertyView") &&
                    !type.Name.Equals("DiagramEditor") &&
                    !type.Name.Equals("MessageView") &&
                    !type.Name.Equals("LibraryBrowserWrapper") &&
                    !type.Name.Equals("NavigatorControl") &&
                    !type.Name.Equals("DiagramEditorWrapper") &&
                    !type.Name.Equals("StartPageView") &&
                    !type.Name.Equals("ToolBoxView"))
                {
                    viewsToClose.Add(view);
                }
                else if (type.Name.Equals("DiagramEditorWrapper"))
                {
                    // The diagram editor wrapper is reopened from its own factory GUID and
                    // instance data instead of being closed.
                    IViewInfo infoEditorWindows = frame.GetViewInfo(view);
                    frame.OpenView(infoEditorWindows.FactoryGuid, infoEditorWindows.InstanceData);
                }
            }

            // Second, close the views to be closed.
            foreach (IView viewToClose in viewsToClose)
            {
                frame.CloseView(viewToClose);
            }
        }

        /// <summary>
        /// Gets the application name.
        /// </summary>
        /// <param name="projectHandle">Project handle.</param>
        /// <param name="applicationGuid">Application GUID.</param>
        /// <returns>The name of the application.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "The parameter name is correct.")]
        public static string GetApplicationName(int projectHandle, Guid applicationGuid)
        {
            IMetaObjectStub applicationObject = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, applicationGuid);
            if (applicationObject != null)
            {
                return applicationObject.Name;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the target object.
        /// </summary>
        /// <param name="projectHandle">The handle of the project.</param>
        /// <param name="objectGuid">Variable object guid.</param>
        /// <returns>The tagert object.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "The parameter name is correct.")]
        public static IObject GetTargetObject(int projectHandle, Guid objectGuid)
        {
            IMetaObjectStub parentObject = null;

            // This walks up the parent chain to the root, so the returned object is the topmost
            // ancestor, not the object itself. An empty GUID at the start gives null.
            while (objectGuid != Guid.Empty)
            {
                parentObject = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                objectGuid = parentObject.ParentObjectGuid;
            }

            if (parentObject != null)
            {
                return parentObject.ToMetaObject(false).Object;
            }

            return null;
        }

        /// <summary>
        /// Try to convert original value to μs or ms.
        /// </summary>
        /// <param name="originalValue">The original value.</param>
        /// <param name="interval">The converted value.</param>
        /// <param name="unit">The unit of the new value. μs or ms.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021", Justification = "Out parameter needed to return two values")]
        public static void GetIntervalAndUnit(string originalValue, out string interval, out string unit)
        {
            float time = float.Parse(originalValue, CultureInfo.InvariantCulture);

            // Only whole multiples above 1000 µs are shown in ms. For example, "5000" gives "5"
            // ms, while "1000" and "1500" stay in µs. Input that is not an invariant-culture
            // number throws.
            if (time > 1000 && time % 1000 == 0)
            {
                interval = (time / 1000).ToString(CultureInfo.InvariantCulture);
                unit = "ms";
            }
            else
            {
                // The original text is kept unchanged here rather than the parsed value.
                interval = originalValue;
                unit = "µs";
            }
        }

        /// <summary>
        /// Replaces the value of all parameters.
        /// </summary>
        /// <param name="oldParameterSet">The parameter set of the old task.</param>
        /// <param name="newParameterSet">The parameter set of the new task.</param>
        public static void ReplaceValuesOfAllParameters(IParameterSet oldParameterSet, IParameterSet newParameterSet)
        {
            List<long> listOfParameterIds = new List<long>();
            // IDs are gathered before any value is written. A parameter is copied only if it
            // exists in both sets and is writable for either access-right argument.
            foreach (IParameter parameter in oldParameterSet)
            {
                long parameterId = parameter.Id;
                if (newParameterSet.Contains(parameterId) &&
                    (parameter.GetAccessRight(true).Equals(AccessRight.ReadWrite) ||
                    parameter.GetAccessRight(true).Equals(AccessRight.WriteOnly) ||
                    parameter.GetAccessRight(false).Equals(AccessRight.ReadWrite) ||
                    parameter.GetAccessRight(false).Equals(AccessRight.WriteOnly)))
                {
                    listOfParameterIds.Add(parameterId);
                }
            }

            foreach (long parameterId in listOfParameterIds)
            {
                oldParameterSet.GetParameter(parameterId).Value = newParameterSet.GetParameter(parameterId).Value;
            }
        }

        /// <summary>
        /// Replaces the value of all parameters.
        /// </summary>
        /// <param name="oldParameterSet">The parameter set of the old task.</param>
        /// <param name="newParameterSet">The parameter set of the new task.</param>
        /// <param name="parametersToIgnore">The list of parameters to ignore.</param>
        public static void ReplaceValuesOfAllParameters(IParameterSet oldParameterSet, IParameterSet newParameterSet, long[] parametersToIgnore)
        {
            List<long> listOfParameterIds = new List<long>();
            foreach (IParameter parameter in oldParameterSet)
            {
                long parameterId = parameter.Id;
                if (newParameterSet.Contains(parameterId) &&
                    (parameter.GetAccessRight(true).Equals(AccessRight.ReadWrite) ||
                    parameter.GetAccessRight(true).Equals(AccessRight.WriteOnly) ||
                    parameter.GetAccessRight(false).Equals(AccessRight.ReadWrite) ||
                    parameter.GetAccessRight(false).Equals(AccessRight.WriteOnly)))
                {
                    listOfParameterIds.Add(parameterId);
                }
            }

            foreach (long parameterId in listOfParameterIds)
            {
                // Parameters in the ignore list are left as they are, and so is any parameter with
                // sub elements on either side, so structured values are never copied here.
                if (!parametersToIgnore.Contains(parameterId))
                {
                    IParameter oldParam = oldParameterSet.GetParameter(parameterId);
                    IParameter newParam = newParameterSet.GetParameter(parameterId);

                    if (!oldParam.HasSubElements && !newParam.HasSubElements)
                    {
                        oldParam.Value = newParam.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the byte size of a simple variable.
        /// </summary>
        /// <param name="variableArray">The variable instance.</param>
        /// <param name="signature">The signature of the variable.</param>
        /// <param name="scope">The scope of the variable.</param>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>The variable size.</returns>
        public static int GetSimpleVarSize(IVariable variableArray, ISignature signature, IScope scope, int projectHandle)
        {
            IVariable3 simpleVar = variableArray as IVariable3;
            ExpressionResume expres;

            ExpressionResumeFactory expFac = new ExpressionResumeFactory(projectHandle);
            expres = expFac.GetExpression(string.Join(".", new string[] { signature.OrgName, simpleVar.OrgName }));

            // Size lookup order: the expression factory's size first, then the compiled base type,
            // then the original base type when nothing has been compiled yet.
            if (expres == null && simpleVar.CompiledType != null)
            {
                return simpleVar.CompiledType.BaseType.Size(scope);
            }
            else if (expres == null && simpleVar.CompiledType == null)
            {
                return simpleVar.OriginalType.BaseType.Size(scope);
            }
            else
            {
                return expres.Size;
            }
        }

        /// <summary>
        /// Gets the byte size of a array variable.
        /// </summary>
        /// <param name="variableArray">The variable instance.</param>
        /// <param name="signature">The signature of the variable.</param>
        /// <param name="scope">The scope of the variable.</param>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>The variable size.</returns>
        public static int GetArrayVarSize(IVariable3 variableArray, ISignature signature, IScope scope, int projectHandle)
        {
            var arrayVar = variableArray as IVariable3;
            var variableSize = 0;

            ExpressionResumeFactory expFac = new ExpressionResumeFactory(projectHandle);
            ExpressionResume expres = expFac.GetExpression(string.Join(".", new string[] { signature.OrgName, arrayVar.OrgName }));

            // The size from the expression factory is preferred. The size is computed from the
            // type only when no expression exists for "Signature.Variable".
            if (expres == null)
            {
                IArrayDimension[] dimensions = (arrayVar.Type as IArrayType).Dimensions;
                variableSize = 1;
                for (int i = 0; i < dimensions.Length; i++)
                {
                    // The borders are evaluated in the given scope, so a constant used as a
                    // bound is resolved to its number.
                    variableSize *= Convert.ToInt32(dimensions[i].UpperBorder.Literal(scope).SignedLong) - Convert.ToInt32(dimensions[i].LowerBorder.Literal(scope).SignedLong) + 1;
                }

                // The result is the element count of all dimensions times the element size. An
                // array with no dimensions gives 0.
                return dimensions.Length == 0 ? 0 : arrayVar.CompiledType.BaseType.Size(scope) * variableSize;
            }
            else
            {
                return expres.Size;
            }
        }

        /// <summary>
        /// Creates and imports the GVL_VFInit and imports the FB declared in PLC.
        /// </summary>
        /// <param name="project">The project instance.</param>
        public static void ImportAndPrepareVFInitFB(IProject project)
        {
            // Other code reads IsSystemImportFBInit to tell this import apart from user edits. The
            // flag is reset only after the GVL's property has been stored.
            isSystemImportFBInit = true;
            string gvlName = "GvlVFInit";
            PlcOpenXmlService.ImportFBExecuteAllVFinit(project.Handle, project.ActiveApplication, Strings.FB_Execute_All_VFinit);
            var vfInitGvl = GvlHelper.CreateGvl(project.Handle, project.ActiveApplication, gvlName);
            (vfInitGvl.Interface as ITextVarDeclObject).TextDocument.Text = Strings.GVLVFInitText;

            IBuildProperty3 buildProperty = ComponentManager.Singleton.CreateInstance<IBuildProperty3>(ObjectGuids.BuildPropertyGuid);
            // The GVL is marked to be linked always, so it is built even when nothing references
            // it.
            buildProperty.LinkAlways = true;

            // The object is changed through a modifiable copy and written back with SetObject;
            // adding the property alone would not be stored.
            IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToModify(vfInitGvl.MetaObject);
            metaObject.AddProperty(buildProperty);
            SystemInstances.ObjectMgr.SetObject(metaObject, true, null);
            isSystemImportFBInit = false;
        }

        /// <summary>
        /// Verifies the IO mapping for binding device type (non primitives).
        /// </summary>
        /// <param name="projectHandle">The handle of the project.</param>
        /// <param name="assembly">Reference to the assembly.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", Justification = "This is the case correct of the name.")]
        public static void VerifyIoMappingOutputConflicts(int projectHandle, Assembly assembly)
        {
            var adapter = new DeviceAdapter(DeviceBindingScan.GetTypesFromAssembly(assembly).ToArray());

            // List all plugin defined bind types
            var deviceAndBindTypes = adapter
                .LoadDevices(projectHandle, false, true)
                .Select(binding => new
                {
                    binding,
                    device = binding.MetaObject.Object as IDeviceObject
                })
                .Select(bindingEntry => new
                {
                    bindingEntry,
                    deviceBindType = bindingEntry.binding.GetType(),
                })
                .Select(pluginEntry => new
                {
                    pluginEntry,
                    ioMappingBind = adapter.GetIOMappingBindAttribute(pluginEntry.deviceBindType),
                })

                // Discard any non device based bind types and null bind attributes
                .Where(entry => entry.pluginEntry.bindingEntry.device != null && entry.ioMappingBind != null)
                .Select(entry => new
                {
                    Connector = adapter.GetDeviceConnector(entry.pluginEntry.bindingEntry.binding),
                    Device = entry.pluginEntry.bindingEntry.device,
                    IoMappingBind = entry.ioMappingBind,
                });

            foreach (var device in deviceAndBindTypes)
            {
                var connector = device.Connector;
                var deviceObject = device.Device;
                var ioMappingBind = device.IoMappingBind;

                foreach (IParameter12 parameter in connector.HostParameterSet)
                {
                    // The ID window is inclusive at both ends. For example, FirstId 1000 with
                    // SearchRange 10 checks IDs 1000 to 1010, and only output channels are
                    // checked.
                    if (parameter.Id >= ioMappingBind.FirstId &&
                        parameter.Id <= ioMappingBind.FirstId + ioMappingBind.SearchRange &&
                        parameter.ChannelType == ChannelType.Output)
                    {
                        VerifySubelementsConflicts(projectHandle, deviceObject, parameter as IDataElement2);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the literal value from array border representation as a literal or variable, for example array[0..limit] where limit can be a variable.
        /// </summary>
        /// <param name="arrayBorder">Upper bound slot of the array.</param>
        /// <param name="signature">The signature object.</param>
        /// <param name="activeApplication">The project active application.</param>
        /// <returns>The literal value of <paramref name="arrayBorder"/>.</returns>
        public static int GetLiteralValueFromArrayBorder(IExpression arrayBorder, ISignature signature, Guid activeApplication)
        {
            IPrecompileScope precompileScope = SystemInstances.LanguageModelMgr.GetPrecompileContext(activeApplication).CreatePrecompileScope(signature.ObjectGuid);
            return Convert.ToInt32((arrayBorder as IExpression2).Literal(precompileScope).SignedLong);
        }

        /// <summary>
        /// Performs a check on array dimension for literal and variable array bounds.
        /// Parses the def no matter if <paramref name="arrayBorder"/> is literal or a variable.
        /// </summary>
        /// <param name="arrayBorder">Upper bound slot of the array.</param>
        /// <param name="signature">The signature object.</param>
        /// <param name="activeApplication">The project active application.</param>
        /// <returns>The parsed array bound int value.</returns>
        public static int ParseArrayBorder(IExpression arrayBorder, ISignature signature, Guid activeApplication)
        {
            int parsedArrayBorder = 0;

            // A literal bound is parsed directly. Any other bound, such as a constant, is
            // evaluated in the precompile scope of the signature's object.
            if (arrayBorder.IsLiteral)
            {
                parsedArrayBorder = int.Parse(arrayBorder.ToString(), CultureInfo.InvariantCulture);
            }
            else
            {
                parsedArrayBorder = GetLiteralValueFromArrayBorder(arrayBorder, signature, activeApplication);
            }

            return parsedArrayBorder;
        }

        /// <summary>
        /// Checks for and gets the user management UI assembly.
        /// </summary>
        /// <param name="searchAssemblyName">The assembly name.</param>
        /// <returns>If assembly loaded returns the loaded assembly, null if not.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exception catching is appropriate here")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1611:ElementParametersMustBeDocumented", Justification = "TODO: Fix and remove this when possiible.")]
        public static Assembly GetUserManagementUIAssembly(string searchAssemblyName)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Dynamic assemblies are skipped because they have no file location to compare.
                if (assembly.IsDynamic)
                {
                    continue;
                }

                // Only the file name is compared, ignoring case, so the directory the assembly was
                // loaded from does not matter.
                if (System.IO.Path.GetFileName(assembly.Location).Equals(searchAssemblyName, StringComparison.OrdinalIgnoreCase))
                {
                    return assembly;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the task names.
        /// </summary>
        /// <param name="sender">The combo Box.</param>
        /// <param name="e">The combo Box event fired.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        public static void GetTaskNames(object sender, EventArgs e)
        {
            ComboBox taskList = sender as ComboBox;
            // The current text is saved before the list is cleared, so the same task can be
            // selected again after refilling.
            string selection = taskList.Text;

            taskList.Items.Clear();

            IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
            IObject activeApplicationObj = SystemInstances.ObjectMgr.GetObjectToRead(primaryProject.Handle, primaryProject.ActiveApplication).Object;
            IApplicationObject activeApp = activeApplicationObj as IApplicationObject;

            foreach (Guid subObjectGuid in activeApp.MetaObject.SubObjectGuids)
            {
                IMetaObjectStub metaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, subObjectGuid);
                // Only task configuration objects directly under the active application are
                // searched, and only their direct children are listed.
                if (typeof(ITaskConfigObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    foreach (Guid guid in metaObjectStub.SubObjectGuids)
                    {
                        var subMetaStub = SystemInstances.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, guid);
                        var projectInfoObject = SystemInstances.ObjectMgr.GetObjectToRead(primaryProject.Handle, ObjectGuids.ProjectInfoObjectGuid).Object as IProjectInfoObject;
                        // The profile value is read again for every task. With the machine profile
                        // every task is listed; otherwise the Configuration task is left out.
                        string profileName = projectInfoObject.GetValue(ProjectProfileKeyName).ToString();

                        if (!profileName.Equals(ProjectMachineProfileName) && !ConfigurationTaskName.Equals(subMetaStub.Name))
                        {
                            taskList.Items.Add(subMetaStub.Name);

                            if (subMetaStub.Name.Equals(selection))
                            {
                                taskList.SelectedIndex = taskList.Items.IndexOf(selection);
                            }
                        }
                        else if (profileName.Equals(ProjectMachineProfileName))
                        {
                            taskList.Items.Add(subMetaStub.Name);

                            if (subMetaStub.Name.Equals(selection))
                            {
                                taskList.SelectedIndex = taskList.Items.IndexOf(selection);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reproduces the behavior of GetTaskNames in the current object dialog.
        /// </summary>
        /// <param name="sender">The form which sent this event.</param>
        /// <param name="e">Unused.</param>
        public static void ObjectDialogShown(object sender, EventArgs e)
        {
            Form form = sender as Form;
            // Dialogs use one of two control names. If neither is found, the handler is not
            // attached.
            ComboBox comboBox = ViewReflection.FindControlByName(form, "_comboBoxTask") as ComboBox;
            if (comboBox is null)
            {
                comboBox = ViewReflection.FindControlByName(form, "_comboBoxTasks") as ComboBox;
                if (comboBox is null)
                {
                    return;
                }
            }

            // The list is refilled every time the box gets focus, and it is also filled once right
            // away.
            comboBox.Enter += new EventHandler(GetTaskNames);
            GetTaskNames(comboBox, new EventArgs());
        }

        /// <summary>
        /// Disable the close button of a Form.
        /// </summary>
        /// <param name="form">The form.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", Justification = "The Form type is desired here to avoid wrong uses of this method")]
        public static void DisableCloseButton(Form form)
        {
            // The same system-menu item is given state 1 here and state 0 in EnableCloseButton.
            // Passing false gets the current system menu instead of resetting it.
            SetMenuItemState(GetFormMenuByHandle(form.Handle, false), 61536, 1);
        }

        /// <summary>
        /// Enable the close button of a Form.
        /// </summary>
        /// <param name="form">The form.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", Justification = "The Form type is desired here to avoid wrong uses of this method")]
        public static void EnableCloseButton(Form form)
        {
            SetMenuItemState(GetFormMenuByHandle(form.Handle, false), 61536, 0);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Gets the system menu of a window.
        /// </summary>
        /// <param name="windowHandle">The window handle.</param>
        /// <param name="revert">True to reset the menu to its default state.</param>
        /// <returns>The handle of the system menu.</returns>
        [DllImport("user32", EntryPoint = "GetSystemMenu")]
        private static extern IntPtr GetFormMenuByHandle(IntPtr windowHandle, bool revert);

        /// <summary>
        /// Enables, disables or grays a menu item.
        /// </summary>
        /// <param name="menuHandle">The menu handle.</param>
        /// <param name="itemId">The menu item identifier.</param>
        /// <param name="itemState">The state flags of the menu item.</param>
        /// <returns>The previous state of the menu item.</returns>
        [DllImport("user32", EntryPoint = "EnableMenuItem")]
        private static extern bool SetMenuItemState(IntPtr menuHandle, uint itemId, uint itemState);

        /// <summary>
        /// Verify if a variable is from LibDataType library.
        /// </summary>
        /// <param name="variableAccessName">Accessed variable name.</param>
        /// <param name="typeName">Type name of the variable.</param>
        /// <param name="elementName">Element of the variable(Required when the variable is a structure type).</param>
        /// <returns>True if the variable name given is from LibDataType library.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        private static bool IsLibDataTypeVariable(string variableAccessName, string typeName, string elementName)
        {
            if (variableAccessName != null)
            {
                // Only the last two dotted parts are used. For example, "App.GVL.Sensor[2]" is
                // checked as variable "Sensor" in signature "GVL", and a name without a dot gives
                // false.
                var accessParts = variableAccessName.Split('.');
                if (accessParts.Length >= 2)
                {
                    string variableName = GetVariableNameWithoutIndexes(accessParts[accessParts.Length - 1]);
                    string signatureName = accessParts[accessParts.Length - 2];
                    string variableType = string.Empty;

                    // The type name comparison is ordinal and case-sensitive, unlike the
                    // case-insensitive name lookups above.
                    return IsLibDataTypeVariable(signatureName, variableName, elementName, out variableType) && typeName.Equals(variableType);
                }
            }

            return false;
        }

        /// <summary>
        /// Verify if a identifier is from LibDataType library.
        /// </summary>
        /// <param name="identifierInfo">The identifier info from the pre compile context.</param>
        /// <returns>True if the identifier is from LibDataType library.</returns>
        private static bool IsLibDataTypeDeclaration(IIdentifierInfo identifierInfo)
        {
            string libraryPath = identifierInfo.Signature.LibraryPath;
            // A match needs "LibDataTypes, ", a version made of digits and dots, and "
            // (Manufacturer)", ignoring case. The match may occur anywhere in the path.
            return _expectedLibraryPath.IsMatch(libraryPath);
        }

        /// <summary>
        /// Verifies the subelements outputs conflict.
        /// </summary>
        /// <param name="projectHandle">The handle of the project.</param>
        /// <param name="deviceObject">The device object of DataElement.</param>
        /// <param name="dataElement">The data element.</param>
        private static void VerifySubelementsConflicts(int projectHandle, IDeviceObject deviceObject, IDataElement2 dataElement)
        {
            if (dataElement != null)
            {
                // An element without a base type is only a container, so its sub elements are
                // searched instead.
                if (!dataElement.HasBaseType || string.IsNullOrEmpty(dataElement.BaseType))
                {
                    foreach (IDataElement2 subElement in dataElement.SubElements)
                    {
                        VerifySubelementsConflicts(projectHandle, deviceObject, subElement);
                    }
                }
                else
                {
                    if (dataElement.IoMapping != null && dataElement.IoMapping.VariableMappings.Count > 0)
                    {
                        foreach (IDataElement2 subElement in dataElement.SubElements)
                        {
                            // A conflict is a mapped element with a base type that also has a
                            // mapped sub element with a base type. Each element reports at most
                            // one error, naming the first mapping of each.
                            if (subElement.IoMapping != null && subElement.IoMapping.VariableMappings.Count > 0 &&
                                subElement.HasBaseType && !string.IsNullOrEmpty(subElement.BaseType))
                            {
                                string message = string.Format(CultureInfo.InvariantCulture, Strings.CommonCode_VerifyIoMappingOutputConflicts, dataElement.IoMapping.IecAddress, dataElement.IoMapping.VariableMappings[0].Variable, subElement.IoMapping.VariableMappings[0].Variable);
                                CompilationMessageStore.AddMessage(new Message(projectHandle, deviceObject.MetaObject.ObjectGuid, message, Severity.Error, false, dataElement.LanguageModelPositionId, 0, 0));
                                return;
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using CodeBase.DeviceBinding;
using CodeBase.Grid;
using CodeBase.Mappings;
using CodeBase.Mappings.Verifiers;
using CodeBase.Verifiers;
using Hadron.Bindings.Verifiers;
using ImportExport.Attributes;
using PELTELOR.ElreVia.Core.Objects;

namespace Hadron.Bindings
{
  [DeviceBind("074B HX3040", "")]
  [ConnectorBind("Pelrito.HX3040")]
  [ParametersListHeader(2147575040)]
  [Point(2147575042, 1, 4)]
  [InputMultiVariableVerifier(2147575042, 4)]
  [DeviceExportable("EventsGrouping")]
  public class CpuEventsGroupingBinding : IDeviceBinding, IDeviceIndexed, IPropertyReload, IMappingVariable
  {
    /// <summary>
    /// Upper bound on grouped inputs. It matches the 32 Input properties and MappingVariable
    /// instances below, and it is also applied as the MaximumElements limit on Inputs. Changing it
    /// requires adding or removing slots by hand in the constructor, in each per-slot method and in
    /// SetInputs.
    /// </summary>
    const int MaxElements = 32;

    /// <summary>
    /// Every mapping variable is created here, so none of them is null when SetDeviceBinding,
    /// SuspendReload, ResumeReload or the property accessors run.
    /// </summary>
    public CpuEventsGroupingBinding()
    {
      // All mapping variables share one flag set, so the main, quality and input variables are
      // configured identically.
      MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      QualityMappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input00MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input01MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input02MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input03MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input04MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input05MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input06MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input07MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input08MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input09MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input10MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input11MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input12MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input13MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input14MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input15MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input16MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input17MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input18MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input19MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input20MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input21MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input22MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input23MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input24MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input25MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input26MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input27MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input28MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input29MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input30MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
      Input31MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
    }

    public IMetaObject MetaObject { get; private set; }
    public int Index { get; set; }

    /// <summary>
    /// Gets or sets the variable name.
    /// </summary>
    [PositionId(2147575042, 1)]
    [PropertyDescription(ParameterSubElementName = "VariableName")]
    [MappingVariableNameVerifier("MappingVariable")]
    [VariableNameDataTypeVerifier]
    [VisibleInGrid]
    [Exportable]
    public string VariableName
    {
      // The name is stored in the mapping variable rather than in a field here. Reading or writing
      // it goes straight through to MappingVariable.
      get { return MappingVariable.VariableName; }
      set { MappingVariable.VariableName = value; }
    }

    /// <summary>
    /// The MappingVariable associated with the VariableName property.
    /// </summary>
    [ParameterBind("VariableName")]
    [MappingVariableAccessProvider]
    public MappingVariable MappingVariable { get; private set; }

    /// <summary>
    /// Gets or sets the access name.
    /// </summary>
    public string AccessName
    {
      // Passes straight through to the main mapping variable.
      get { return MappingVariable.AccessName; }
      set { MappingVariable.AccessName = value; }
    }

    /// <summary>
    /// Gets the size of the mapping.
    /// </summary>
    [PositionId(2147575042, 4)]
    public int Size
    {
      // Read-only. The value comes from the main mapping variable, and nothing is stored here.
      get { return MappingVariable.Size; }
    }

    /// <summary>
    /// Gets or sets the quality variable name.
    /// </summary>
    [PositionId(2147575042, 2)]
    [PropertyDescription(ParameterSubElementName = "Quality")]
    [MappingVariableNameVerifier("QualityMappingVariable")]
    [QualityVerifier]
    [VisibleInGrid]
    [Exportable]
    public string Quality
    {
      // The quality name lives in its own mapping variable, separate from the main one.
      get { return QualityMappingVariable.VariableName; }
      set { QualityMappingVariable.VariableName = value; }
    }

    /// <summary>
    /// The MappingVariable associated with the Quality property.
    /// </summary>
    [ParameterBind("Quality")]
    [MappingVariableAccessProvider]
    public MappingVariable QualityMappingVariable { get; private set; }

    /// <summary>
    /// Gets or sets the access name.
    /// </summary>
    public string QualityAccessName
    {
      // Passes straight through to the quality mapping variable.
      get { return QualityMappingVariable.AccessName; }
      set { QualityMappingVariable.AccessName = value; }
    }

    /// <summary>
    /// Gets or sets the quality grouping logic.
    /// </summary>
    [ParameterBind("QualityGroupingLogic", IgnoreWhenNonExistent = true)]
    [PositionId(2147575042, 37)]
    [VisibleInGrid]
    [Exportable]
    public QualityGroupingLogic QualityGroupingLogic { get; set; }

    /// <summary>
    /// Gets or sets the maximum delay in milliseconds.
    /// </summary>
    [ParameterBind("MaximumDelay")]
    [PositionId(2147575042, 3)]
    [VisibleInGrid]
    [Exportable]
    public int MaximumDelay { get; set; }

    /// <summary>
    /// Gets or sets the inputs.
    /// </summary>
    [PositionId(2147575042, 4)]
    [DisplayNameLocalized(typeof(Strings), "CpuEventsGroupingBinding_Inputs")]
    [VisibleInGrid]
    [InputVariableVerifier]
    [Exportable]
    [MaximumElements(MaxElements)]
    public IEnumerable<string> Inputs
    {
      // Names come from the variables selected by InputCount, not from all 32 slots. Trailing
      // slots that hold names but lie beyond the count are not returned.
      get { return InputsMappingVariables.Select(m => m.VariableName); }
      // Assigning replaces all 32 slots and InputCount through SetInputs. A partial list therefore
      // clears the slots that follow it.
      set { SetInputs(value); }
    }

    /// <summary>
    /// Gets the input mapping variables.
    /// </summary>
    public IEnumerable<MappingVariable> InputsMappingVariables
    {
      // Only the first InputCount slots count as configured inputs. Take clamps the result: a
      // count above 32 still yields only 32 variables, and zero or a negative count yields none.
      // The sequence is lazy, so it reflects InputCount at the time it is enumerated.
      get { return GetInputsMappingVariables().Take(InputCount); }
    }

    /// <summary>
    /// Gets or sets the number of inputs.
    /// </summary>
    [ParameterBind("InputCount")]
    public int InputCount { get; set; }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input00 { get { return Input00MappingVariable.VariableName; } set { Input00MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input01 { get { return Input01MappingVariable.VariableName; } set { Input01MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input02 { get { return Input02MappingVariable.VariableName; } set { Input02MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input03 { get { return Input03MappingVariable.VariableName; } set { Input03MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input04 { get { return Input04MappingVariable.VariableName; } set { Input04MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input05 { get { return Input05MappingVariable.VariableName; } set { Input05MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input06 { get { return Input06MappingVariable.VariableName; } set { Input06MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input07 { get { return Input07MappingVariable.VariableName; } set { Input07MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input08 { get { return Input08MappingVariable.VariableName; } set { Input08MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input09 { get { return Input09MappingVariable.VariableName; } set { Input09MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input10 { get { return Input10MappingVariable.VariableName; } set { Input10MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input11 { get { return Input11MappingVariable.VariableName; } set { Input11MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input12 { get { return Input12MappingVariable.VariableName; } set { Input12MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input13 { get { return Input13MappingVariable.VariableName; } set { Input13MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input14 { get { return Input14MappingVariable.VariableName; } set { Input14MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input15 { get { return Input15MappingVariable.VariableName; } set { Input15MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input16 { get { return Input16MappingVariable.VariableName; } set { Input16MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input17 { get { return Input17MappingVariable.VariableName; } set { Input17MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input18 { get { return Input18MappingVariable.VariableName; } set { Input18MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input19 { get { return Input19MappingVariable.VariableName; } set { Input19MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input20 { get { return Input20MappingVariable.VariableName; } set { Input20MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input21 { get { return Input21MappingVariable.VariableName; } set { Input21MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input22 { get { return Input22MappingVariable.VariableName; } set { Input22MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input23 { get { return Input23MappingVariable.VariableName; } set { Input23MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input24 { get { return Input24MappingVariable.VariableName; } set { Input24MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input25 { get { return Input25MappingVariable.VariableName; } set { Input25MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input26 { get { return Input26MappingVariable.VariableName; } set { Input26MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input27 { get { return Input27MappingVariable.VariableName; } set { Input27MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input28 { get { return Input28MappingVariable.VariableName; } set { Input28MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input29 { get { return Input29MappingVariable.VariableName; } set { Input29MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input30 { get { return Input30MappingVariable.VariableName; } set { Input30MappingVariable.VariableName = value; } }

    /// <summary>
    /// Gets or sets the input variable name.
    /// </summary>
    public string Input31 { get { return Input31MappingVariable.VariableName; } set { Input31MappingVariable.VariableName = value; } }

    /// <summary>
    /// The MappingVariable associated with the Input00 property.
    /// </summary>
    [ParameterBind(nameof(Input00))]
    [MappingVariableAccessProvider]
    public MappingVariable Input00MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input01 property.
    /// </summary>
    [ParameterBind(nameof(Input01))]
    [MappingVariableAccessProvider]
    public MappingVariable Input01MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input02 property.
    /// </summary>
    [ParameterBind(nameof(Input02))]
    [MappingVariableAccessProvider]
    public MappingVariable Input02MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input03 property.
    /// </summary>
    [ParameterBind(nameof(Input03))]
    [MappingVariableAccessProvider]
    public MappingVariable Input03MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input04 property.
    /// </summary>
    [ParameterBind(nameof(Input04))]
    [MappingVariableAccessProvider]
    public MappingVariable Input04MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input05 property.
    /// </summary>
    [ParameterBind(nameof(Input05))]
    [MappingVariableAccessProvider]
    public MappingVariable Input05MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input06 property.
    /// </summary>
    [ParameterBind(nameof(Input06))]
    [MappingVariableAccessProvider]
    public MappingVariable Input06MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input07 property.
    /// </summary>
    [ParameterBind(nameof(Input07))]
    [MappingVariableAccessProvider]
    public MappingVariable Input07MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input08 property.
    /// </summary>
    [ParameterBind(nameof(Input08))]
    [MappingVariableAccessProvider]
    public MappingVariable Input08MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input09 property.
    /// </summary>
    [ParameterBind(nameof(Input09))]
    [MappingVariableAccessProvider]
    public MappingVariable Input09MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input10 property.
    /// </summary>
    [ParameterBind(nameof(Input10))]
    [MappingVariableAccessProvider]
    public MappingVariable Input10MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input11 property.
    /// </summary>
    [ParameterBind(nameof(Input11))]
    [MappingVariableAccessProvider]
    public MappingVariable Input11MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input12 property.
    /// </summary>
    [ParameterBind(nameof(Input12))]
    [MappingVariableAccessProvider]
    public MappingVariable Input12MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input13 property.
    /// </summary>
    [ParameterBind(nameof(Input13))]
    [MappingVariableAccessProvider]
    public MappingVariable Input13MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input14 property.
    /// </summary>
    [ParameterBind(nameof(Input14))]
    [MappingVariableAccessProvider]
    public MappingVariable Input14MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input15 property.
    /// </summary>
    [ParameterBind(nameof(Input15))]
    [MappingVariableAccessProvider]
    public MappingVariable Input15MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input16 property.
    /// </summary>
    [ParameterBind(nameof(Input16))]
    [MappingVariableAccessProvider]
    public MappingVariable Input16MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input17 property.
    /// </summary>
    [ParameterBind(nameof(Input17))]
    [MappingVariableAccessProvider]
    public MappingVariable Input17MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input18 property.
    /// </summary>
    [ParameterBind(nameof(Input18))]
    [MappingVariableAccessProvider]
    public MappingVariable Input18MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input19 property.
    /// </summary>
    [ParameterBind(nameof(Input19))]
    [MappingVariableAccessProvider]
    public MappingVariable Input19MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input20 property.
    /// </summary>
    [ParameterBind(nameof(Input20))]
    [MappingVariableAccessProvider]
    public MappingVariable Input20MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input21 property.
    /// </summary>
    [ParameterBind(nameof(Input21))]
    [MappingVariableAccessProvider]
    public MappingVariable Input21MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input22 property.
    /// </summary>
    [ParameterBind(nameof(Input22))]
    [MappingVariableAccessProvider]
    public MappingVariable Input22MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input23 property.
    /// </summary>
    [ParameterBind(nameof(Input23))]
    [MappingVariableAccessProvider]
    public MappingVariable Input23MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input24 property.
    /// </summary>
    [ParameterBind(nameof(Input24))]
    [MappingVariableAccessProvider]
    public MappingVariable Input24MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input25 property.
    /// </summary>
    [ParameterBind(nameof(Input25))]
    [MappingVariableAccessProvider]
    public MappingVariable Input25MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input26 property.
    /// </summary>
    [ParameterBind(nameof(Input26))]
    [MappingVariableAccessProvider]
    public MappingVariable Input26MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input27 property.
    /// </summary>
    [ParameterBind(nameof(Input27))]
    [MappingVariableAccessProvider]
    public MappingVariable Input27MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input28 property.
    /// </summary>
    [ParameterBind(nameof(Input28))]
    [MappingVariableAccessProvider]
    public MappingVariable Input28MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input29 property.
    /// </summary>
    [ParameterBind(nameof(Input29))]
    [MappingVariableAccessProvider]
    public MappingVariable Input29MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input30 property.
    /// </summary>
    [ParameterBind(nameof(Input30))]
    [MappingVariableAccessProvider]
    public MappingVariable Input30MappingVariable { get; private set; }

    /// <summary>
    /// The MappingVariable associated with the Input31 property.
    /// </summary>
    [ParameterBind(nameof(Input31))]
    [MappingVariableAccessProvider]
    public MappingVariable Input31MappingVariable { get; private set; }

    /// <summary>
    /// Sets the device binding. Called by the platform for any device binding objects that implement this interface.
    /// </summary>
    /// <param name="metaObject">The meta object. It is null when the device binding is being removed.</param>
    public void SetDeviceBinding(IMetaObject metaObject)
    {
      // The meta object is stored first and then handed to every mapping variable, including the
      // 32 input slots regardless of InputCount. A null argument is passed through the same way to
      // every variable.
      MetaObject = metaObject;
      MappingVariable.SetMetaObject(metaObject);
      QualityMappingVariable.SetMetaObject(metaObject);
      Input00MappingVariable.SetMetaObject(metaObject);
      Input01MappingVariable.SetMetaObject(metaObject);
      Input02MappingVariable.SetMetaObject(metaObject);
      Input03MappingVariable.SetMetaObject(metaObject);
      Input04MappingVariable.SetMetaObject(metaObject);
      Input05MappingVariable.SetMetaObject(metaObject);
      Input06MappingVariable.SetMetaObject(metaObject);
      Input07MappingVariable.SetMetaObject(metaObject);
      Input08MappingVariable.SetMetaObject(metaObject);
      Input09MappingVariable.SetMetaObject(metaObject);
      Input10MappingVariable.SetMetaObject(metaObject);
      Input11MappingVariable.SetMetaObject(metaObject);
      Input12MappingVariable.SetMetaObject(metaObject);
      Input13MappingVariable.SetMetaObject(metaObject);
      Input14MappingVariable.SetMetaObject(metaObject);
      Input15MappingVariable.SetMetaObject(metaObject);
      Input16MappingVariable.SetMetaObject(metaObject);
      Input17MappingVariable.SetMetaObject(metaObject);
      Input18MappingVariable.SetMetaObject(metaObject);
      Input19MappingVariable.SetMetaObject(metaObject);
      Input20MappingVariable.SetMetaObject(metaObject);
      Input21MappingVariable.SetMetaObject(metaObject);
      Input22MappingVariable.SetMetaObject(metaObject);
      Input23MappingVariable.SetMetaObject(metaObject);
      Input24MappingVariable.SetMetaObject(metaObject);
      Input25MappingVariable.SetMetaObject(metaObject);
      Input26MappingVariable.SetMetaObject(metaObject);
      Input27MappingVariable.SetMetaObject(metaObject);
      Input28MappingVariable.SetMetaObject(metaObject);
      Input29MappingVariable.SetMetaObject(metaObject);
      Input30MappingVariable.SetMetaObject(metaObject);
      Input31MappingVariable.SetMetaObject(metaObject);
    }

    /// <summary>
    /// Suspends the reloading of all object properties.
    /// </summary>
    public void SuspendReload()
    {
      // Suspends reloading on every mapping variable, including slots beyond InputCount. A batch
      // of changes then does not trigger a reload per variable.
      MappingVariable.SuspendPropertyReload();
      QualityMappingVariable.SuspendPropertyReload();
      Input00MappingVariable.SuspendPropertyReload();
      Input01MappingVariable.SuspendPropertyReload();
      Input02MappingVariable.SuspendPropertyReload();
      Input03MappingVariable.SuspendPropertyReload();
      Input04MappingVariable.SuspendPropertyReload();
      Input05MappingVariable.SuspendPropertyReload();
      Input06MappingVariable.SuspendPropertyReload();
      Input07MappingVariable.SuspendPropertyReload();
      Input08MappingVariable.SuspendPropertyReload();
      Input09MappingVariable.SuspendPropertyReload();
      Input10MappingVariable.SuspendPropertyReload();
      Input11MappingVariable.SuspendPropertyReload();
      Input12MappingVariable.SuspendPropertyReload();
      Input13MappingVariable.SuspendPropertyReload();
      Input14MappingVariable.SuspendPropertyReload();
      Input15MappingVariable.SuspendPropertyReload();
      Input16MappingVariable.SuspendPropertyReload();
      Input17MappingVariable.SuspendPropertyReload();
      Input18MappingVariable.SuspendPropertyReload();
      Input19MappingVariable.SuspendPropertyReload();
      Input20MappingVariable.SuspendPropertyReload();
      Input21MappingVariable.SuspendPropertyReload();
      Input22MappingVariable.SuspendPropertyReload();
      Input23MappingVariable.SuspendPropertyReload();
      Input24MappingVariable.SuspendPropertyReload();
      Input25MappingVariable.SuspendPropertyReload();
      Input26MappingVariable.SuspendPropertyReload();
      Input27MappingVariable.SuspendPropertyReload();
      Input28MappingVariable.SuspendPropertyReload();
      Input29MappingVariable.SuspendPropertyReload();
      Input30MappingVariable.SuspendPropertyReload();
      Input31MappingVariable.SuspendPropertyReload();
    }

    /// <summary>
    /// Resumes the reloading of all object properties and reloads all object properties.
    /// </summary>
    public void ResumeReload()
    {
      // This must be called after SuspendReload to cover the same set of variables. It resumes
      // reloading on each variable in the same order, so none of them is left suspended.
      MappingVariable.ResumePropertyReload();
      QualityMappingVariable.ResumePropertyReload();
      Input00MappingVariable.ResumePropertyReload();
      Input01MappingVariable.ResumePropertyReload();
      Input02MappingVariable.ResumePropertyReload();
      Input03MappingVariable.ResumePropertyReload();
      Input04MappingVariable.ResumePropertyReload();
      Input05MappingVariable.ResumePropertyReload();
      Input06MappingVariable.ResumePropertyReload();
      Input07MappingVariable.ResumePropertyReload();
      Input08MappingVariable.ResumePropertyReload();
      Input09MappingVariable.ResumePropertyReload();
      Input10MappingVariable.ResumePropertyReload();
      Input11MappingVariable.ResumePropertyReload();
      Input12MappingVariable.ResumePropertyReload();
      Input13MappingVariable.ResumePropertyReload();
      Input14MappingVariable.ResumePropertyReload();
      Input15MappingVariable.ResumePropertyReload();
      Input16MappingVariable.ResumePropertyReload();
      Input17MappingVariable.ResumePropertyReload();
      Input18MappingVariable.ResumePropertyReload();
      Input19MappingVariable.ResumePropertyReload();
      Input20MappingVariable.ResumePropertyReload();
      Input21MappingVariable.ResumePropertyReload();
      Input22MappingVariable.ResumePropertyReload();
      Input23MappingVariable.ResumePropertyReload();
      Input24MappingVariable.ResumePropertyReload();
      Input25MappingVariable.ResumePropertyReload();
      Input26MappingVariable.ResumePropertyReload();
      Input27MappingVariable.ResumePropertyReload();
      Input28MappingVariable.ResumePropertyReload();
      Input29MappingVariable.ResumePropertyReload();
      Input30MappingVariable.ResumePropertyReload();
      Input31MappingVariable.ResumePropertyReload();
    }

    /// <summary>
    /// Fixed slot order from Input00 to Input31. Both the Inputs getter and InputsMappingVariables
    /// depend on this order, so it must stay aligned with the assignments in SetInputs.
    /// </summary>
    IEnumerable<MappingVariable> GetInputsMappingVariables()
    {
      yield return Input00MappingVariable;
      yield return Input01MappingVariable;
      yield return Input02MappingVariable;
      yield return Input03MappingVariable;
      yield return Input04MappingVariable;
      yield return Input05MappingVariable;
      yield return Input06MappingVariable;
      yield return Input07MappingVariable;
      yield return Input08MappingVariable;
      yield return Input09MappingVariable;
      yield return Input10MappingVariable;
      yield return Input11MappingVariable;
      yield return Input12MappingVariable;
      yield return Input13MappingVariable;
      yield return Input14MappingVariable;
      yield return Input15MappingVariable;
      yield return Input16MappingVariable;
      yield return Input17MappingVariable;
      yield return Input18MappingVariable;
      yield return Input19MappingVariable;
      yield return Input20MappingVariable;
      yield return Input21MappingVariable;
      yield return Input22MappingVariable;
      yield return Input23MappingVariable;
      yield return Input24MappingVariable;
      yield return Input25MappingVariable;
      yield return Input26MappingVariable;
      yield return Input27MappingVariable;
      yield return Input28MappingVariable;
      yield return Input29MappingVariable;
      yield return Input30MappingVariable;
      yield return Input31MappingVariable;
    }

    /// <summary>
    /// Copies the incoming names into the 32 input slots in order and records how many were
    /// supplied. The source is materialised once, so a lazy sequence is enumerated only one time. A
    /// null sequence throws from ToArray before any slot changes. More than MaxElements names make
    /// Array.Copy throw after nothing has been assigned, so the previous inputs and InputCount stay
    /// as they were.
    /// </summary>
    void SetInputs(IEnumerable<string> inputs)
    {
      var inputArray = inputs.ToArray();
      // Every slot starts as an empty string, so slots beyond the supplied names are cleared
      // rather than keeping old names. For example, going from five inputs to three leaves Input03
      // and Input04 empty instead of stale.
      var inputsArray = Enumerable.Repeat(string.Empty, MaxElements).ToArray();
      var index = 0;

      // Only inputArray.Length elements are copied. With three names, slots 0 to 2 get them and
      // slots 3 to 31 stay empty.
      Array.Copy(inputArray, 0, inputsArray, 0, inputArray.Length);

      // The assignment order must match the yield order in GetInputsMappingVariables. Otherwise
      // Inputs would read names back in a different order than they were written.
      Input00 = inputsArray[index++];
      Input01 = inputsArray[index++];
      Input02 = inputsArray[index++];
      Input03 = inputsArray[index++];
      Input04 = inputsArray[index++];
      Input05 = inputsArray[index++];
      Input06 = inputsArray[index++];
      Input07 = inputsArray[index++];
      Input08 = inputsArray[index++];
      Input09 = inputsArray[index++];
      Input10 = inputsArray[index++];
      Input11 = inputsArray[index++];
      Input12 = inputsArray[index++];
      Input13 = inputsArray[index++];
      Input14 = inputsArray[index++];
      Input15 = inputsArray[index++];
      Input16 = inputsArray[index++];
      Input17 = inputsArray[index++];
      Input18 = inputsArray[index++];
      Input19 = inputsArray[index++];
      Input20 = inputsArray[index++];
      Input21 = inputsArray[index++];
      Input22 = inputsArray[index++];
      Input23 = inputsArray[index++];
      Input24 = inputsArray[index++];
      Input25 = inputsArray[index++];
      Input26 = inputsArray[index++];
      Input27 = inputsArray[index++];
      Input28 = inputsArray[index++];
      Input29 = inputsArray[index++];
      Input30 = inputsArray[index++];
      Input31 = inputsArray[index++];

      // The count is set last, after every slot is written. An empty sequence gives zero, so
      // Inputs reads back as empty even though all 32 slots still exist.
      InputCount = inputArray.Length;
    }
  }
}

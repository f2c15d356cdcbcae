/*
 * Binds one indexed alarm entry of the HX3040 CPU to three project variables (input, setpoint and
 * alarm) plus an alarm type. Each variable name lives in its own MappingVariable. The string
 * properties read and write that mapping's name, while the DataType, Size, Dimension,
 * ArrayDimensions and IsValid properties only report what the mapping resolved. SetDeviceBinding
 * hands one meta object to all three mappings, and SuspendReload and ResumeReload forward to them
 * in the same order, so a caller pairs them around a batch of changes.
 */
using System;
using System.Collections.ObjectModel;
using CodeBase;
using CodeBase.DeviceBinding;
using CodeBase.Grid;
using CodeBase.Mappings;
using CodeBase.Mappings.Verifiers;
using CodeBase.Verifiers;
using Hadron.Bindings.Verifiers;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using ImportExport.Attributes;

namespace Hadron.Bindings
{
	/// <summary>
	/// The Point spans offsets 0 to 4 of one parameter list, matching the PositionId offsets below:
	/// 0 Input, 1 AlarmType, 2 Setpoint, 3 Alarm, 4 InputSize.
	/// </summary>
	[DeviceBind("074B HX3040", "")]
	[ConnectorBind("Pelrito.HX3040")]
	[ParametersListHeader(2147545040L)]
	[Point(2147545042L, 0, 4)]
	[DeviceExportable("Alarms")]
	public class CpuAlarmsBinding : IDeviceBinding, IDeviceIndexed, IPropertyReload
	{
		/// <summary>
		/// Backs Input and every Input* read-only property below.
		/// </summary>
		private MappingVariable _mappingInput;

		private MappingVariable _mappingSetPoint;

		private MappingVariable _mappingAlarm;

		/// <summary>
		/// All three mappings are built with identical flags, so the input, setpoint and alarm
		/// accept the same kinds of entries.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1024:ColonsMustBeSpacedCorrectly", Justification = "TODO: Fix and remove this when possible")]
		public CpuAlarmsBinding()
		{
			// The three mappings take no constants, literals or direct addresses.
			_mappingInput = new MappingVariable(false, false, false, false, false, false, true, false);

			_mappingSetPoint = new MappingVariable(false, false, false, false, false, false, true, false);

			_mappingAlarm = new MappingVariable(false, false, false, false, false, false, true, false);
		}

		/// <summary>
		/// Assigned only through SetDeviceBinding.
		/// </summary>
		public IMetaObject MetaObject { get; private set; }

		/// <summary>
		/// Index assigned by the caller through IDeviceIndexed; nothing in this class reads it.
		/// </summary>
		public int Index { get; set; }

		[ParameterBind("Input"), PositionId(2147545042L, 0)]
		[VariableNameVerifier("_mappingInput"), AlarmsInputTypeVerifier]
		[VariableNameAccessProvider]
		[VisibleInGrid]
		[Exportable]
		public string Input
		{
			get
			{
				return _mappingInput.VariableName;
			}

			set
			{
				_mappingInput.VariableName = value;
			}
		}

		public string InputDataType
		{
			get
			{
				return _mappingInput.VariableType;
			}
		}

		/// <summary>
		/// Offset 4 has no ParameterBind and no setter, so the size takes a slot in the point
		/// layout but always comes from the resolved input variable.
		/// </summary>
		[PositionId(2147545042L, 4)]
		public int InputSize
		{
			get
			{
				return _mappingInput.Size;
			}
		}

		/// <summary>
		/// An entry counts as valid when the mapping's ErrorText is null or empty.
		/// </summary>
		public bool IsInputValid
		{
			get
			{
				return string.IsNullOrEmpty(_mappingInput.ErrorText);
			}
		}

		public ReadOnlyCollection<IArrayDimension> InputArrayDimensions
		{
			get
			{
				return _mappingInput.ArrayDimensions;
			}
		}

		[ParameterBind("AlarmType"), PositionId(2147545042L, 1)]
		[VisibleInGrid]
		[Exportable]
		public AlarmTypeEnum AlarmType { get; set; }

		[ParameterBind("Setpoint"), PositionId(2147545042L, 2)]
		[VariableNameVerifier("_mappingSetPoint"), AlarmsSetpointVerifier]
		[VariableNameAccessProvider]
		[VisibleInGrid]
		[Exportable]
		public string Setpoint
		{
			get
			{
				return _mappingSetPoint.VariableName;
			}

			set
			{
				_mappingSetPoint.VariableName = value;
			}
		}

		public string SetpointDataType
		{
			get
			{
				return _mappingSetPoint.VariableType;
			}
		}

		public int SetpointSize
		{
			get
			{
				return _mappingSetPoint.Size;
			}
		}

		/// <summary>
		/// Only the setpoint exposes its mapping's Dimension; the input and alarm do not.
		/// </summary>
		public int SetpointDimension
		{
			get
			{
				return _mappingSetPoint.Dimension;
			}
		}

		public bool IsSetpointValid
		{
			get
			{
				return string.IsNullOrEmpty(_mappingSetPoint.ErrorText);
			}
		}

		public ReadOnlyCollection<IArrayDimension> SetpointArrayDimensions
		{
			get
			{
				return _mappingSetPoint.ArrayDimensions;
			}
		}

		/// <summary>
		/// A plain flag with no link to _mappingSetPoint; nothing in this class sets or reads it.
		/// </summary>
		public bool IsSetpointNumericConstant { get; set; }

		[ParameterBind("Alarm"), PositionId(2147545042L, 3)]
		[VariableNameVerifier("_mappingAlarm"), AlarmsAlarmVerifier]
		[VariableNameAccessProvider]
		[VisibleInGrid]
		[Exportable]
		public string Alarm
		{
			get
			{
				return _mappingAlarm.VariableName;
			}

			set
			{
				_mappingAlarm.VariableName = value;
			}
		}

		public string AlarmDataType
		{
			get
			{
				return _mappingAlarm.VariableType;
			}
		}

		public int AlarmSize
		{
			get
			{
				return _mappingAlarm.Size;
			}
		}

		public bool IsAlarmValid
		{
			get
			{
				return string.IsNullOrEmpty(_mappingAlarm.ErrorText);
			}
		}

		public ReadOnlyCollection<IArrayDimension> AlarmArrayDimensions
		{
			get
			{
				return _mappingAlarm.ArrayDimensions;
			}
		}

		/// <summary>
		/// Stores the meta object and passes the same instance to every mapping, so all three name
		/// lookups refer to the same device object.
		/// </summary>
		public void SetDeviceBinding(IMetaObject metaObject)
		{
			MetaObject = metaObject;
			_mappingInput.SetMetaObject(metaObject);
			_mappingSetPoint.SetMetaObject(metaObject);
			_mappingAlarm.SetMetaObject(metaObject);
		}

		/// <summary>
		/// Each call should be matched by ResumeReload, which resumes the mappings in the same
		/// input, setpoint, alarm order.
		/// </summary>
		public void SuspendReload()
		{
			_mappingInput.SuspendPropertyReload();
			_mappingSetPoint.SuspendPropertyReload();
			_mappingAlarm.SuspendPropertyReload();
		}

		public void ResumeReload()
		{
			_mappingInput.ResumePropertyReload();
			_mappingSetPoint.ResumePropertyReload();
			_mappingAlarm.ResumePropertyReload();
		}
	}
}

/*
 * Before each compile, checks that double point variables mapped on Hadron-family devices are
 * mapped as an OFF bit followed by an ON bit, and writes the resulting pairings into device
 * parameters. Once all system instances are available, it hooks the event manager's before-compile
 * and after-compile events. OnBeforeCompile walks the primary project's IO mappings, reports
 * malformed pairs to the compilation message store and collects one encoded value per valid pair.
 * A second pass then resets each device's pairing parameters to defaults, overwrites them with the
 * collected values and stores the object again.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase;
using CodeBase.CommonInterfaces;
using CodeBase.Extensions;
using CodeBase.IoMappings;
using CodeBase.Messages;
using Hadron;
using PELTELOR.ElreVia.Core;

namespace Hadron
{
	[TypeGuid("{c87c48b8-6989-404c-a34c-1475c0aab1da}")]
	[SystemInterface("Hadron.DoublePointVerifier")]
	public class DoublePointVerifier : ISystemInstanceRequiresInitialization
	{
		private const string ElementOn = "ON";
		private const string ElementOff = "OFF";
		/// <summary>
		/// Set by the first before-compile event and cleared after the compile, so any further
		/// before-compile event raised in between does nothing.
		/// </summary>
		private bool _isCompiling;
		private IEventManager _eventManager;

		public DoublePointVerifier()
		{
			_isCompiling = false;
		}
		/// <summary>
		/// Called when all system instances available.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			AttachEventManager();
		}

		/// <summary>
		/// Determines whether the given variable is a double point Hadron variable.
		/// </summary>
		/// <param name="signatureName">Name of the signature.</param>
		/// <param name="variableName">Name of the variable.</param>
		/// <param name="elementName">Name of the element.</param>
		/// <returns>
		///   <c>true</c> if [is double point variable] [the specified signature name]; otherwise, <c>false</c>.
		/// </returns>
		[SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
		private static bool IsDoublePointVariable(string signatureName, string variableName, string elementName)
		{
			// Returns true only when the variable is a library data type member and the type name
			// is exactly DBP, compared case-sensitively.
			string typeName = string.Empty;
			bool variableIsDataTypeMember = CommonCode.IsLibDataTypeVariable(signatureName, variableName, elementName, out typeName);
			return "DBP".Equals(typeName) && variableIsDataTypeMember;
		}

		/// <summary>
		/// Returns null when the device is null, when it has no child connector with that
		/// interface, or when the parameter found is not an IParameter12.
		/// </summary>
		private static IParameter12 GetParameter(long parameterId, IDeviceObject deviceObject)
		{
			if (deviceObject != null)
			{
				IConnector connector = deviceObject.Connectors.GetConnector("Pelrito.WHSB", ConnectorRole.Child);
				if (connector != null)
				{
					return connector.HostParameterSet.GetParameter(parameterId) as IParameter12;
				}
			}
			return null;
		}

		private static bool IsExpectedMapping(IoMapping ioMapping, long expectedBit, string expectedVariable, string expectedElement)
		{
			// Uses the same path split as OnBeforeCompile; paths with fewer than three segments
			// never match.
			string[] array = ioMapping.VariableName.Split('.');
			if (array.Length >= 3)
			{
				string element = array[array.Length - 1];
				string variableName = CommonCode.GetVariableNameWithoutIndexes(array[array.Length - 2]);
				string signatureName = array[array.Length - 3];
				string variable = string.Join(".", array, 0, array.Length - 1);
				bool variableIsDataTypeMember = IsDoublePointVariable(signatureName, variableName, element);
				// Matches only when the bit equals expectedBit, the variable is a double point
				// member, and both the variable path and the element equal the expected ones,
				// ignoring case.
				return ioMapping.Bit == expectedBit && variableIsDataTypeMember && variable.Equals(expectedVariable, System.StringComparison.OrdinalIgnoreCase) && element.Equals(expectedElement, System.StringComparison.OrdinalIgnoreCase);
			}
			return false;
		}

		/// <summary>
		/// Attaches the event manager.
		/// </summary>
		private void AttachEventManager()
		{
			// Called from OnAllSystemInstancesAvailable, so the event manager is requested only
			// after every system instance exists.
			_eventManager = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IEventManager>();
			_eventManager.OnBeforeCompile += OnBeforeCompile;
			_eventManager.OnAfterCompile += OnAfterCompile;
		}

		/// <summary>
		/// Called after a compile occurs.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="CompileEventArgs"/> instance containing the event data.</param>
		private void OnAfterCompile(object sender, CompileEventArgs e)
		{
			_isCompiling = false;
		}

		private void OnBeforeCompile(object sender, CompileEventArgs e)
		{
			if (!_isCompiling)
			{
				_isCompiling = true;
				var projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
				Dictionary<IMetaObject, List<IoMapping>> mappings = IoMappingProvider.GetIoMappings(projectHandle);
				Dictionary<IMetaObject, List<int>> doublePointParameters = new Dictionary<IMetaObject, List<int>>();
				foreach (var metaObject in mappings.Keys)
				{
					var ioMappings = mappings[metaObject];
					for (int currentIndex = 0; currentIndex < ioMappings.Count; currentIndex++)
					{
						var ioMapping = ioMappings[currentIndex];
						// For a path "sig.var.OFF", the element is OFF, the variable name is var
						// with its indexes stripped, the signature is sig and the joined variable
						// is "sig.var".
						string[] array = ioMapping.VariableName.Split('.');
						if (array.Length >= 3)
						{
							string element = array[array.Length - 1];
							string variableName = CommonCode.GetVariableNameWithoutIndexes(array[array.Length - 2]);
							string signatureName = array[array.Length - 3];
							string variable = string.Join(".", array, 0, array.Length - 1);
							bool variableIsDataTypeMember = IsDoublePointVariable(signatureName, variableName, element);
							if (variableIsDataTypeMember)
							{
								// Mappings whose device cannot be resolved, or whose device is not
								// of the Hadron family, are skipped.
								var device = Evsatro.Devices.DeviceBuilder.FindDevice(Configuration.FindDevice(metaObject) as ModuleDataBase) as ModuleBase;
								if (device != null && device.Family == Hadron.Devices.DeviceBuilderHadron.HadronFamilyId)
								{
									if (element.Equals(ElementOff, System.StringComparison.OrdinalIgnoreCase))
									{
										// An OFF element must sit on an even bit so that its ON
										// partner can take the next bit; an OFF element on an odd
										// bit is reported as an error.
										if (ioMapping.Bit % 2 != 0)
										{
											CompilationMessageStore.AddMessage(new Message(projectHandle, metaObject.ObjectGuid, Strings.DoublePointVerifier_ElementOff, PELTELOR.ElreVia.Core.Messages.Severity.Error, false, ioMapping.PositionId));
										}
										else
										{
											// The ON partner must be the very next mapping in the
											// list; if it is missing or does not match, an error
											// naming the expected ON mapping is reported.
											IoMapping nextMapping = ioMappings.Count > currentIndex + 1 ? ioMappings[currentIndex + 1] : null;
											if (nextMapping != null && IsExpectedMapping(nextMapping, ioMapping.Bit + 1, variable, ElementOn))
											{
												int valueAB = ioMapping.Byte * 8 + ioMapping.Bit;
												int valueOpen = nextMapping.Byte * 8 + nextMapping.Bit;
												// Each position is flattened as Byte * 8 + Bit, and
												// the OFF position is placed in the high byte above
												// the ON position with 0x8000 set. For example, OFF
												// at byte 2 bit 4 (20) and ON at bit 5 (21) give
												// 0x8000 | (5120 + 21) = 37909.
												int doublePointConnectionValue = 0x00008000 | (256 * valueAB) + valueOpen;
												if (!doublePointParameters.ContainsKey(metaObject))
												{
													doublePointParameters[metaObject] = new List<int>();
												}
												doublePointParameters[metaObject].Add(doublePointConnectionValue);
												// Skips the ON mapping that was just paired, so the
												// ON branch below does not report it.
												currentIndex++;
											}
											else
											{
												CompilationMessageStore.AddMessage(new Message(projectHandle, metaObject.ObjectGuid, string.Format(CultureInfo.InvariantCulture, Strings.DoublePointVerifier_ExpectedMapping, ElementOn, variable, metaObject.Name), PELTELOR.ElreVia.Core.Messages.Severity.Error, false, ioMapping.PositionId));
											}
										}
									}
									else if (element.Equals(ElementOn, System.StringComparison.OrdinalIgnoreCase))
									{
										// Reached for an ON mapping that no preceding OFF mapping
										// consumed. If an OFF mapping for the same variable
										// exists, the pair is out of order and an input-specific
										// or output-specific error is raised; otherwise the
										// missing OFF mapping is reported.
										string elementOff = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", variable, ElementOff);
										if (ioMappings.Exists(m => m.VariableName.Equals(elementOff, System.StringComparison.OrdinalIgnoreCase)))
										{
											string errorMessage = (ioMapping.ChannelType == ChannelType.Input) ? Strings.DoublePointVerifier_ElementOnInput : Strings.DoublePointVerifier_ElementOnOutput;
											CompilationMessageStore.AddMessage(new Message(projectHandle, metaObject.ObjectGuid, errorMessage, PELTELOR.ElreVia.Core.Messages.Severity.Error, false, ioMapping.PositionId));
										}
										else
										{
											CompilationMessageStore.AddMessage(new Message(projectHandle, metaObject.ObjectGuid, string.Format(CultureInfo.InvariantCulture, Strings.DoublePointVerifier_ExpectedMapping, ElementOff, variable, metaObject.Name), PELTELOR.ElreVia.Core.Messages.Severity.Error, false, ioMapping.PositionId));
										}
									}
								}
							}
						}
					}
				}
				// Each device object that has mappings gets a modifiable copy and is stored again;
				// changed tells the object manager whether any parameter was written.
				foreach (var metaObject in mappings.Keys)
				{
					var metaObjectCopy = metaObject.GetModifyCopy();
					var deviceObject = metaObjectCopy.Object as IDeviceObject;
					// This parameter holds the number of pairing parameters, which follow it at
					// consecutive ids starting one above it.
					IParameter12 doublePointCountParameter = GetParameter(1627394047L, deviceObject);
					bool changed = false;
					if (doublePointCountParameter != null)
					{
						int doublePointCount = int.Parse(doublePointCountParameter.Value, CultureInfo.InvariantCulture);
						int parameterIndex = 1;
						int parameterCount = 0;
						while (parameterIndex <= doublePointCount)
						{
							IParameter12 doublePointConnectionParameter = GetParameter(1627394047L + parameterIndex, deviceObject);
							if (doublePointConnectionParameter != null)
							{
								// The default for slot n is (2(n-1) << 8) | (2(n-1)+1): slot 1
								// gets 1, and slot 2 gets 515 (2 << 8 | 3).
								doublePointConnectionParameter.SubElements["Value"].Value = ((parameterCount << 8) | (parameterCount + 1)).ToString(CultureInfo.InvariantCulture);
								changed = true;
							}
							parameterIndex++;
							parameterCount += 2;
						}
						if (doublePointParameters.ContainsKey(metaObject))
						{
							for (int index = 0; index < doublePointParameters[metaObject].Count; index++)
							{
								// The slot is recovered from the low seven bits of the value,
								// which hold the ON position. For an ON position of 21, this gives
								// 21 / 2 + 1 = 11, replacing the default in the parameter eleven
								// ids above the count parameter.
								int ix = (doublePointParameters[metaObject][index] & 0x00007F) / 2 + 1;
								IParameter12 doublePointConnectionParameter = GetParameter(1627394047L + ix, deviceObject);
								if (doublePointConnectionParameter != null)
								{
									doublePointConnectionParameter.SubElements["Value"].Value = doublePointParameters[metaObject][index].ToString(CultureInfo.InvariantCulture);
									changed = true;
								}
							}
						}
					}
					SystemInstances.ObjectMgr.SetObject(deviceObject.MetaObject, changed, null);
				}
			}
		}
	}
}

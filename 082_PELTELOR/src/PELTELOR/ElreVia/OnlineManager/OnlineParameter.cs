using ElreViaDevices = PELTELOR.ElreVia.DeviceObject;
using ElreViaApplicationObject = PELTELOR.ElreVia.ApplicationObject;
using ElreViaPlcLogicObject = PELTELOR.ElreVia.PlcLogicObject;
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.OnlineManager
{
		#region class OnlineParameter
		/// <summary>
		/// A device parameter read through its own address info. Its type comes from the address
		/// info, not from the language model of the watch expression.
		/// </summary>
		internal class OnlineParameter : OnlineVariable
		{


		#region ctor/init
		
		internal OnlineParameter(ParameterVarRef varRef, Monitoring monitoring, IParameterAddressInfo addressInfo, bool bClientControlled)
			:base(varRef,monitoring, addressInfo,bClientControlled)
		{
			_compiledType = addressInfo.CompiledType;
			// The watch expression is replaced here, so later reads through the base class see the
			// parameter's compiled type.
			varRef.WatchExpression = new ParameterExpression(_compiledType);

			//Haben wir einen Parameter oder einen Parameterkanal(hierfür wurde mit httpSetParameter die Applicationguid gesetzt?)
			if (varRef.ApplicationGuid == Guid.Empty)
			{
				//Wir haben einen Parameter(kommt von OnlineApplication.CreateGenericParameter()), ermittle daher die Application
				IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				if (project != null)
				{
					IMetaObject devObj = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle,varRef.DeviceGuid);
					if(devObj != null && devObj.Object is ElreViaDevices.IDeviceObject2)
					{
						ElreViaDevices.IDeviceObject2 devIf = (ElreViaDevices.IDeviceObject2)devObj.Object;
						ElreViaDevices.IDriverInfo4 driverInfo =devIf.DriverInfo as ElreViaDevices.IDriverInfo4;
						// When the device driver names an I/O application, that application is
						// used. Otherwise the first application under a PLC logic child is taken.
						if(driverInfo.IoApplication != Guid.Empty)
						{
							_applicationguid = driverInfo.IoApplication;	
						}
						else
						{												
							//Wir müssen die Applicationguid eben holen...
							foreach(Guid plcLGuid in devObj.SubObjectGuids)
							{
								IMetaObjectStub plcLStb = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, plcLGuid);
								if(typeof(ElreViaPlcLogicObject.IPlcLogicObject).IsAssignableFrom(plcLStb.ObjectType))
								{
									foreach(Guid appGuid in plcLStb.SubObjectGuids)
									{
										IMetaObjectStub appStb = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, appGuid);
										if(typeof(ElreViaApplicationObject.IApplicationObject).IsAssignableFrom(appStb.ObjectType))
										{
											this._applicationguid = appGuid;
											// Only one application per resource is supported. The
											// break leaves only the inner loop, so a later PLC
											// logic child can still override the choice.
											break; //wir unterstützen nur eine Application pro Ressource!!!
										}
									}
								}
							}
						}
					}
				}
			}
			else
			{
				//Wir haben einen Parameterkanal, die ApplicationGuid wurde bereits ermittelt. Wird übergeben mit httpSetParameter
				_applicationguid = varRef.ApplicationGuid;
			}
		}
		#endregion

		#region OnlineVarRef-Data
		/// <summary>
		/// Holds the converted AddressInfo to ParameterAddressInfo for convinience only(saves casts)
		/// </summary>
		private IParameterAddressInfo ParameterAddressInfo
		{
			get{return (IParameterAddressInfo)AddressInfo;}
		}
		#endregion
		
		#region convert from/to raw

		/// <summary>
		/// Converts the the passed raw data into an object using the belonging CompiledType;
		/// </summary>
		/// <param name="raw"></param>
		/// <param name="ex"></param>
		/// <returns></returns>
		protected override object ConvertFromRaw(byte[] raw, out Exception ex )
		{
			System.Diagnostics.Debug.Assert(raw != null);
			ex = null;
			
			try
			{
				// Intel is the default. It is used when no application is known, for example when
				// no project is open.
				ByteOrder byteOrder = ByteOrder.Intel; //default Intel
				//handle byte-order
				if(_applicationguid != Guid.Empty)
				{
					ICompileContext ctxt = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(_applicationguid);
					if (ctxt != null && ctxt.Codegenerator != null)
						byteOrder = ctxt.Codegenerator.MotorolaByteOrder ? ByteOrder.Motorola : ByteOrder.Intel;
					else
					{
						ex = new NoMonitoringValueException("Unknown byteorder");
						return null;
					}
				}
				//we need to handle the case of comm CL-Parameters for "BOOLs in standard-byte(one bit from var-byte with offset 0-7)"
				if (this.ParameterAddressInfo.BitSize == 1 && this.ParameterAddressInfo.BitOffset%8 != 255)
				{
					try
					{
						return raw[0] > 0;
					}
					catch
					{
						ex = new NoMonitoringValueException(Strings.ConvertingRawValueFailed);
						return null;
					}
				}
				else
				{
					// Any exception during conversion, including this call, is returned through ex
					// rather than thrown.
					return APEnvironment.LanguageModelMgr.ConvertRaw(raw, _compiledType, _applicationguid, byteOrder);
				}
			}
			catch(Exception exc)
			{
				ex =  exc;
				return null;
			}
		}

		/// <summary>
		/// Converts an object into raw data using the compiled type belonging to the AddressInfo
		/// </summary>
		/// <param name="value">the value to convert</param>
		/// <returns>the raw data</returns>
		protected override byte[] ConvertToRaw(object value)
		{
			System.Diagnostics.Debug.Assert(value != null);
			
			ByteOrder eByteOrder = ByteOrder.Intel; //default intel
			// This override never uses the watch expression. Conversion depends only on
			// _applicationguid and _compiledType.
			if(_applicationguid != Guid.Empty)
			{
				ICompileContext ctxt = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(_applicationguid);
				if (ctxt != null && ctxt.Codegenerator != null)
					eByteOrder = ctxt.Codegenerator.MotorolaByteOrder ? ByteOrder.Motorola : ByteOrder.Intel;
				else
					throw new NoMonitoringValueException("Unknown byteorder");
			}

			return APEnvironment.LanguageModelMgr.ConvertToRaw(value, _compiledType, _applicationguid, eByteOrder);
		}
		#endregion
		#region member-vars
		/// <summary>
		/// Set only in the constructor. It stays empty when no project, device or application is
		/// found, and then Intel order is used.
		/// </summary>
		private Guid _applicationguid ;
		
		/// <summary>
		/// Holds the compile type to convert from raw data to CLR-values for the type of this IExpressions
		/// </summary>
		private ElreVia.Core.LanguageModel.ICompiledType _compiledType;
		#endregion
		}//end class OnlineParameter
		#endregion

	}//end namespace

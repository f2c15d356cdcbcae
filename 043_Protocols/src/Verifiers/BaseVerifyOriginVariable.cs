using System.Collections.Generic;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.Components;

namespace Protocols.Verifiers
{
	/// <summary>
	/// A source of origin variables that registers itself with the origin variable store once the
	/// system instances are available; subclasses list the variables of their bindings.
	/// </summary>
	public abstract class BaseVerifyOriginVariable : IVerifyOriginVariable, ISystemInstanceRequiresInitialization
	{
		public abstract IEnumerable<OriginVariable> GetOriginVariables();

		public virtual void OnAllSystemInstancesAvailable()
		{
			ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreOriginVariable>().AddVerifyOriginVariables(this);
		}

		protected static OriginVariable CreateOriginVariable(IDeviceBinding deviceBinding, string accessName, long positionId, short? positionOffset)
		{
			return new OriginVariable(deviceBinding, accessName, positionId, positionOffset);
		}
	}
}

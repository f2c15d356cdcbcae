using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// The object factories of the loaded plug-ins (their classes with a type guid that implement
	/// IObjectFactory), each created once, when first asked for.
	/// </summary>
	class ObjectFactoryManager : IObjectFactoryManager
	{
		private readonly LDictionary<Guid, IObjectFactory> _factories = new LDictionary<Guid, IObjectFactory>();

		private static IEnumerable<Guid> FactoryTypeGuids
		{
			get
			{
				foreach (Type type in ComponentManager.Singleton.Types)
				{
					if (!typeof(IObjectFactory).IsAssignableFrom(type))
						continue;
					TypeGuidAttribute typeGuid = TypeGuidAttribute.FromType(type);
					if (null != typeGuid)
						yield return typeGuid.Guid;
				}
			}
		}

		/// <summary>The factory of that type guid, or null.</summary>
		public IObjectFactory GetFactory(Guid factoryGuid)
		{
			IObjectFactory factory;
			if (!_factories.TryGetValue(factoryGuid, out factory))
			{
				Type type = ComponentManager.Singleton.GetPlugInType(factoryGuid, false);
				factory = null != type && typeof(IObjectFactory).IsAssignableFrom(type)
					? (IObjectFactory)ComponentManager.Singleton.CreateInstance(factoryGuid)
					: null;
				_factories[factoryGuid] = factory;
			}
			return factory;
		}

		/// <summary>The factories whose objects are of that type.</summary>
		public IObjectFactory[] GetFactories(Type objectType)
		{
			if (null == objectType)
				throw new ArgumentNullException("objectType");
			return FactoryTypeGuids
				.Select(GetFactory)
				.Where(f => null != f && null != f.ObjectType && objectType.IsAssignableFrom(f.ObjectType))
				.ToArray();
		}
	}
}

/*
 * Gives the SFC object part the object manager, the language model manager and the message service
 * from SystemInstances. It also gives the attribute factories, read from the factory manager's
 * singleton on each access.
 */
using System.Collections;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// The platform's services that the part uses.
	/// </summary>
	internal static class APEnvironment
	{
		public static IObjectManager ObjectMgr
		{
			get { return SystemInstances.ObjectMgr; }
		}

		public static ILanguageModelManager LanguageModelMgr
		{
			get { return SystemInstances.LanguageModelMgr; }
		}

		public static IMessageService MessageService
		{
			get { return SystemInstances.MessageService; }
		}

		/// <summary>The attribute factories of all loaded parts.</summary>
		public static IList SFCAttributeFactories
		{
			get { return SFCAttributeFactoryManager.Singleton.Factories; }
		}

		public static IGenericValueFactory CreateGenericValueFactory()
		{
			// Each call returns a new factory, so callers never share one.
			return new GenericValueFactory();
		}
	}
}

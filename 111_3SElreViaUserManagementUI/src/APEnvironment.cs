using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.UserManagementUI
{
	/// <summary>
	/// Provides lazy access to the dependencies of the password manager dialogs.
	/// </summary>
	static class APEnvironment
	{
		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static IEngine Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static IMessageService MessageService
		{
			get { return Engine.MessageService; }
		}

		/// <summary>
		/// The password manager, or null when no plug-in serves one.
		/// </summary>
		public static IPasswordManager PasswordMgrOrNull
		{
			get { return s_bag.Value.PasswordMgrProvider.Value; }
		}
	}
}

/*
 * Gives the SFC editor the engine, message service, object manager and option storage, and creates
 * POU and action editors. All of them go through one DependencyBag built lazily on first use. The
 * service properties read the bag's shared single instances, and each Create call asks the bag's
 * provider for an editor.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.SFCEditor
{
	/// <summary>
	/// The platform's services that the editor uses, through the dependency bag.
	/// </summary>
	internal static class APEnvironment
	{
		private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static IEngine Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static IMessageServiceWithKeys2 MessageService
		{
			get { return s_bag.Value.MessageServiceProvider.Value; }
		}

		public static IObjectManager ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static IOptionStorage OptionStorage
		{
			get { return s_bag.Value.OptionStorageProvider.Value; }
		}

		public static POUEditor.IPOUEditor CreatePOUEditor()
		{
			return s_bag.Value.POUEditorProvider.Create();
		}

		public static ActionEditor.IActionEditor CreateActionEditor()
		{
			return s_bag.Value.ActionEditorProvider.Create();
		}
	}
}

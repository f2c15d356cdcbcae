/*
 * Hooks the composer's event helpers into the engine lifecycle. The constructor only subscribes to
 * AllSystemInstancesCreated. That handler detaches itself, subscribes to Initialized and Exiting,
 * creates the five helper objects and initializes DeclISH. Initialized then subscribes UIReady,
 * where the generator extensions' declaration specs are read, and Exiting runs Dispose.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Resources;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Composer
{
	[TypeGuid("{B26FBE84-22B7-4C1A-8AA9-7B79BE11641C}")]
	[SystemInterface("PELTELOR.ElreVia.Composer.SystemInterfaceEvents")]
	public class SystemInterfaceEvents : IDisposable
	{
		LMEvents m_lmEvents;
		GeneratorInstanceHashChecker m_gihc;
		PersistenceEventHook m_peh;
		GeneratedObjectProtection m_gop;
		CommandVisibility m_cv;
		
		#region ctor/dtor
		public SystemInterfaceEvents()
		{
			m_lmEvents = null;
			m_gihc = null;
			m_peh = null;
			m_gop = null;
			m_cv = null;
			
			ComponentManager.Singleton.AllSystemInstancesCreated += new EventHandler(OnAllSystemInstancesCreated);
		}

		public void Dispose()
		{
			// Removal with a new delegate instance works because delegates compare equal by target
			// and method; Dispose is itself the Exiting handler.
			SystemInstances.Engine.Exiting -= new EngineStateHandler(Dispose);
			
			DisposeAndNull<GeneratedObjectProtection>(ref m_gop);
			DisposeAndNull<PersistenceEventHook>(ref m_peh);
			DisposeAndNull<GeneratorInstanceHashChecker>(ref m_gihc);
			
			DisposeAndNull<LMEvents>(ref m_lmEvents);
			
			DisposeAndNull<CommandVisibility>(ref m_cv);
		}
		
		/// <summary>
		/// Disposes a field and clears it, so a repeated Dispose skips helpers already released.
		/// </summary>
		static void DisposeAndNull<T>(ref T t) where T: IDisposable {
			if(t != null) {
				t.Dispose();
				t = default(T);
			}
		}
		#endregion

		#region Private Functions
		private void OnAllSystemInstancesCreated(object sender, EventArgs e)
		{
			ComponentManager.Singleton.AllSystemInstancesCreated -= new EventHandler(OnAllSystemInstancesCreated);
		
			SystemInstances.Engine.Initialized += new EngineStateHandler(OnEngineInitialized);
			SystemInstances.Engine.Exiting += new EngineStateHandler(Dispose);
			
			m_lmEvents = new LMEvents();
		
			m_gihc = new GeneratorInstanceHashChecker();
		
			m_peh = new PersistenceEventHook();
			
			m_gop = new GeneratedObjectProtection();
			
			m_cv = new CommandVisibility();
			
			DeclISH.Initialize();
		}
		
		private void OnUIReady()
		{
			try {
				// Copying into a list forces the enumeration, so errors while reading the specs
				// reach the catch and are shown as an error message.
				List<IDeclSpec> lst = new List<IDeclSpec>(MDecls.DeclSpecs(GeneratorData.Extensions, true));
			}
			catch(Exception ex) {
				SystemInstances.Engine.MessageService.Error(ex.Message);
			}

			// Detached after the first call, so the specs are read only once.
			SystemInstances.Engine.UIReady -= new EngineStateHandler(OnUIReady);
		}
		
		private void OnEngineInitialized()
		{
			SystemInstances.Engine.UIReady += new EngineStateHandler(OnUIReady);
			SystemInstances.Engine.Initialized -= new EngineStateHandler(OnEngineInitialized);
		}
		#endregion		
	}
}

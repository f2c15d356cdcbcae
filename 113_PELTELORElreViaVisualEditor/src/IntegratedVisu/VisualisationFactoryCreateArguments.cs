/*
 * Carries the project handles, object guids and helper objects needed to create a generated
 * visualization, and exposes them as read-only properties. The full constructor stores every value
 * as passed, including a project handle and application guid for finding the visualization that
 * may differ from the online application's. The short constructor requires six non-null helpers.
 * It marks the handle as -1 and the guids as empty, copies those same values into the
 * visualization search fields, and takes the global context from the visualization instance.
 */
namespace PELTELOR.ElreVia.VisualEditor.IntegratedVisu
{
	using System;
	using PELTELOR.ElreVia.VisuGenerated;
	using PELTELOR.ElreVia.ConvertedIECCode;
	using PELTELOR.ElreVia.VisualObject;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	/// <summary>
	/// Holds all parameters needed to create a generated visualization
	/// </summary>
	internal sealed class VisualisationFactoryCreateArguments
		: IVisualisationFactoryCreateArguments
	{
		/// <summary>
		/// Holds -1 when the short constructor was used.
		/// </summary>
		private int _iOnlineApplicationProjectHandle;
		private int _iVisuContainingProjectHandle;
		/// <summary>
		/// These empty initializers are always overwritten, since both constructors assign every
		/// guid field.
		/// </summary>
		private Guid _gdVisualObject = Guid.Empty;
		private Guid _gdOnlineApplication = Guid.Empty;
		private Guid _gdVisuSearchApplication = Guid.Empty;
		private IGeneratedVisualizationInstance _visualizationInstance;
		private IGeneratedElementObjectFactory _elementObjectFactory;
		private IGeneratedAssemblyObjectFactory _assemblyObjectFactory;
		private IEnumValueLookup _enumValueLookup;
		private IGlobalContext _globalContext;
		private IVisuOnlineManager _visuOnlineManager;
		private IVisuMessageManager _visuMessageManager;

		/// <summary>
		/// Initializes a new instance of the VisualisationFactoryCreateArguments class.
		/// </summary>
		internal VisualisationFactoryCreateArguments(System.Int32 iOnlineApplicationProjectHandle,
			System.Int32 iVisuProjectHandle,
			System.Guid gdVisualObject,
			System.Guid gdOnlineApplication,
			System.Guid gdVisuSearchApplication,
			IGeneratedVisualizationInstance visualizationInstance,
			IGeneratedElementObjectFactory elementObjectFactory,
			IGeneratedAssemblyObjectFactory assemblyObjectFactory,
			IEnumValueLookup enumValueLookup,
			IGlobalContext globalContext,
			IVisuOnlineManager visuOnlineManager,
			IVisuMessageManager visuMessageManager)
		{
			// Unlike the other constructor, nothing is checked for null here, so any property may
			// later return null.
			_iOnlineApplicationProjectHandle = iOnlineApplicationProjectHandle;
			_gdVisualObject = gdVisualObject;
			_gdOnlineApplication = gdOnlineApplication;
			_visualizationInstance = visualizationInstance;
			_elementObjectFactory = elementObjectFactory;
			_assemblyObjectFactory = assemblyObjectFactory;
			_enumValueLookup = enumValueLookup;
			_globalContext = globalContext;
			_visuOnlineManager = visuOnlineManager;
			_visuMessageManager = visuMessageManager;

			// The project containing the visualization and the application searched for it are
			// kept apart from the online application values and may differ from them.
			_iVisuContainingProjectHandle = iVisuProjectHandle;
			_gdVisuSearchApplication = gdVisuSearchApplication;
		}

		/// <summary>
		/// Initializes a new instance of the VisualisationFactoryCreateArguments class.
		/// </summary>
		internal VisualisationFactoryCreateArguments(IGeneratedVisualizationInstance visualizationInstance,
			IGeneratedElementObjectFactory elementObjectFactory,
			IGeneratedAssemblyObjectFactory assemblyObjectFactory,
			IEnumValueLookup enumValueLookup,
			IVisuOnlineManager visuOnlineManager,
			IVisuMessageManager visuMessageManager)
		{
			// Every helper is checked before any field is set. The global context is not a
			// parameter here because it is read from the visualization instance further down.
			if (visualizationInstance == null)
				throw new ArgumentNullException("visualizationInstance");
			if (elementObjectFactory == null)
				throw new ArgumentNullException("elementObjectFactory");
			if (assemblyObjectFactory == null)
				throw new ArgumentNullException("assemblyObjectFactory");
			if (enumValueLookup == null)
				throw new ArgumentNullException("enumValueLookup");
			if (visuOnlineManager == null)
				throw new ArgumentNullException("visuOnlineManager");
			if (visuMessageManager == null)
				throw new ArgumentNullException("visuMessageManager");

			// -1 and Guid.Empty stand for "no online application or visual object given".
			_iOnlineApplicationProjectHandle = -1;
			_gdVisualObject = Guid.Empty;
			_gdOnlineApplication = Guid.Empty;

			// These lines must come after the assignments above because they copy them: the
			// visualization project handle becomes -1 and the search application Guid.Empty.
			_iVisuContainingProjectHandle = _iOnlineApplicationProjectHandle;
			_gdVisuSearchApplication = _gdOnlineApplication;

			_visualizationInstance = visualizationInstance;
			_elementObjectFactory = elementObjectFactory;
			_assemblyObjectFactory = assemblyObjectFactory;
			_enumValueLookup = enumValueLookup;
			// This relies on the null check of visualizationInstance above. The context is
			// whatever the instance reports, which may itself be null.
			_globalContext = visualizationInstance.GlobalContext;
			_visuOnlineManager = visuOnlineManager;
			_visuMessageManager = visuMessageManager;
		}

		#region IGeneratedVisualizationArguments Member

		public System.Int32 OnlineApplicationProjectHandle
		{
			get { return _iOnlineApplicationProjectHandle; }
		}

		public Guid VisualObject
		{
			get { return _gdVisualObject; }
		}

		public Guid OnlineApplication
		{
			get { return _gdOnlineApplication; }
		}

		public IGeneratedVisualizationInstance VisualizationInstance
		{
			get { return _visualizationInstance; }
		}

		public IGeneratedElementObjectFactory ElementObjectFactory
		{
			get { return _elementObjectFactory; }
		}

		public IGeneratedAssemblyObjectFactory AssemblyObjectFactory
		{
			get { return _assemblyObjectFactory; }
		}

		public IEnumValueLookup EnumValueLookup
		{
			get { return _enumValueLookup; }
		}

		public IGlobalContext GlobalContext
		{
			get { return _globalContext; }
		}

		/// <summary>
		/// returns the manager which is responsible for registering
		/// visu elements to receive online variable changes.
		/// </summary>
		public IVisuOnlineManager VisuOnlineManager
		{
			get { return _visuOnlineManager; }
		}

		/// <summary>
		/// returns the manager which is responsible for showing message boxes
		/// </summary>
		public IVisuMessageManager VisuMessageManager
		{
			get { return _visuMessageManager; }
		}

		#endregion


		#region IVisualisationFactoryCreateArguments Member

		/// <summary>
		/// Either the iVisuProjectHandle passed to the full constructor, or -1 from the short one.
		/// </summary>
		public System.Int32 VisuContainingProjectHandle
		{
			get { return _iVisuContainingProjectHandle; }
		}

		/// <summary>
		/// Either gdVisuSearchApplication from the full constructor, or Guid.Empty from the short
		/// one.
		/// </summary>
		public Guid VisuSearchApplication
		{
			get { return _gdVisuSearchApplication; }
		}

		#endregion
	}
}

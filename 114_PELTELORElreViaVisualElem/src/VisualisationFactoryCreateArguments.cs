using System;

using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// A sealed implementation of the IVisualisationFactoryCreateArguments interface.
	/// </summary>
	sealed class VisualisationFactoryCreateArguments : IVisualisationFactoryCreateArguments
	{
		#region Fields

		/// <summary>
		/// The containing-project handle and the search application are not separate constructor
		/// arguments. The constructor copies them from the online application values.
		/// </summary>
		int _iOnlineApplicationProjectHandle = 0;
		int _iVisuContainingProjectHandle = 0;
		Guid _gdVisualObject = Guid.Empty;
		Guid _gdOnlineApplication = Guid.Empty;
		Guid _gdVisuSearchApplication = Guid.Empty;
		
		IGeneratedVisualizationInstance _visualizationInstance = null;
		IGeneratedElementObjectFactory _elementObjectFactory = null;
		IGeneratedAssemblyObjectFactory _assemblyObjectFactory = null;
		IEnumValueLookup _enumValueLookup = null;
		IGlobalContext _globalContext = null;
		IVisuOnlineManager _visuOnlineManager = null;
		IVisuMessageManager _visuMessageManager = null;
		#endregion Fields

		#region Constructor
		/// <summary>
		/// Creates a new instance.
		/// </summary>
		/// <param name="iOnlineApplicationProjectHandle"></param>
		/// <param name="gdVisualObject"></param>
		/// <param name="gdOnlineApplication"></param>
		/// <param name="visualizationInstance"></param>
		/// <param name="elementObjectFactory"></param>
		/// <param name="assemblyObjectFactory"></param>
		/// <param name="enumValueLookup"></param>
		/// <param name="globalContext"></param>
		/// <param name="visuOnlineManager"></param>
		/// <param name="visuMessageManager"></param>
		internal VisualisationFactoryCreateArguments(int iOnlineApplicationProjectHandle, Guid gdVisualObject, Guid gdOnlineApplication, IGeneratedVisualizationInstance visualizationInstance, IGeneratedElementObjectFactory elementObjectFactory, IGeneratedAssemblyObjectFactory assemblyObjectFactory, IEnumValueLookup enumValueLookup, IGlobalContext globalContext, IVisuOnlineManager visuOnlineManager, IVisuMessageManager visuMessageManager)
		{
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

			// The visualisation is taken to be loaded from the online application project itself,
			// so the containing handle equals the online handle.
			_iVisuContainingProjectHandle = iOnlineApplicationProjectHandle;
			// The search application starts equal to OnlineApplication. No member here sets it to
			// anything else, so within this class the two Guids are always the same.
			_gdVisuSearchApplication = gdOnlineApplication;
		}
		#endregion Constructor

		#region IVisualisationFactoryCreateArguments Members

		/// <summary>
		/// Returns the project handle of the online application project.
		/// </summary>
		public int OnlineApplicationProjectHandle
		{
			// Read-only. Every value is fixed by the constructor, and nothing here checks for null
			// or zero.
			get { return _iOnlineApplicationProjectHandle; }
		}

		/// <summary>
		/// Returns the GUID of the visual object element inside the visualisation project.
		/// </summary>
		public Guid VisualObject
		{
			get { return _gdVisualObject; }
		}

		/// <summary>
		/// Returns the GUID of the online application object element inside the online 
		/// application project.
		/// 
		/// It might be different from VisuSearchApplication because user could use 
		/// multiple online application project as context for visualization project.
		/// </summary>
		public Guid OnlineApplication
		{
			get { return _gdOnlineApplication; }
		}

		/// <summary>
		/// Returns the visualisation instance object.
		/// </summary>
		public IGeneratedVisualizationInstance VisualizationInstance
		{
			get { return _visualizationInstance; }
		}

		/// <summary>
		/// Returns the element object factory.
		/// </summary>
		public IGeneratedElementObjectFactory ElementObjectFactory
		{
			get { return _elementObjectFactory; }
		}

		/// <summary>
		/// Returns the assembly object factory.
		/// </summary>
		public IGeneratedAssemblyObjectFactory AssemblyObjectFactory
		{
			get { return _assemblyObjectFactory; }
		}

		/// <summary>
		/// Returns the named value lookup for enums.
		/// </summary>
		public IEnumValueLookup EnumValueLookup
		{
			get { return _enumValueLookup; }
		}

		/// <summary>
		/// Returns the global context object.
		/// </summary>
		public IGlobalContext GlobalContext
		{
			get { return _globalContext; }
		}

		/// <summary>
		/// Returns the visualisation online variable manager object.
		/// </summary>
		public IVisuOnlineManager VisuOnlineManager
		{
			get { return _visuOnlineManager; }
		}

		/// <summary>
		/// Returns the visualisation element manager object.
		/// </summary>
		public IVisuMessageManager VisuMessageManager
		{
			get { return _visuMessageManager; }
		}
		/// <summary>
		/// returns the handle from where the visualisation is loaded in this case its onlineapplicationproject.
		/// </summary>
		public int VisuContainingProjectHandle
		{
			// Always equal to OnlineApplicationProjectHandle in this implementation.
			get { return _iVisuContainingProjectHandle; }
		}
		/// <summary>
		/// returns the GUID of onlineapplication object element inside the online application project where visualisation is loaded is searched
		/// </summary>
		public Guid VisuSearchApplication
		{
			// Always equal to OnlineApplication in this implementation.
			get { return _gdVisuSearchApplication; }
		}

		#endregion
	}
}

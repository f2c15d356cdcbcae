/*
 * Connects the visual editor to a runtime hosted inside the editor itself. It starts in an offline
 * state produced by CreateInitialState, holds the current generated visualization instance and
 * forwards each message that instance logs into the shared message storage with a mapped severity.
 * The object factory, element factory and enum lookup are fetched from one
 * VisualizationGeneratedAccess on first use and then cached, and created visualizations are
 * collected in a single list.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualPaintCommands;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualEditor.IntegratedVisu
{
	/// <summary>
	/// This class realizes the communication to the runtime, that is running inside the editor (integrated visualization)
	/// </summary>
	public class IntegratedVisuRuntimeConnection : RuntimeConnectionBase
	{
		/// <summary>
		/// Set only through VisualizationInstance, which keeps the LoggedMessage subscription on
		/// whichever instance is current.
		/// </summary>
		private IGeneratedVisualizationInstance _visuInstance = null;
		private RequiredExternalMethods _externalMethods = null;
		private IGeneratedAssemblyObjectFactory _ObjectFactory = null;
		private IGeneratedElementObjectFactory _ElementFactory = null;
		private IEnumValueLookup _EnumLookupTable = null;
		private List<IVisualisationIEC> _createdVisualizations = new List<IVisualisationIEC>();
		/// <summary>
		/// Created for the integrated usage type; the three lazily cached factories below are all
		/// obtained from this one object.
		/// </summary>
		private VisualizationGeneratedAccess _generatedAccess = new VisualizationGeneratedAccess(VisualizationGeneratedUsageType.IntegratedVisualization);

		public IntegratedVisuRuntimeConnection(Guid gdAppl, OnlineRenderer onlRenderer)
			: base(gdAppl, onlRenderer)
		{
			
		}

		internal IGeneratedVisualizationInstance VisualizationInstance
		{
			get 
			{ 
				return _visuInstance; 
			}
			set 
			{ 
				if (value == null)
				{
					throw new ArgumentNullException("VisualizationInstance");
				}
				// Unsubscribing the old instance first keeps a replaced instance from still
				// writing messages through OnLogMessage.
				if (_visuInstance != null)
				{
					DetachFromInstance(_visuInstance);
				}
				
				_visuInstance = value;

				AttachToInstance(_visuInstance);
			}
		}

		internal RequiredExternalMethods ExternalMethods
		{
			get 
			{ 
				return _externalMethods; 
			}
			set 
			{ 
				if (value == null)
				{
					throw new ArgumentNullException("ExternalMethods");
				}
				// The previous value is disposed before it is replaced, so this connection treats
				// each assigned object as its own.
				if (_externalMethods != null)
				{
					_externalMethods.Dispose();
				}
				_externalMethods = value;
			}
		}

		internal IGeneratedAssemblyObjectFactory ObjectFactory
		{
			get 
			{ 
				if (_ObjectFactory == null)
				{
					_ObjectFactory = _generatedAccess.GetObjectFactory();
				}
				return _ObjectFactory; 
			}
		}

		internal IGeneratedElementObjectFactory ElementFactory
		{
			get 
			{ 
				if (_ElementFactory == null)
				{
					_ElementFactory = _generatedAccess.GetElementFactory();
				}
				return _ElementFactory; 
			}
		}

		internal IEnumValueLookup EnumLookupTable
		{
			get 
			{ 
				if (_EnumLookupTable == null)
				{
					_EnumLookupTable = _generatedAccess.GetEnumValueLookup();
				}
				return _EnumLookupTable; 
			}
		}

		internal VisualizationGeneratedAccess GeneratedAccess
		{
			get
			{
				return _generatedAccess;
			}
		}

		internal ICollection<IVisualisationIEC> AllVisualizations
		{
			get
			{
				return _createdVisualizations;
			}
		}

		/// <summary>
		/// Re-exposes the protected base size, which comes from the online renderer, to code in
		/// this assembly.
		/// </summary>
		new internal System.Drawing.Size InvalidationSize
		{
			get
			{
				return base.InvalidationSize;
			}
		}

		protected override RuntimeConnectionStateBase CreateInitialState()
		{
			// Called from the base constructor and again after every disconnect, so each
			// connection starts and restarts offline.
			return new IntegratedVisuOfflineState(this);
		}

		private void AttachToInstance(IGeneratedVisualizationInstance instance)
		{
			Debug.Assert(instance != null);
			instance.LoggedMessage += OnLogMessage;
		}

		private void DetachFromInstance(IGeneratedVisualizationInstance instance)
		{
			Debug.Assert(instance != null);
			instance.LoggedMessage -= OnLogMessage;
		}

		private void OnLogMessage(object sender, LogMessageEventArgs e)
		{
			SystemInstances.MessageStorage.AddMessage(VisualMessageCategory.Singleton, new IntegratedVisuMessage(e.LogMessage, MapSeverity(e.ClassId)));
		}

		/// <summary>
		/// Class ids 1 and 2 become Information and Warning, and 4 and 8 become Error; any other
		/// id, for example 3, falls back to Text.
		/// </summary>
		private Severity MapSeverity(int iLogClass)
		{
			switch (iLogClass)
			{
				case 2:
					return Severity.Warning;
				case 1:
					return Severity.Information;
				case 4:
				case 8:
					return Severity.Error;
				default:
					return Severity.Text;
			}
		}
	}
}

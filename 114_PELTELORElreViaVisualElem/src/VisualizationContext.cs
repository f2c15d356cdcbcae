using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Compile;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;

using PELTELOR.ElreVia.ObjectManagerUtilities;


namespace PELTELOR.ElreVia.VisualElem {
	/// <summary>
	/// Identifies a visualization together with its application and the
	/// language model context that holds its signature.
	/// </summary>
	internal class VisualizationContext {
        private int _iProjectHandleVisualization;
        private Guid _gdVisualization;
        private Guid _gdLanguageModelContext;
        private Guid _gdApplication;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="iProjectHandleVisualization">Project handle of the visualization.</param>
		/// <param name="gdVisualization">GUID of the visualization object.</param>
		/// <param name="gdApplication">GUID of the application that the visualization is currently attached to.</param>
		/// <param name="gdLanguageModelContext">GUID that identifies the location of the precompile context of the visualization</param>
		public VisualizationContext(int iProjectHandleVisualization, Guid gdVisualization, Guid gdApplication, Guid gdLanguageModelContext) {
			// Only the visualization GUID is validated; an empty application or context GUID is
			// accepted as given.
			if(gdVisualization == Guid.Empty) throw new ArgumentException("Invalid Visualization identification", "gdVisualization");
			_iProjectHandleVisualization = iProjectHandleVisualization;
            _gdVisualization = gdVisualization;
			_gdApplication = gdApplication;
			_gdLanguageModelContext = gdLanguageModelContext;
		}

		/// <summary>
		/// Builds the context from the object stub, taking the application as the stub's parent and
		/// resolving the context GUID at construction time, so later recompiles do not update it.
		/// </summary>
		public VisualizationContext(IMetaObjectStub mosVisu) {
			if(mosVisu == null) throw new ArgumentNullException("mosVisu");
			_iProjectHandleVisualization = mosVisu.ProjectHandle;
			_gdVisualization = mosVisu.ObjectGuid;
			_gdApplication = mosVisu.ParentObjectGuid;
			_gdLanguageModelContext = GetLanguageModelContextGuid(mosVisu);
		}
		/// <summary>
		/// Project handle of the visualization.
		/// </summary>
		public int VisualizationProjectHandle {
			get {return _iProjectHandleVisualization;}
		}
		/// <summary>
		/// GUID of the visualization object.
		/// </summary>
		public Guid VisualizationObjectGuid {
			get {return _gdVisualization;}
		}

		/// <summary>
		/// GUID of the application that the visualization is currently attached to.
		/// </summary>
		public Guid ApplicationGuid {
			get {return _gdApplication;}
		}

		/// <summary>
		/// GUID that identifies the location of the precompile context of the visualization
		/// </summary>
		public Guid LanguageModelContextGuid {
			get {return _gdLanguageModelContext;}
		}
		/// <summary>
		/// Determine the guid of the language model context that the signs are/will be available in,
		/// i. e. trys to use the visualization object itself if the precompile works, otherwise
		/// Guid.Empty is returned. This is only neccessry if the visualization has already been compiled
		/// once; otherwise the visualization's own guid is returned immediatly.
		/// </summary>
		/// <param name="mosVisu"></param>
		/// <returns>Guid of the language model context in which the signature of the visualization will be/is located,</returns>
		private static Guid GetLanguageModelContextGuid(IMetaObjectStub mosVisu) {
			Debug.Assert(mosVisu != null);

			// The precompile context is looked up by the parent (application) GUID, not by the
			// visualization itself.
			IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(mosVisu.ParentObjectGuid);
			if(pcc != null) {

				//-- Visu already compiled once
				//-- test if we have a signature: if not, then we need the context of the application
				if(pcc.GetSignature(mosVisu.ObjectGuid) == null) {
					// Guid.Empty here means "use the application's context", because the compiled
					// application holds no signature for this visualization.
					return Guid.Empty;
				}
				else {
					// The application has been compiled and already holds the visualization's
					// signature, so that signature's own GUID names the context.
					return mosVisu.ObjectGuid;
				}
			}
			else { // -- first compilation
				//-- we never compiled the visualization before: the visu does not have a context!
				//-- we need compile the app first
				return mosVisu.ObjectGuid;
			}
		}
	}
}

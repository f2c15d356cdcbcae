using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.VisualEditor.IntegratedVisu;
using PELTELOR.ElreVia.VisualEditor.Styles;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// This class can be used to build an instance of <see cref="IVisualisationFactoryCreateArguments"/>.
    /// </summary>
    [TypeGuid("{CDCCF494-F482-4413-AE9F-9A3C842A0E8C}")]
    public sealed class VisualisationFactoryCreateArgumentsBuilder : IVisualisationFactoryCreateArgumentsBuilder2, IVisualisationFactoryCreateArgumentsBuilder
    {
        /// <summary>
        /// Create an instance of <see cref="IVisualisationFactoryCreateArguments"/>.
        /// </summary>
        /// <param name="nProjectHandle">Project which contains the real place where the visualization object is located.</param>
        /// <param name="gdVisu">GUID of the visualization object for which an instance of <see cref="IVisualisationFactoryCreateArguments"/> shall be created.</param>
        /// <param name="gdApplication">Application for which the code shall be generated. The Visu manager must be located in this application.</param>
        /// <returns>The instance created or null if an error has been occured.</returns>
        /// <remarks>Before calling this method make sure that the project <paramref name="nProjectHandle"/> is the primary project.</remarks>
        public IVisualisationFactoryCreateArguments CreateInstance(int nProjectHandle, Guid gdVisu, Guid gdApplication)
        {
            // Call CreateInstance of IVisualisationFactoryCreateArgumentsBuilder2
            return CreateInstance(nProjectHandle, gdVisu, gdApplication, gdApplication);
        }

        /// <summary>
        /// Create an instance of <see cref="IVisualisationFactoryCreateArguments"/>.
        /// </summary>
        /// <param name="nProjectHandle">Project which contains the real place where the visualization object is located.</param>
        /// <param name="gdVisu">GUID of the visualization object for which an instance of <see cref="IVisualisationFactoryCreateArguments"/> shall be created.</param>
        /// <param name="gdApplication">Application for which the code shall be generated. The Visu manager must be located in this application.</param>
        /// <param name="gdVisuSearchApplication">Application used to lookup the visualization object.
        /// This parameter can be different from gdApplication in case of library visualizations. Example: A visualization in an instance
        /// of a loaded library need to be called by Visu Manager of the application that calls the instance. In this case an additional file
        /// is generated to map each necessary element of the application to the instance.</param>
        /// <returns>The instance created or null if an error has been occured.</returns>
        /// <remarks>
        /// <para>Before calling this method make sure that the project <paramref name="nProjectHandle"/> is the primary project.</para>
        /// <para><paramref name="gdApplication"/> must at least be inside <paramref name="nProjectHandle"/> project.</para>
        /// <para>If it is possible to get different instances of this method from the same <see cref="IVisualisationFactoryCreateArgumentsBuilder2"/> instance, it must be ensured that those instances for different applications
        /// which contain the same projects or libraries are called before the corresponding code is generated to make sure the code is only generated once and not multiple times into the same project.</para></remarks>
        public IVisualisationFactoryCreateArguments CreateInstance(int nProjectHandle, Guid gdVisu, Guid gdApplication, Guid gdVisuSearchApplication)
        {
            // Every lookup below runs against the primary project, not against nProjectHandle.
            // nProjectHandle is used only for the message manager and for the result.
            if (SystemInstances.Engine.Projects.PrimaryProject == null) throw new InvalidOperationException("A primary project is necessary for creating IVisualisationFactoryCreateArguments");
            int nPrimaryProject = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            // Checks that the application exists in the primary project and throws if it does not.
            // A missing visual manager, by contrast, returns null.
            if (!SystemInstances.ObjectMgr.ExistsObject(nPrimaryProject, gdApplication)) throw new InvalidOperationException("A valid reference to an application is necessary for creating IVisualisationFactoryCreateArguments");
               
            VisualisationFactoryCreateArguments result = null;
            Guid gdVisuMgr = Utilities.FindVisualManager(nPrimaryProject, gdApplication);
            // Without a visual manager in the application, nothing is built and the method returns
            // null.
            if (gdVisuMgr != Guid.Empty)
            {
                IGeneratedAssemblyObjectFactory generatedAssemblyFactory = _generatedAccess.GetObjectFactory();
                VisuSettingsManager settingsMgr = new VisuSettingsManager(nPrimaryProject, gdVisuMgr);
                IVisuOnlineManager onlineManager = (IVisuOnlineManager)ComponentManager.Singleton.CreateInstance(Guids.VisuGeneratedOnlineManager);
                IVisuMessageManager messageManager =(IVisuMessageManager)ComponentManager.Singleton.CreateInstance(Guids.VisuGeneratedMessageManager);
                // The message manager is initialized before it is given to RequiredExternalMethods
                // and to the online manager.
                messageManager.Initialize(nProjectHandle, gdVisu);

                // Built before the visualization instance exists. The instance is attached further
                // down, once it has been created.
                RequiredExternalMethods externalMethods = new RequiredExternalMethods(onlineManager, messageManager, gdApplication);
                VisuStylesWrapper stylesWrapper = VisuStylesWrapper.CreateForOnlineMode(nPrimaryProject, gdVisuMgr, generatedAssemblyFactory);
                System.Diagnostics.Debug.Assert(stylesWrapper != null, "stylesWrapper != null");

                IGeneratedVisualizationInstance visualizationInstance = _generatedAccess.CreateVisualizationInstance(settingsMgr, externalMethods, onlineManager, stylesWrapper);
                IVisualizationData3 visualizationData = (IVisualizationData3)ComponentManager.Singleton.CreateInstance(Guids.VisuGeneratedVisualizationData);
                // The data object must be attached before it is styled and before its var-ref
                // factory is registered below.
                visualizationInstance.VisualizationData = visualizationData;

                // Styles are set only when the data object also implements IVisualizationData4.
                // Otherwise it goes without them.
                IVisualizationData4 visualizationData2 = visualizationData as IVisualizationData4;
                if(visualizationData2 != null)
                {
                    visualizationData2.VisualizationStyle = stylesWrapper;
                }

                IOnlineVarRefCreateArgumentsFactory onlineVarRefFactory = (IOnlineVarRefCreateArgumentsFactory)ComponentManager.Singleton.CreateInstance(Guids.VisuGeneratedOnlineVarRefCreateArgumentsFactory);
                // The var-ref factory is bound to gdApplication, not to gdVisuSearchApplication.
                onlineVarRefFactory.Initialize(gdApplication);

                // Register the varRefFactory to create OnlineVarRefs inside a visualization
                // Observe the effects on the dependencies in IVisualizationData3!
                visualizationData.SetOnlineVarRefCreateArgumentsFactory(onlineVarRefFactory);

                // Closes the loop opened when externalMethods was created. It has to happen before
                // the online manager is initialized with the same instance.
                externalMethods.VisualizationInstance = visualizationInstance;
              
                // Initialize the manager in online mode
                IVisuOnlineManagerInitialized onlineManagerInitialized = (IVisuOnlineManagerInitialized)onlineManager;
                // The online manager is initialized last, once the instance, its data and the
                // message manager are all wired up.
                onlineManagerInitialized.Initialize(gdApplication, visualizationInstance, messageManager);

                IGeneratedElementObjectFactory elementFactory = _generatedAccess.GetElementFactory();
                IEnumValueLookup enumValueLookup = _generatedAccess.GetEnumValueLookup();

                // Both projects are passed on: the primary one used for lookups and nProjectHandle
                // that holds the visualization.
                result = new VisualisationFactoryCreateArguments(nPrimaryProject, nProjectHandle, gdVisu, gdApplication,
                                                                gdVisuSearchApplication, visualizationInstance,
                                                                elementFactory, generatedAssemblyFactory, enumValueLookup,
                                                                visualizationInstance.GlobalContext, onlineManager, messageManager);
                return result;
            }
            else
            {
                return result;
            }
        }
        /// <summary>
        /// A helper class to access the static functions for generation of visualization objects.
        /// </summary>
        private VisualizationGeneratedAccess _generatedAccess = new VisualizationGeneratedAccess(VisualizationGeneratedUsageType.IntegratedVisualization);
    }
}

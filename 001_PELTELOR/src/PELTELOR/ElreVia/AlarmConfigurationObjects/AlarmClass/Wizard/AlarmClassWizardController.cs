using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass.Wizard;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass.Wizard
{
	/// <summary>
	/// The AlarmClassWizardController that fills the view with the available alarm class templates and
	/// handles events from the view (selection of a template).
	/// </summary>
	internal sealed class AlarmClassWizardController : IAlarmClassWizardViewListener
	{
		internal AlarmClassWizardController(IAlarmClassWizardModelListener alarmClassWizardModelListener)
		{
			_alarmClassWizardModelListener = alarmClassWizardModelListener;
		}

		#region IAlarmClassWizardViewListener members
		/// <summary>
		/// Gathers alarm class templates from every non-library project and from library projects
		/// referenced by the application context, then passes them to the page.
		/// </summary>
		public void Initialize()
		{
			// obtain project handle
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;

			// find application for reference context
			Guid appContext = DetermineApplicationGuid();

			List<AlarmClassTemplateWrapper> templates = new List<AlarmClassTemplateWrapper>();
			// The keys are library display names, compared ignoring case; the values are never
			// used.
			Dictionary<string, object> referencedLibs = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			// Every library manager in the primary project; the helper keeps only those at project
			// level or under the application.
			List<IObject> liaLibManObject = APEnvironment.ObjectMgrUtilities.GetAllObjects(project.Handle, typeof(ILibManObject), Guid.Empty);		// libman

			// determine application context (referenced libraries under application, project are valid references)

			CollectAllReferencedLibraries(liaLibManObject, referencedLibs, appContext);

			IVisualObjectSearchAlgorithms3 algo = APEnvironment.CreateCachingVisualizationAlgorithmHelper();
			foreach(IProject projectInTreeView in APEnvironment.Engine.Projects.Projects)
			{
				// take only projects that are have a referenced libary as source and a referenced lib in the treeview as
				// target or the primary project
				if(!projectInTreeView.Library || (projectInTreeView.Library && referencedLibs.ContainsKey(projectInTreeView.Id)))
				{
					// all alarm class templates  in that project
					foreach (Guid guida in APEnvironment.ObjectMgr.GetAllObjects(projectInTreeView.Handle))
					{
						IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectInTreeView.Handle, guida);
						// The stub's type is checked first, so only templates are fully loaded.
						if(typeof(IAlarmClassTemplateObject).IsAssignableFrom(metaObjectStub.ObjectType))
						{
							IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectInTreeView.Handle, guida);
                            // The path is shown relative to the primary project and application
                            // context.
                            string qname = algo.GetObjectPathWithContext(metaObject.ProjectHandle, metaObject.ObjectGuid, project.Handle, appContext);
							templates.Add(new AlarmClassTemplateWrapper((IAlarmClassTemplateObject)metaObject.Object, qname));
						}
					}
				}
			}

			_alarmClassWizardModelListener.SetAlarmClassTemplateInstances(templates);
		}

		public void TemplateChanged(IAlarmClassTemplateObject alarmClassTemplateObject)
		{
			_alarmClassTemplateObject = alarmClassTemplateObject;
		}

		public IAlarmClassTemplateObject AlarmClassTemplate
		{
			get
			{
				return _alarmClassTemplateObject;
			}
		}
		#endregion

		#region Helper methods
		// determine the application context
		private Guid DetermineApplicationGuid()
		{
			// The context is an application only when exactly one node is selected and exactly one
			// application owns it. Otherwise it is Guid.Empty, so only project-level library
			// managers count.
			IProject proj = APEnvironment.Engine.Projects.PrimaryProject;

			Guid gdAppContext = Guid.Empty;

			if (proj != null && proj.SelectedSVNodes != null && 1 == proj.SelectedSVNodes.Length)
			{
				IObjectManagerUtilities2 omu2 = APEnvironment.ObjectMgrUtilities;

                List<IMetaObjectStub> applObjs = omu2.FindOwningObjects(proj.Handle, proj.SelectedSVNodes[0].ObjectGuid, typeof(IApplicationObject));
				// only if the object is in one application (singleton here, to run in single and multiapp projects)
				if (1 == applObjs.Count)
				{
					gdAppContext = applObjs[0].ObjectGuid;
				}
			}
			return gdAppContext;
		}

		/// <summary>
		/// Descends only through nodes that have a managed library; a node without one ends its
		/// branch. Each display name is added once.
		/// </summary>
		private void CollectAllReferencedLibraries(ILibManNode libmannode, Dictionary<string, object> htAllReferencedLibraries)
		{
			if (null != libmannode.ManagedLibrary)
			{
				string identifier = libmannode.ManagedLibrary.DisplayName;
				if (!htAllReferencedLibraries.ContainsKey(identifier))
				{
					htAllReferencedLibraries.Add(identifier, null);
				}
					
				foreach (ILibManNode child in libmannode.ChildNodes)
				{
					CollectAllReferencedLibraries(child, htAllReferencedLibraries);
				}
			}
		}

        /// <summary>
        /// Collects all libManager objects which are reachable from <paramref name="gdAppl"/>.
        /// </summary>
        /// <param name="allLibManObjsCandidates">All libs in the project.</param>
        /// <param name="htAllReferencedLibraries"></param>
        /// <param name="gdAppl"></param>
        private void CollectAllReferencedLibraries(List<IObject> allLibManObjsCandidates, Dictionary<string, object> htAllReferencedLibraries, Guid gdAppl)
        {
            foreach (IObject candidate in allLibManObjsCandidates)
            {
                // only consider libs in the current project or in the application in focus
                if (gdAppl == candidate.MetaObject.ParentObjectGuid || Guid.Empty == candidate.MetaObject.ParentObjectGuid)
                {
                    ILibManObject6 libManObj = candidate as ILibManObject6;
                    if (null != libManObj)
                    {
                        // recursively determine all referenced libs
                        foreach (ILibManNode libmannode in libManObj.GetLibraryHierarchy())
                        {
                            CollectAllReferencedLibraries(libmannode, htAllReferencedLibraries);
                        }
                    }
                }
            }
        }
		#endregion

        private IAlarmClassWizardModelListener _alarmClassWizardModelListener;
        private IAlarmClassTemplateObject _alarmClassTemplateObject = null;
	}
}

/*
 * Watches object manager and project events to keep text list data consistent. The first instance
 * created becomes the only one allowed. Once all system instances exist, it hooks object adding
 * and, where supported, project import. After an import it waits for the next lazy library load,
 * then queues every visualization of the imported project into an updater and runs the updates.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.TextList
{
	[TypeGuid("{0985F83E-B2F4-4481-8719-F8538861C82B}")]
 [SystemInterface("PELTELOR.ElreVia.TextList.TextListEventWatcher")]
 public class TextListEventWatcher : ISystemInstanceRequiresInitialization
 {
  private static TextListEventWatcher s_instance;

  private IProject _project;

  /// <summary>
  /// A second construction throws, because s_instance stays set once the first object exists.
  /// </summary>
  public TextListEventWatcher()
  {
   if(s_instance != null)
    throw new InvalidOperationException("There must be only one instance of TextListEventWatcher");
   s_instance = this;
  }

  #region ISystemInstanceRequiresInitialization Members

  public void OnAllSystemInstancesAvailable()
  {
   APEnvironment.ObjectMgr.ObjectAdding += new ObjectAddingEventHandler(ObjectMgr_ObjectAdding);
   
   // Import tracking is available only when the projects collection implements IProjects2;
   // otherwise only object adding is watched.
   if(APEnvironment.Engine.Projects is IProjects2)
    ((IProjects2) APEnvironment.Engine.Projects).ProjectImported += new ProjectImportedEventHandler(OnProjectImported);
  }

  private void OnProjectImported(IProject project)
  {
   if(project != null)
   {
    _project = project;
    // _project holds the most recently imported project until the library load handler runs.
    APEnvironment.LanguageModelMgr.AfterLazyLibraryLoad += new EventHandler(OnAfterProjectImportedAndLazyLibraryLoad);
   }
  }

  private void OnAfterProjectImportedAndLazyLibraryLoad(object sender, EventArgs e)
  {
   if(_project != null && APEnvironment.ObjectMgr.ExistsProject(_project.Handle))
   {
    EnumInVisuProjectImportUpdater importUpdater = new EnumInVisuProjectImportUpdater(_project.Handle);
    foreach(Guid guidObject in APEnvironment.ObjectMgr.GetAllObjects(_project.Handle))
    {
     IMetaObjectStub objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_project.Handle, guidObject);
     if(typeof(IVisualObject).IsAssignableFrom(objStub.ObjectType))
      importUpdater.AddVisualization(objStub.ObjectGuid);
    }
    importUpdater.ExecuteUpdates();
   }
   // Unsubscribing with a new delegate works because delegates compare equal by target and method,
   // so this handler runs once per subscription.
   APEnvironment.LanguageModelMgr.AfterLazyLibraryLoad -= new EventHandler(OnAfterProjectImportedAndLazyLibraryLoad);
  }

  private void ObjectMgr_ObjectAdding(object sender, ObjectAddingEventArgs e)
  {
   TextListObject textlist = e.Object as TextListObject;
   // Guids are renewed for any added text list unless the event carries ObjectAddingEventArgs2
   // with no pasted object.
   if(textlist != null && (!(e is ObjectAddingEventArgs2) || ((ObjectAddingEventArgs2) e).PastedObject != null))
    textlist.UpdateGuids();
  }
  #endregion
 }
}

/*
 * Flips a single global option that decides whether embedded objects are shown, then refills every
 * navigator view so the change becomes visible. Name always offers the opposite of the current
 * setting, and Enabled is always true. IsVisible shows the command only in a context menu with
 * exactly one selected node whose object is a POU or an action that embeds an SFC implementation.
 */
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.SFCObject;
using System.Diagnostics;

namespace PELTELOR.ElreVia.SFCEditor
{
    /// <summary>
    /// Command to set or unset embedded Objects
    /// </summary>
	[TypeGuid("{DCD1EE27-6F0F-482F-B8A3-CF4D7D051887}")]
	public class ToggleShowEmbeddedObject : BaseSFCCommand, IStandardCommand
	{
		#region IStandardCommand Member

		/// <summary>
		/// returns a command description
		/// </summary>
		public string Description
		{
			get
			{
				return Strings.GetString("Command.ToggleShowHideEmbeddedObject.Description");
			}
		}

		 /// <summary>
		/// returns the command name
		/// </summary>
		public override string Name
		{
			get
			{
				// The name offers the action that executing will perform: "hide" while embedded
				// objects are shown, "show" otherwise.
				if(true == OptionsHelper.ShowEmbeddedObjects )
                    return Strings.GetString("Command.ToggleHideEmbeddedObject.Name");                
				return Strings.GetString("Command.ToggleShowEmbeddedObject.Name");
			}
		}


		/// <summary>
		/// returns TRUE
		/// </summary>
		public override bool Enabled
		{
			get
			{
                    return true;
			}

		}

        public override bool IsVisible(bool bContextMenu)
        {
            // Outside a context menu the command is never visible.
            if (bContextMenu)
            {
                IProject project = APEnvironment.Engine.Projects.PrimaryProject;

                // None or several selected nodes hide the command; exactly one is needed.
                if (project != null && project.SelectedSVNodes != null && project.SelectedSVNodes.Length == 1)
                {
                    ISVNode item = project.SelectedSVNodes[0];

                    // The object's metadata stub supplies the object type and embedded types that
                    // decide visibility.
                    IMetaObjectStub objMetaObjectOriginal = APEnvironment.ObjectMgr.GetMetaObjectStub(item.ProjectHandle, item.ObjectGuid);
                    Debug.Assert(objMetaObjectOriginal != null);

                    if (typeof(IPOUObject).IsAssignableFrom(objMetaObjectOriginal.ObjectType))
                    {
                        // A POU qualifies only with exactly two embedded types whose second is an
                        // SFC implementation; a count of 1 or 3, for example, hides the command.
                        if (objMetaObjectOriginal.EmbeddedObjectTypes != null &&
                            objMetaObjectOriginal.EmbeddedObjectTypes.Length == 2 &&
                            typeof(ISFCImplementationObject).IsAssignableFrom(objMetaObjectOriginal.EmbeddedObjectTypes[1]))
                            return true;
                    }
                    else if (typeof(IActionObject).IsAssignableFrom(objMetaObjectOriginal.ObjectType))
                    {
                        // An action qualifies only with exactly one embedded type, and that type
                        // must be an SFC implementation.
                        if (objMetaObjectOriginal.EmbeddedObjectTypes != null &&
                            objMetaObjectOriginal.EmbeddedObjectTypes.Length == 1 &&
                            typeof(ISFCImplementationObject).IsAssignableFrom(objMetaObjectOriginal.EmbeddedObjectTypes[0]))
                            return true;
                    }
                }
            }
            return false;
        }

		#endregion
		
		#region IBatchCommand Member
		/// <summary>
		/// Executes the command.
		/// Is triggered if the command was entered in batch mode.
		/// </summary>
		/// <param name="arguments"> array of the arguments the command may interpret </param>
		public void ExecuteBatch(string[] arguments)
		{
            // The option is flipped before any refill, so the navigators refill under the new
            // setting.
            OptionsHelper.ShowEmbeddedObjects = !OptionsHelper.ShowEmbeddedObjects;

            // Without a frame only the option changes and no view is refilled.
            if (APEnvironment.Engine.Frame != null)
            {
                IView[] views = APEnvironment.Engine.Frame.GetViews();

                if (views != null)
                    foreach (IView view in views)
                        if (view is INavigatorControl)
                            (view as INavigatorControl).Refill();
            }
		}

        //-----------------------------------------------------------------------------------------//
        /// <summary>
        /// Gets the unique identifier for the batch command.
        /// </summary>
        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }
        #endregion

        static private readonly string[] BATCH_COMMAND = new string[] { "sfc", "toggleshowembeddedobjects" };
    }
}

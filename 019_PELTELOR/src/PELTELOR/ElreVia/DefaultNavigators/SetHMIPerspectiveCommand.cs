using System;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DefaultNavigators
{
	/// <summary>
	/// Implements an <see cref="ICommand"/> to use the hmi perspective.
	/// </summary>
	[TypeGuid("{89FCA65B-A68E-45E2-B53A-EA24D078D1D2}")]
	public class SetHMIPerspectiveCommand : AbstractViewCommand
	{
		#region Constants

		/// <summary>
		/// The batch name "view sethmiperspective". It must stay unique among commands.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "view", "sethmiperspective" };
		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public SetHMIPerspectiveCommand()
		{	
		}

		#endregion

		#region ICommand Members

		/// <summary>
		/// Overrides <see cref="ICommand.LargeIcon"/>.
		/// </summary>
		public override Icon LargeIcon
		{
			get
			{
                                return HMICommon.ICON_HMI_LARGE;
			}
		}

		/// <summary>
		/// Overrides <see cref="ICommand.Description"/>.
		/// </summary>
		public override string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "HMIPerspective_Description");
			}
		}

		/// <summary>
		/// Overrides <see cref="ICommand.Name"/>.
		/// </summary>
		public override string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "HMIPerspective_Name");
			}
		}

		/// <summary>
		/// Overrides <see cref="ICommand.SmallIcon"/>.
		/// </summary>
		public override Icon SmallIcon
		{
			get
			{
                                return HMICommon.ICON_HMI_SMALL;
			}
		}

		/// <summary>
		/// Overrides <see cref="AbstractViewCommand.BatchCommand"/>.
		/// </summary>
		public override string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		#endregion

		#region AbstractViewCommand overrides

		protected override Guid FactoryGuid
		{
			get
			{
			                // Not read: ExecuteBatch is overridden here and opens no view.
			                return Guid.Empty;
			}
		}


                /// <summary>
                /// Checks if this <see cref="ICommand"/> is currently enabled within the UI.
                /// </summary>
                public override bool Enabled
                {
                        get
                        {
			                // The perspective can only be switched while every application is
			                // offline and a primary project is open.
			                return HMICommon.AllApplicationsInOfflineState && APEnvironment.Engine.Projects.PrimaryProject != null;
                        }
                }

                /// <summary>
                /// Executes the functionality of this <see cref="ICommand"/>.
                /// </summary>
                /// <remarks>This method should be called from the batchsystem only.</remarks>
                /// <param name="arguments">Arguments given from the batch system.</param>
                /// <exception cref="ArgumentNullException">When <paramref name="arguments"/> is null.</exception>
                /// <exception cref="BatchException">To indicate a broken command line.</exception>
                public override void ExecuteBatch(string[] arguments)
                {
                        if (arguments == null)
                        {
                                throw new ArgumentNullException("arguments");
                        }
                        if (arguments.Length != 0)
                        {
                                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
                        }
                        if (APEnvironment.Engine.Frame == null)
                        {
                                throw new BatchInteractiveException(BatchCommand);
                        }

                        // Captured before the write, so the view update below runs only when the
                        // option actually changes.
                        bool cache_Hmi = OptionHelper.UseHmiPerspective;

                        IMetaObject projectObject = null;
                        try
                        {
                                // The perspective option is stored on the workspace object of the
                                // primary project.
                                projectObject = APEnvironment.ObjectMgr.GetObjectToModify(APEnvironment.Engine.Projects.PrimaryProject.Handle, GUID_WORKSPACEOBJECT);
                                OptionHelper.SetHmiPerspectiveProjectOption(projectObject, true);
                        }
                        finally
                        {
                                // The object is passed back even when setting the option throws. A
                                // null here means it was never obtained, so there is nothing to
                                // pass back.
                                if (projectObject != null)
                                {
                                        APEnvironment.ObjectMgr.SetObject(projectObject, true, null);
                                }
                        }

                        // opptimization: no view update for offline perspective change
                        if (cache_Hmi != OptionHelper.UseHmiPerspective)
                        {
			                // Runs only on a real change. For example, choosing HMI while already
			                // in HMI leaves all views untouched.
			                HMICommon.SetPerspective(false, false);
                        }
                }
		#endregion
	}
}

using System;
using PELTELOR.ElreVia.PackageManagement.Properties;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// Base for items that change the frame configuration. Their finalization may be deferred to
	/// the installation context.
	/// </summary>
	[Serializable]
	abstract class AbstractFrameConfigurationItem : AbstractItem, IItemRequiresEnvironmentPrerequisites
	{
		/// <summary>
		/// The cache is shared by all instances. The first constructor that finds an IFrame7 frame
		/// creates it, and while none is found, later constructors try again.
		/// </summary>
		protected static FrameConfigurationCache s_cache;

		protected AbstractFrameConfigurationItem()
		{
			if(s_cache == null)
			{
				IFrame7 f7 = APEnvironment.Engine.Frame as IFrame7;
				if(f7 != null)
				{
					s_cache = new FrameConfigurationCache(f7.Configuration);
				}
			}
		}

		#region IItemRequiresEnvironmentPrerequisites Members

		/// <summary>
		/// A missing configuration is returned as an exception object, not thrown, so the caller
		/// decides how to report it.
		/// </summary>
		public Exception AssertEnvironmentPrerequisites()
		{
			if(s_cache == null)
			{
				return new NotImplementedException(Resources.MissingFrameConfiguration);
			}

			return null;
		}

		#endregion

		/// <summary>
		/// Enqueues the finalization if the context supports it, otherwise
		/// performs the finalization immediately.
		/// </summary>
		/// <param name="context">The current installation context.</param>
		/// <param name="finalizationDelegate">The delegate to be called back for doing the finalization.
		/// He has to pass a boolean back, which is true when a restart of ElreVia is needed.</param>
		/// <param name="finalizationData">The data that is needed to call the finalization method.</param>
		/// <param name="bNeedRestart">true, if a restart of ElreVia is needed.</param>
		protected void FinalizeFrameConfiguration(IPackageInstallationContext context, FinalizationDelegate finalizationDelegate, Object finalizationData, out bool bNeedRestart)
		{
			// When finalization is queued, no restart is reported now. The queued delegate reports
			// any restart later.
			if(context is IPackageInstallationContext2)
			{
				((IPackageInstallationContext2)context).EnqueueFinalization(this, finalizationDelegate, finalizationData);
				bNeedRestart = false;
			}
			else
			{
				finalizationDelegate(finalizationData, out bNeedRestart);
			}
		}

		#region IItem Members
		
		public virtual bool AcceptsChild(object child)
		{
			return false;
		}

		#endregion

		protected override bool NeedOptionProtection(IPackageInstallationContext context)
		{
			// Frame configuration items always ask for option protection.
			return true;
		}
	}
}

/*
 * Separates what is done to each package item's target from the code that goes through the items.
 * A caller picks an executor, calls CreateTarget, OverwriteTarget or DeleteTarget for each item,
 * and gets back whether a restart or option protection is needed. EffectiveItemExecutor passes the
 * work to the item itself, while SimulatingItemExecutor leaves targets untouched and reports
 * neither need. Dispose is virtual and empty, so an executor that holds resources can override it
 * to release them.
 */
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// Creates, overwrites and deletes the targets of the items of a package.
	/// </summary>
	abstract class AbstractItemExecutor : IDisposable
	{
		internal abstract void CreateTarget(IItem item, IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection);

		internal abstract void OverwriteTarget(IItem item, IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection);

		internal abstract void DeleteTarget(IItem item, IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection);

		public virtual void Dispose()
		{
		}
	}

	/// <summary>
	/// Lets each item create, overwrite or delete its target.
	/// </summary>
	class EffectiveItemExecutor : AbstractItemExecutor
	{
		/// <summary>
		/// The cast requires every item to derive from AbstractItem; any other IItem makes the call
		/// throw InvalidCastException.
		/// </summary>
		internal override void CreateTarget(IItem item, IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection)
		{
			((AbstractItem)item).CreateTarget(context, out bNeedRestart, out bNeedOptionProtection);
		}

		internal override void OverwriteTarget(IItem item, IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection)
		{
			((AbstractItem)item).OverwriteTarget(context, out bNeedRestart, out bNeedOptionProtection);
		}

		internal override void DeleteTarget(IItem item, IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection)
		{
			((AbstractItem)item).DeleteTarget(context, out bNeedRestart, out bNeedOptionProtection);
		}
	}

	/// <summary>
	/// Changes nothing: a simulated installation only goes through the items and reports them.
	/// </summary>
	class SimulatingItemExecutor : AbstractItemExecutor
	{
		internal override void CreateTarget(IItem item, IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection)
		{
			// Out parameters must be assigned, and setting both to false keeps a simulated run
			// from asking for a restart or option protection.
			bNeedRestart = false;
			bNeedOptionProtection = false;
		}

		internal override void OverwriteTarget(IItem item, IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection)
		{
			bNeedRestart = false;
			bNeedOptionProtection = false;
		}

		internal override void DeleteTarget(IItem item, IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection)
		{
			bNeedRestart = false;
			bNeedOptionProtection = false;
		}
	}
}

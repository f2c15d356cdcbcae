/*
 * Defines the common contract for installable package items: each item reports its kind, its data
 * text, its id and its checksums, and can create, overwrite or delete its target. Derived items
 * implement the two-argument abstract Create, Overwrite and Delete methods. The three-argument
 * versions run the matching abstract method first and only then call NeedOptionProtection to fill
 * the second out flag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.PackageManagement.Properties;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
	[Serializable]
	abstract class AbstractItem : AbstractAnnotation, IItem3
	{
		public abstract bool RequiresElevation(IPackageInstallationContext context);

		protected abstract bool NeedOptionProtection(IPackageInstallationContext context);

		[System.ComponentModel.Browsable(false)]
		public abstract ItemKind Kind
		{
			get;
		}

		[System.ComponentModel.Browsable(false)]
		public abstract string NativeKindText
		{
			get;
		}

		[System.ComponentModel.Browsable(false)]
		public abstract IEnumerable<string> LocalizedKindTexts
		{
			get;
		}

		public abstract string GetKindText();

		public abstract string GetDataText();

		public abstract string GetDataId(IPackageInstallationContext context);

		public abstract string GetSourceChecksum(IPackageInstallationContext context);

		public abstract string GetTargetChecksum(IPackageInstallationContext context);

		public abstract void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart);

        public abstract void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart);

		public abstract void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart);

		/// <summary>
		/// This wrapper is virtual, unlike the Overwrite and Delete wrappers, so a derived item may
		/// replace the whole create step. The other two always run the action first and then query
		/// the protection flag.
		/// </summary>
		public virtual void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection)
		{
			CreateTarget(context, out bNeedRestart);
			bNeedOptionProtection = NeedOptionProtection(context);
		}

		public void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection)
		{
			OverwriteTarget(context, out bNeedRestart);
			bNeedOptionProtection = NeedOptionProtection(context);
		}

		public void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection)
		{
			DeleteTarget(context, out bNeedRestart);
			bNeedOptionProtection = NeedOptionProtection(context);
		}
		
		/// <summary>
		/// Common implementation of a enumeration of the localized kind texts in all languages.
		/// </summary>
		/// <param name="stName">Resource name.</param>
		/// <returns>An enumeration of the same string in all languages.</returns>
		protected IEnumerable<string> GetLocalizedKindTexts(string stName)
		{
			// The iterator runs lazily, so nothing is looked up until the caller enumerates it. It
			// yields one string per entry of Common.CULTURES, in that order, all for the same
			// resource name.
			foreach(System.Globalization.CultureInfo oCultureInfo in Common.CULTURES)
			{
				string stValue = PELTELOR.ElreVia.PackageManagement.Properties.Resources.ResourceManager.GetString(stName, oCultureInfo);
				yield return stValue;
			}
		}
	}
}

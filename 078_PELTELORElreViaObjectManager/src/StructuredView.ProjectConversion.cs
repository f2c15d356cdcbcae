/*
 * Supports project conversion and builds messages about missing types in a loaded project.
 * ProjectConverterFactoryManager creates the converter factories once, on first use, finds a
 * factory by its type guid and relays begin and end conversion events to weakly held subscribers.
 * The reporters build one warning text from the missing-type list. One prompts the user and
 * returns true only for Yes; the other writes the text to standard error and always returns true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using Path = System.IO.Path;
using PELTELOR.ElreVia.ObjectManager;

namespace PELTELOR.ElreVia.ObjectManager
{
	class ProjectConverterFactoryManager : IProjectConverterFactoryManager2
	{
		/// <summary>
		/// Lazy&lt;T&gt; runs the factory creation once, on the first call to Factories or
		/// GetFactory.
		/// </summary>
		private readonly Lazy<IEnumerable<IProjectConverterFactory>> _factories =
			new Lazy<IEnumerable<IProjectConverterFactory>>(() => APEnvironment.CreateProjectConverterFactories());

		private WeakMulticastDelegate _ehBeforeProjectConversion;
		private WeakMulticastDelegate _ehAfterProjectConversion;

		#region IProjectConverterFactoryManager2 Members

		public IProjectConverterFactory[] Factories
		{
			// ToArray returns a new array on each call, so changing it doesn't change the stored
			// sequence.
			get { return _factories.Value.ToArray(); }
		}

		public IProjectConverterFactory GetFactory(Guid factoryGuid)
		{
			// Returns the first factory whose TypeGuid attribute equals the given guid, or null if
			// none does.
			return _factories.Value
				.FirstOrDefault(f => TypeGuidAttribute.FromObject(f).Guid == factoryGuid);
		}

		public void RaiseBeginProjectConversion(IProjectConverter converter, int nProjectHandle)
		{
			if (converter == null)
				throw new ArgumentNullException("converter");

			// Event arguments are built only when there is a subscriber. The begin event uses this
			// manager as sender, while the end event uses the converter.
			if (_ehBeforeProjectConversion != null)
			{
				var e = new ProjectBeforeImportEventArgs(converter, nProjectHandle);
				_ehBeforeProjectConversion.Invoke(this, e);
			}
		}

		public void RaiseEndProjectConversion(IProjectConverter converter, int nProjectHandle, Exception exProblem)
		{
			if (converter == null)
				throw new ArgumentNullException("converter");

			if (_ehAfterProjectConversion != null)
			{
				var e = new ProjectAfterImportEventArgs(converter, nProjectHandle, exProblem);
				_ehAfterProjectConversion.Invoke(converter, e);
			}
		}

		public event ProjectBeforeImportEventHandler BeforeProjectConversion
		{
			add { _ehBeforeProjectConversion = WeakMulticastDelegate.CombineUnique(_ehBeforeProjectConversion, value); }
			remove { _ehBeforeProjectConversion = WeakMulticastDelegate.Remove(_ehBeforeProjectConversion, value); }
		}

		public event ProjectAfterImportEventHandler AfterProjectConversion
		{
			add { _ehAfterProjectConversion = WeakMulticastDelegate.CombineUnique(_ehAfterProjectConversion, value); }
			remove { _ehAfterProjectConversion = WeakMulticastDelegate.Remove(_ehAfterProjectConversion, value); }
		}

		#endregion
	}
}

///////////////////////////////////////////////////////////////////////////////

namespace PELTELOR.ElreVia.ObjectManager
{
	class AbstractProjectInspectionReporter
	{
		public string GetMessage(IEnumerable<MissingTypeInformation2> missingTypes, string stProjectPath, string stStorageProfileName)
		{
			string stMsg = string.Empty;
			string packageString = string.Empty;
			// Types owned by a package are listed by package name and version. Types without a
			// package but with a plug-in name are listed by plug-in. Types with neither add no
			// line.
			var packageOwnedTypes = missingTypes.Where(p => p.OwningPackageId != Guid.Empty);
			var packages = missingTypes.Where(p => p.OwningPackageId == Guid.Empty && !string.IsNullOrEmpty(p.PlugInName));
			if (packageOwnedTypes.Any())
			{
				// Each item ends in a newline and duplicate items are removed, so ten types from
				// package P 1.0 give the single line "- P, 1.0". The leading "- " plus the "- "
				// separator put the prefix at the start of every line.
				packageString = "- " + string.Join("- ", packageOwnedTypes.Select(p => p.OwningPackageName + ", " + p.OwningPackageVersion.ToString() + Environment.NewLine).Distinct());
			}
			if (packages.Any())
			{
				packageString += "- " + string.Join("- ", packages.Select(p => p.PlugInName + ", " + p.PlugInVersion.ToString() + Environment.NewLine).Distinct());
			}
			// Chooses among three texts: the generic one when no package or plug-in line exists,
			// one when the storing profile equals the current one ignoring case, and one that
			// names both profiles otherwise.
			if (string.IsNullOrEmpty(packageString))
				stMsg = string.Format(APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "PromptLoad_UnknownDataWarning"), Path.GetFileName(stProjectPath), stStorageProfileName, APEnvironment.ProfileName);
			else if (stStorageProfileName.Equals(APEnvironment.ProfileName, StringComparison.InvariantCultureIgnoreCase))
				stMsg = string.Format(APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "PromptLoad_UnknownDataWarningProfilesAreEqual"), Path.GetFileName(stProjectPath), stStorageProfileName, packageString);
			else
				stMsg = string.Format(APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "PromptLoad_UnknownDataWarning2"), Path.GetFileName(stProjectPath), stStorageProfileName, APEnvironment.ProfileName, packageString);
			return stMsg;
		}
	}
	class DefaultProjectInspectionReporter : AbstractProjectInspectionReporter, IProjectInspectionReporter
	{
		public bool ReportMissingTypes(IEnumerable<MissingTypeInformation2> missingTypes, string stProjectPath, string stStorageProfileName)
		{
			string stMsg = GetMessage(missingTypes, stProjectPath, stStorageProfileName);
			// The prompt defaults to No, so only an explicit Yes returns true.
			return APEnvironment.MessageService.Prompt(stMsg, PromptChoice.YesNo, PromptResult.No, "UnknownDataWarning", Path.GetFileName(stProjectPath)) == PromptResult.Yes;
		}
	}

	class NoUiProjectInspectionReporter : AbstractProjectInspectionReporter, IProjectInspectionReporter
	{
		public bool ReportMissingTypes(IEnumerable<MissingTypeInformation2> missingTypes, string stProjectPath, string stStorageProfileName)
		{
			string stMsg = GetMessage(missingTypes, stProjectPath, stStorageProfileName);
			// Without a UI, the warning goes to standard error and the result is always true.
			Console.Error.WriteLine(stMsg);
			return true;
		}
	}
}

/*
 * Looks up the task configuration editor's texts by key in an embedded resource table; each
 * property passes its own name as the key.
 */
using System.Resources;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	/// <summary>
	/// The texts of the task configuration editor (Resources.resx, embedded as
	/// PELTELOR.ElreVia.TaskConfigEditor.Resources.resources).
	/// </summary>
	internal class Resources
	{
		/// <summary>
		/// Created on the first read of ResourceManager and reused afterwards.
		/// </summary>
		private static ResourceManager resourceMan;

		internal static ResourceManager ResourceManager
		{
			get
			{
				// The base name must match the embedded resource's name without the .resources
				// suffix, or no key will be found.
				if (resourceMan == null)
					resourceMan = new ResourceManager("PELTELOR.ElreVia.TaskConfigEditor.Resources", typeof(Resources).Assembly);
				return resourceMan;
			}
		}

		internal static string BrowseCrossRefs
		{
			// GetString uses the current UI culture and falls back to the neutral resources; a key
			// missing from every table gives null rather than an exception.
			get { return ResourceManager.GetString("BrowseCrossRefs"); }
		}

		internal static string Core
		{
			get { return ResourceManager.GetString("Core"); }
		}

		internal static string Groupname
		{
			get { return ResourceManager.GetString("Groupname"); }
		}

		internal static string InvalidGroupName
		{
			get { return ResourceManager.GetString("InvalidGroupName"); }
		}

		internal static string TabNameMonitor
		{
			get { return ResourceManager.GetString("TabNameMonitor"); }
		}

		internal static string TabNameSysEvents
		{
			get { return ResourceManager.GetString("TabNameSysEvents"); }
		}

		internal static string TabTaskGroups
		{
			get { return ResourceManager.GetString("TabTaskGroups"); }
		}

		internal static string TabVariableUsage
		{
			get { return ResourceManager.GetString("TabVariableUsage"); }
		}

		internal static string TabnameTaskConfigRoot
		{
			get { return ResourceManager.GetString("TabnameTaskConfigRoot"); }
		}

		internal static string Type
		{
			get { return ResourceManager.GetString("Type"); }
		}

		internal static string UsageCount
		{
			get { return ResourceManager.GetString("UsageCount"); }
		}

		internal static string Variables
		{
			get { return ResourceManager.GetString("Variables"); }
		}
	}
}

/*
 * Limits a search to every object of the primary project, or to nothing when no primary project
 * exists.
 */
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.FindReplace
{
	/// <summary>
	/// Searches every object of the primary project.
	/// </summary>
	public class EntireProjectSearchFilter : ISearchFilter
	{
		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Filter_Project"); }
		}

		public int ProjectHandle
		{
			get
			{
				IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				return project == null ? -1 : project.Handle;
			}
		}

		public Guid[] GetObjectGuids()
		{
			// Reads the handle once so the check and the query use the same project; a negative
			// handle yields an empty array.
			int nProjectHandle = ProjectHandle;
			return nProjectHandle < 0 ? new Guid[0] : APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
		}

		public override string ToString()
		{
			return Name;
		}
	}
}

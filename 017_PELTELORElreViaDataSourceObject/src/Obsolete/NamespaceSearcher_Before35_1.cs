namespace PELTELOR.ElreVia.DataSourceObject.Obsolete
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Reflection;
	using System.Text;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.LibManObject;

	/// <summary>
	/// Provides the functionality to get the namespace of dynamic loaded lib for a application. Access namespacepath for applicationid in the list 
	/// of systemlibs of used libmanager.
	/// </summary>
	public class NamespaceSearcher_Before35_1
	{
		/// <summary>
		/// Searches the primary project recursively for the namespace of the given project id. 
		/// </summary>
		/// <param name="gdCurrentApplication">The app object guid</param>
		/// <param name="stProjectId">The project id to be searched for</param>
		/// <returns>the namespace</returns>
		public static string GetNamespaceFromProject(Guid gdCurrentApplication, string stProjectId)
		{
			// Returns empty when the id does not name a loaded library project, null when the
			// library is not reachable from the application, otherwise the dotted namespace path.
			if (stProjectId == null)
				throw new ArgumentNullException("stProjectId");

			IProject proShouldBeLookedFor = GetProjectById(stProjectId);
			if (proShouldBeLookedFor == null || !proShouldBeLookedFor.Library)
				return string.Empty;

			// Checked only after the library test, so an unknown id returns empty even without a
			// primary project.
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				throw new InvalidOperationException("GetNamespaceFromProject only allowed if there is a primary project");

			Stack<string> stNamespacePath = new Stack<string>();
			if (GetNamespaceFromProjectRecursive(stNamespacePath, APEnvironment.Engine.Projects.PrimaryProject, 
				gdCurrentApplication, proShouldBeLookedFor))
			{
				// Stack.ToArray yields top first, i.e. innermost namespace first; reversing gives
				// outermost first. Example: pushes A then B give "A.B".
				string[] arstNamespace = stNamespacePath.ToArray();
				StringBuilder sb = new StringBuilder(arstNamespace.Length * 50);
				Array.Reverse(arstNamespace);
				for (int i=0; i<arstNamespace.Length; i++ )
				{
					sb.Append(arstNamespace[i]);
					if (i < arstNamespace.Length-1)
						sb.Append(".");
				}
				return sb.ToString();
			}

			return null;
		}
		
		/// <summary>
		/// Searches the namespace recursively
		/// </summary>
		/// <param name="stNamespacePath">filled whith the namepspace aggregated</param>
		/// <param name="proToLookIn">The project to look in</param>
		/// <param name="gdAllowedApplicationGuid">In this project needed to restrict the libs of a project to the 
		/// placeholding libs of this project</param>
		/// <param name="proToLookFor">the project to look for</param>
		/// <returns>true if a library named as proToLookFor has been found</returns>
		private static bool GetNamespaceFromProjectRecursive(Stack<string> stNamespacePath, IProject proToLookIn, Guid gdAllowedApplicationGuid, IProject proToLookFor)
		{
			Debug.Assert(proToLookFor != null);
			Debug.Assert(proToLookIn != null);
			Debug.Assert(stNamespacePath != null);

			Guid[] arguids = APEnvironment.ObjectMgr.GetAllObjects(proToLookIn.Handle);
			List<ILibManObject> lstLibMans = new List<ILibManObject>();
			
			// Get all placeholders that belong to us
			foreach (Guid guid in arguids)
			{
				IMetaObjectStub s = APEnvironment.ObjectMgr.GetMetaObjectStub(proToLookIn.Handle, guid);
				if (typeof(ILibManObject).IsAssignableFrom(s.ObjectType))
				{
					// Library managers at project root or under the given application are used;
					// recursion passes Guid.Empty so only root managers of a library project
					// count.
					if (s.ParentObjectGuid == Guid.Empty || s.ParentObjectGuid == gdAllowedApplicationGuid)
					{
						IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(proToLookIn.Handle, guid);
						lstLibMans.Add((ILibManObject)meta.Object);
					}
				}
			}

			// foreach libmanager atached to a application,
			// recursively do the work
			foreach (ILibManObject lma in lstLibMans)
			{
				// First search only a lib in the libmanager lib list
				ILibManItem[] arItems = lma.GetAllLibraries(false);
				// First pass is breadth-first over direct libraries so a direct reference wins
				// over one nested deeper.
				for (int lib=0; lib<arItems.Length; lib++)
				{
					try
					{
						ILibManItem li = arItems[lib];
						// Pushed before the comparison so the stack already holds the full path if
						// this item matches; popped otherwise to keep it balanced.
						stNamespacePath.Push(li.Namespace);

						if (String.Compare(GetProjectIdFromLibManItem(li), proToLookFor.Id, StringComparison.OrdinalIgnoreCase) == 0)
						{
							return true;
						}
						else
						{
							stNamespacePath.Pop();
						}
					}
					catch
					{}
				}

				// no match has been found
				for (int lib=0; lib<arItems.Length; lib++)
				{
					try
					{
						ILibManItem li = arItems[lib];
						IProject libProject = GetProjectFromLibManItem(li);
						if (libProject == null)
							continue;
						
						// A namespace already on the path is not entered again, which stops cycles
						// between libraries that reference each other.
						if (!stNamespacePath.Contains(li.Namespace))
						{
							stNamespacePath.Push(li.Namespace);
							if (GetNamespaceFromProjectRecursive(stNamespacePath, libProject, Guid.Empty, proToLookFor))
								return true;
							else
								stNamespacePath.Pop();
						}
					}
					catch
					{
					}
				}
			}

			// no match!
			return false;
		}

		/// <summary>
		/// Gets a Project from it's LibManItem
		/// </summary>
		/// <param name="lmi">the managed libmanager holding this item</param>
		/// <returns>the project of this library</returns>
		private static IProject GetProjectFromLibManItem(ILibManItem lmi)
		{
			Debug.Assert(lmi != null);
			IProject proLib = GetProjectById(GetProjectIdFromLibManItem(lmi));

			if (proLib == null || !proLib.Library)
			{
				return null;
			}

			return proLib;
		}
		
		/// <summary>
		/// Gets the project id from a lib man item: the display name of the effective resolution of a placeholder,
		/// otherwise the display name of the managed library, otherwise the name of the item.
		/// </summary>
		/// <param name="lmi">the lmi to get the pro id from</param>
		/// <returns>the projectname</returns>
		private static string GetProjectIdFromLibManItem(ILibManItem lmi)
		{
			Debug.Assert(lmi != null);

			// A resolved placeholder takes precedence over a managed library, and the item name is
			// the last fallback.
			IPlaceholderLibManItem pholder = (lmi as IPlaceholderLibManItem);
			IManagedLibManItem myLMIBase = (lmi as IManagedLibManItem);
			if (pholder != null && pholder.EffectiveResolution != null)
				return pholder.EffectiveResolution.DisplayName;
			else if (myLMIBase != null && myLMIBase.ManagedLibrary != null)
				return myLMIBase.ManagedLibrary.DisplayName;
			else
				return lmi.Name;
		}

		/// <summary>
		/// returns the project for the given id, or null if not found
		/// </summary>
		/// <param name="stId">the id to look for</param>
		/// <returns>the iprojectlib</returns>
		private static IProject GetProjectById(string stId)
		{
			// Projects are matched by id case-insensitively; the first match in enumeration order
			// is returned.
			SortedList lst = new SortedList();
			foreach (IProject projLib in APEnvironment.Engine.Projects.Projects)
			{
				if (!lst.ContainsKey(projLib.Id)) 
					lst.Add(projLib.Id, null);
				if (string.Compare(projLib.Id, stId, StringComparison.OrdinalIgnoreCase) == 0)
					return projLib;
			}

			// no match!
			return null;
		}
	}
}

/*
 * Keeps one loaded generated assembly and one instance of its access type for each profile name,
 * in a single shared instance. SetAssembly finds and creates the access object and then stores
 * both under the same key. The getters return null when a profile has no entry. Keys come from
 * GetKey, so profile names that differ only in case share one entry.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuGenerated;


namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Caches generated assemblies and their access objects per profile.
	/// </summary>
	public class VisualizationGeneratedAssemblyCache
	{
		static private VisualizationGeneratedAssemblyCache s_singleton;
		/// <summary>
		/// This dictionary and m_dictAccessCache always share the same key and are both written
		/// only in SetAssembly.
		/// </summary>
		private Dictionary<KeyValuePair<string, string>, Assembly> m_dictAssemblyCache = new Dictionary<KeyValuePair<string, string>, Assembly>();
		private Dictionary<KeyValuePair<string, string>, IGeneratedAssemblyAccess> m_dictAccessCache = new Dictionary<KeyValuePair<string, string>, IGeneratedAssemblyAccess>();


		#region CONSTRUCTION

		/// <summary>
		/// Do _NOT_ call this type's constructor explicitly. Use the
		/// VisualizationGeneratedAssemblyCache.Singleton property instead.
		/// </summary>
		private VisualizationGeneratedAssemblyCache()
		{
			// Stops a second instance once Singleton has created one.
			if (s_singleton != null)
			{
				throw new InvalidOperationException("This constructor is for internal use only. Please use the VisualizationGeneratedAssemblyCache.Singleton property instead.");
			}
}

		/// <summary>
		/// Gets the singleton instance of the type VisualizationGeneratedAssemblyCache.
		/// </summary>
		public static VisualizationGeneratedAssemblyCache Singleton
		{
			get
			{
				if (s_singleton == null)
				{
					s_singleton = new VisualizationGeneratedAssemblyCache();
				}

				return s_singleton;
			}
		}

		#endregion		// CONSTRUCTION


		#region METHODS

		/// <summary>
		/// Null if SetAssembly has not succeeded for this profile; for example "Main" and "main"
		/// return the same entry.
		/// </summary>
		public IGeneratedAssemblyAccess GetAssemblyAccess(string stProfile)
		{
			if (stProfile == null)
			{
				throw new ArgumentNullException("stProfile");
			}

			IGeneratedAssemblyAccess res;
			m_dictAccessCache.TryGetValue(GetKey(stProfile), out res);

			return res;
		}

		public Assembly GetAssembly(string stProfile)
		{
			if (stProfile == null)
			{
				throw new ArgumentNullException("stProfile");
			}

			Assembly res;
			m_dictAssemblyCache.TryGetValue(GetKey(stProfile), out res);

			return res;
		}

		/// <summary>
		/// With bExtension the profile name, in its original case, is appended to the type name.
		/// For example profile "Web" looks up "PELTELOR.ElreVia.VisuGenerated.AssemblyAccessWeb",
		/// and otherwise the name ends with "AssemblyAccess".
		/// </summary>
		public IGeneratedAssemblyAccess SetAssembly(string stProfile, Assembly assembly, bool bExtension)
		{
			try
			{
				if (stProfile == null)
				{
					throw new ArgumentNullException("stProfile");
				}

				if (assembly == null)
				{
					throw new ArgumentNullException("assembly");
				}

				string stExt = string.Empty;
				if (bExtension)
				{
					stExt = stProfile;
				}

				Type tyAccess = assembly.GetType("PELTELOR.ElreVia.VisuGenerated.AssemblyAccess" + stExt, false);
				if (tyAccess == null)
				{
					throw new GeneratedAssemblyLoadingFailedException(assembly.CodeBase, Strings.IntegratedVisu_AccessTypeMissing);
				}

				// Only a public constructor with no parameters is found here.
				ConstructorInfo ciAccess = tyAccess.GetConstructor(new Type[0]); // no args
				if (ciAccess == null)
				{
					throw new GeneratedAssemblyLoadingFailedException(assembly.CodeBase, Strings.IntegratedVisu_AccessTypeNoEmptyConstructor);
				}

				IGeneratedAssemblyAccess res = (IGeneratedAssemblyAccess)ciAccess.Invoke(new Object[0]);


				////// then we do the real assigning...
				KeyValuePair<string, string> kvp = GetKey(stProfile);

				// Both caches are written only after the access object has been created, so a
				// failed call leaves the earlier entry for the profile in place; a successful call
				// replaces it.
				m_dictAssemblyCache[kvp] = assembly;
				m_dictAccessCache[kvp] = res;

				return res;
			}
			catch (GeneratedAssemblyLoadingFailedException)
			{
				throw;
			}
			catch (ArgumentNullException)
			{
				throw;
			}
			catch (Exception e)
			{
				// assembly cannot be null here, because that case was rethrown above as
				// ArgumentNullException.
				throw new GeneratedAssemblyLoadingFailedException(assembly.CodeBase, e.Message);
			}
		}

		/// <summary>
		/// The first part of every key is the empty string and the second is the lowercase profile
		/// name, so lookups ignore case.
		/// </summary>
		private KeyValuePair<string, string> GetKey(string stProfile)
		{
			Debug.Assert(stProfile != null);

			// every key has the form ("", $PROFILENAME$), where $PROFILENAME$ is guaranteed to be lower case
			return new KeyValuePair<string, string>(/* empty */"", stProfile.ToLowerInvariant());
		}
		#endregion		// METHODS
	}
}

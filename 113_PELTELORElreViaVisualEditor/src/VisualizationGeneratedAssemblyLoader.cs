using System;
using System.Reflection;

using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisuGenerated;


namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// This class provides access to the 'current' generated assembly.
	/// It registers an assembly loading handler (singleton instance of this class) with the current
	/// app domain.
	/// When the app domain tries to load an assembly which fullname starts with
	///		"VisualElements"
	/// the hanlder tries to load the 'current' generated assembly (thus the 'current' generated assembly
	/// has to be of this name, in order to be loaded automatically).
	/// </summary>
	public class VisualizationGeneratedAssemblyLoader
	{
		/// <summary>
		/// Created lazily by Singleton without locking.
		/// </summary>
		private static VisualizationGeneratedAssemblyLoader s_singleton;

		#region CONSTRUCTION

		/// <summary>
		/// Do _NOT_ call this type's constructor explicitly. And furthermore, you should
		/// have a look at the VisualizationGeneratedAssemblyLoader.Singleton property.
		/// The constructor is made public due to reflection.
		/// 
		/// The default constructor registers a handler with the current app domain.
		/// For details see the class overview.
		/// </summary>
		public VisualizationGeneratedAssemblyLoader()
		{
			// Keeps the resolve handler from being attached twice through this constructor.
			if (s_singleton != null)
			{
				throw new InvalidOperationException("This constructor is for internal use only. Please use the VisualizationGeneratedAssemblyLoader.Singleton property instead.");
			}

			// install handler...
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
		}

		/// <summary>
		/// Matches any full name starting with "visualelements", ignoring case. It only returns
		/// what the cache holds for the active profile and never reads from disk, so it returns
		/// null until SetAssembly has stored that profile. A null return leaves resolution to other
		/// handlers or lets the load fail.
		/// </summary>
		static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			if (!args.Name.ToLowerInvariant().StartsWith("visualelements"))
			{
				return null;
			}

			IVisualizationProfile prof = Common.VisualProfileManager.ActiveProfile;
			if (prof != null)
			{
				return VisualizationGeneratedAssemblyCache.Singleton.GetAssembly(prof.Name);
			}

			return null;
		}

		/// <summary>
		/// Gets the singleton instance of the type VisualizationGeneratedAssemblyLoader.
		/// </summary>
		public static VisualizationGeneratedAssemblyLoader Singleton
		{
			get
			{
				if (s_singleton == null)
				{
					 s_singleton = new VisualizationGeneratedAssemblyLoader();
				}
				return s_singleton;
			}
		}

		#endregion		// CONSTRUCTION


		#region METHODS

		/// <summary>
		/// Loads the generated assembly for the given profile.
		/// </summary>
		/// <param name="profile"> The profile the generated assembly was generated for.</param>
		/// <returns>The generated assembly.</returns>
		/// <remarks>
		/// <exception cref="GeneratedAssemblyLoadingFailedException">If the profile is null, does not support the
		/// IVisualizationProfile2 interface, is an old profile or the assembly cannot be loaded</exception>
		/// </remarks>
		public Assembly LoadGeneratedAssembly(IVisualizationProfile profile)
		{
			// Declared outside the try so the wrapping exception can report the name. It stays
			// empty when the failure happens before the name is known.
			string stAssName = string.Empty;

			try
			{
				if (profile == null)
				{
					throw new ArgumentNullException("profile");
				}

				IVisualizationProfile2 profile2 = profile as IVisualizationProfile2;

				if (profile2 == null)
				{
					throw new ArgumentException("Implementation of IVisualizationProfile2 required", "profile");
				}

				IRepositoryProfile repProf = profile2.RepositoryProfile;
				if (repProf == null)
				{
					throw new Exception("Invalid profile; no RepositoryProfile returned");
				}

				IRepositoryContent2 repCont = repProf.Content;
				if (repCont == null)
				{
					throw new Exception("Invalid profile; no RepositoryContent returned");
				}

				stAssName = repCont.ContentAssembly;

				if (stAssName == null)
				{
					// Replaces null with empty so the wrapper never receives a null name.
					stAssName = string.Empty;
					throw new GeneratedAssemblyNotLoadedDueToOldProfileException(profile.Name);
				}

				// Assembly.LoadFile requires an absolute path; a relative one throws, and that
				// exception is wrapped below.
				return Assembly.LoadFile(stAssName);
			}
			catch(Exception e)
			{
				throw new GeneratedAssemblyLoadingFailedException(stAssName, e);
			}
		}
		#endregion		// METHODS
	}
}

/*
 * Reads and writes the disk folder of one visualization profile inside a repository source. For
 * reading, ReadRepositoryProfile loads the repository info, inputs and texts files, then builds
 * one element from each registered type folder. For writing, Update sends every change through an
 * UndoManager as actions. It loads libraries, prunes folders, rebuilds profile information and the
 * type and category tables, writes the inputs, element folders and info files, and finally runs
 * code conversion. Every path comes from the static ProfileRelativePath, which picks the subfolder
 * from the kind of profile. Update needs the public constructor, because ForReading leaves the
 * repository profile unset.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisuElementToolkit;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter;
using PELTELOR.ElreVia.IECCodeConverter;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.VisualElemRepository {
	#region configurationhelper

	// hierfuer habe ich keine bessere loesung gefunden
	public class FileSystemRepositorySourceProfileWrapper {
	
		/// <summary>
		/// Repository source whose RootFolder anchors every path this class builds.
		/// </summary>
		IRepositorySource _mySrc;
		/// <summary>
		/// Visualization profile that decides the subfolder in ProfileRelativePath; both
		/// construction paths set it.
		/// </summary>
		VisualizationProfile _profile;
		/// <summary>
		/// Set only by the public constructor; Update and the Write methods assert it, so a wrapper
		/// made by ForReading can only read.
		/// </summary>
		RepositoryProfile _reposProfile;

		/// <summary>
		/// Takes the visualization profile from profile._Profile, so _profile and _reposProfile
		/// always describe the same profile for an updating wrapper.
		/// </summary>
		public FileSystemRepositorySourceProfileWrapper(IRepositorySource src, RepositoryProfile profile) {

			Debug.Assert(src != null);
			Debug.Assert(profile != null);

			_mySrc= src;
			_profile= profile._Profile;
			_reposProfile= profile;
		}

		/// <summary>
		/// Used only by ForReading, which fills the fields through an object initializer.
		/// </summary>
		FileSystemRepositorySourceProfileWrapper() {
		}

		/// <summary>
		/// Leaves _reposProfile null, so ReadElementFromFolder stores null as the
		/// InstallationProfile of every element it builds through this wrapper.
		/// </summary>
		public static FileSystemRepositorySourceProfileWrapper ForReading(IRepositorySource src, VisualizationProfile profile) {
			Debug.Assert(src != null);
			Debug.Assert(profile != null);
			return new FileSystemRepositorySourceProfileWrapper() { _mySrc= src, _profile= profile };
		}

		#region substantiate helper functions

		/// <summary>
		/// Builds the result in memory only: the new content has no elements and no inputs, and
		/// nothing is read from disk.
		/// </summary>
		public RepositoryProfile LoadPreProfile() {
			return new RepositoryProfile(_profile, new RepositoryContent(_mySrc, new IVisualElementIdentification[] {}, new IVisualElementInputInformation[] {} ));
		}

		/// <summary>
		/// Looks for "&lt;name&gt;.app" in the profile folder, where the name comes from
		/// Utilities.RepositoryApplicationName of the source name.
		/// </summary>
		public bool BootprojectAvailable
		{
			get
			{
				return (AuthFile.Exists(this.BootprojectPath));
			}
		}

		/// <summary>
		/// Builds content from the profile folder in three reads (repository info, inputs, texts),
		/// then element folders. A missing or unreadable file only leaves that part at the new
		/// content's default. Any exception inside the try returns RepositoryContent.GetEmpty
		/// instead, so callers never get a half-filled result.
		/// </summary>
		public RepositoryContent ReadRepositoryProfile() {
			try {
				// erstmal alles einlesen, was es da direkt gibt
				RepositoryContent retval= new RepositoryContent(_mySrc, new IVisualElementIdentification [] {}, new IVisualElementInputInformation [] { } );

				RepositoryPersistentInfo repositoryPersistentInfo= ReadRepositoryInfo();
				string[] typeNames;
				if(repositoryPersistentInfo != null) {
					retval.TypesMap= new CodegenerationTypesMap(repositoryPersistentInfo.TypesMap);
					// The element index stored in repository info is the only list of folders
					// read; subfolders not named in it are ignored.
					typeNames = repositoryPersistentInfo.ElementsIndex.RegisteredTypeNames;
					retval.ConvertedCodeDrawingMode= repositoryPersistentInfo.ConvertedCodeDrawingMode;
					// ContentAssemblyPath is null when VisualElements.dll is missing from the
					// profile folder.
					retval.ContentAssembly= ContentAssemblyPath;
					retval.CategoriesMap= new PredefinedPropertiesCategoriesMap(repositoryPersistentInfo.CategoriesMap, repositoryPersistentInfo.CategoryDefaultValues);
					// Guarded so that a null list in the file leaves the map's own value in place
					// instead of overwriting it with null.
					if (repositoryPersistentInfo.CategoriesLibraryPaths != null)
					{
						retval.CategoriesMap.CategoriesLibraryPaths = repositoryPersistentInfo.CategoriesLibraryPaths;
					}
					if (repositoryPersistentInfo.CategoriesLocalizationKeys != null)
					{
						retval.CategoriesMap.CategoriesLocalizationKeys = repositoryPersistentInfo.CategoriesLocalizationKeys;
					}

				}
				else {
					typeNames= new string[] {};
				}

				AllInputsPersistentInfo inputsInfo= ReadInputsInfo();
				if(inputsInfo != null) {
					retval.Inputs= inputsInfo.AllInputs;
				}

				PersistantTextsTable texts= ReadTextsTable();
				if (texts != null)
				{
					retval.PersistantTexts = texts;
				}

				// dann noch die elemente
				ArrayList allElements= new ArrayList();

				// Each registered type name maps to a subfolder of the same name. A folder that is
				// missing, holds subfolders or foreign files, or whose description can't be read
				// is skipped without error. For example, with type names [A, B] and only folder A
				// valid, the result has one element.
				foreach(string s in typeNames) {
					string folder= ProfileRelativePath(s);
					if(Directory.Exists(folder)) {
						if(IsElementFolder(folder)) {
							VisualElementIdentification elementInfo= ReadElementFromFolder(folder);
							if(elementInfo != null) {
								// Links each element to the inputs read above; with no inputs file
								// this is whatever Inputs the new content started with.
								elementInfo.AssignInputs(retval.Inputs);
								allElements.Add(elementInfo);
							}
						}
					}
				}

				// The untyped ArrayList is copied into a typed array because Elements is an
				// IVisualElementIdentification[].
				IVisualElementIdentification[] allElementsArray= new IVisualElementIdentification[allElements.Count];
				allElements.CopyTo(allElementsArray);

				retval.Elements= allElementsArray;

				return retval;
			}
			catch(Exception ex) {
				// Only the message goes to debug output; the exception is swallowed and the empty
				// content stands in.
				Debug.WriteLine(ex.Message);
				return RepositoryContent.GetEmpty(_mySrc);
			}
		}

		#endregion

		#region Content to write becomes Files

		/// <summary>
		/// this method checks if this repository uses no old libraries
		/// </summary>
		/// <param name="profile">the profile to test</param>
		/// <returns>true, if no old library (prior to version 3.4))is used, false otherwise</returns>
		bool UsesSupportedLibraryVersions(VisualizationProfile profile)
		{
			// Only the first library whose usage is MainElementLibrary decides. Version 3.3 gives
			// false, and 3.4 or 3.5 give true. A list with no such library gives false, which
			// makes Update throw.
			Debug.Assert(profile != null);
			Version versionMin= new Version(3, 4);
			foreach(SingleLibraryInformation lib in profile.ProfileInfo.Libraries._Libraries)
			{
				switch (lib.UsageType)
				{
					case VisuLibraryUsage.MainElementLibrary:
						if (lib.Version < versionMin)
						{
							return false;
						}
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Writes the profile folder for the current content. Every file change is an undoable
		/// action on undoMan. Empty content takes a short path that clears the folder and writes
		/// empty info. Otherwise the order is: load libraries, prune, rebuild the profile info,
		/// check versions, write the tables, inputs, elements, info files and texts, then convert
		/// code. The placeholder resolver state is restored in a finally block.
		/// </summary>
		internal void Update(UndoManager undoMan, PercentageLongRunningCallback callback, int iNumChanged, LibraryPlaceholderDefinitions placeHolders, bool bConvertToJava, bool bExtension, string stProfilePathToLink) {
			Debug.Assert(undoMan != null);
			Debug.Assert(_reposProfile != null);
			Debug.Assert(_reposProfile._Content != null);

			// A null callback becomes the no-op Dummy, so later steps can call it without null
			// checks.
			if(callback == null) {
				callback= new PercentageLongRunningCallback(Dummy);
			}

			// Wraps the callback so every percentage is divided by iNumChanged; with 4 changes,
			// callback(20) reports 5.
			SplitPercentageHelper sh= new SplitPercentageHelper(callback, iNumChanged);
			callback= new PercentageLongRunningCallback(sh.Callback);

			// Folder creation goes through an action so that undo removes the folder again.
			if(!Directory.Exists(ProfileRootPath)) {
				undoMan.DoAction(new CreateFolderAction(this.ProfileRootPath));
			}

			// An empty repository needs no library loading or conversion. The folder is cleared
			// and gets format info with text layer 3, a timestamp, and an empty profile
			// information that is assigned to the profile and written to disk.
			if(_reposProfile.Content.Elements.Length == 0) {
				// falls wir ein ganz leeres Repository haben,
				// brauchen wir auch nix konvertieren
				ClearRepository(undoMan);
				WriteFormatInfo(undoMan, false);
				WriteTimestamp(undoMan);

				ProfileInformation pinfo= ProfileInformation.CreateEmpty();
				undoMan.DoAction(new AssignProfileInformationAction(_profile, pinfo));
				WriteProfileInformation(pinfo, undoMan);
			}
			else {
				// Laden der im Content verwendeten VisuElementDlls
				// im Fall des Bootprojekts auch aller Libs, die im eigenen Profile als ElementLibrary angeforbert werden (gemeint sind hier natürlich Bibliotheken mit einem Visu Element, danbeben geht im Bootprojket aber auch alles andere)

				// das ladet die betroffenen libs per IManagedLibrary.LoadIntoProject(), was reichen soll
				undoMan.DoAction(new LoadNeededLibrariesAction(_reposProfile.Content, placeHolders));
				// Progress points inside this branch are fixed values passed through the split
				// helper, not a running total.
				callback(20);
				// Erforderliche Dateien löschen (zB element.wpf im Fall der Umstellung elementLibAsWpf auf .wpf)
				FileUtilities.DeleteOldFiles(ProfileRootPath, undoMan);
				// unter V3.5 austauschbar: alle Unterordner löschen (u.a. fuer catalog, wer weiss warum ;) )
				DeleteNonElementFolders(undoMan);
				// From here on, only folders named after element types remain in the profile root.
				callback(22);

				// jetzt alle Unterordner vollständig legen für die verwendeten Libs
				// der Typname des Ordners ist der VisuElem-Tpyname
				// (dort liegen ElementDescription, Icons)
				// somit also nur die in einem Profil einbezogenen Bibliothken;
				bool bDoCodeConversion;
				// Writes profileinfo and reports whether any involved library asks for code
				// conversion. The version check below reads _profile.ProfileInfo, so it runs only
				// after this call has queued its AssignProfileInformationAction.
				UpdateAndWriteProfileInformation(_reposProfile.Content, undoMan, placeHolders, out bDoCodeConversion);

				// Throws when the main library is older than 3.4, when none is marked as main, or
				// when no library asks for conversion. Actions already done on undoMan stay done
				// here.
				if (!UsesSupportedLibraryVersions(this._profile) || !bDoCodeConversion)
				{
					throw new ProfileOnlyWithNewerLibrariesException();
				}
				callback(24);

				try
				{
					// schreiben der Inputs-Info clearen sie die Inputs
					// und stellen sie wieder her
					if (placeHolders != null)
					{
						// Placeholder definitions are registered on the singleton resolver, which
						// is switched on for installation. The finally block switches it off and
						// resets failed resolutions even when a step throws.
						VisuRepositoryInstallationResolver.Singleton.DefinePlaceholders(placeHolders);
						VisuLibraryResolver.EnableDuringInstallation();
					}

					// Rebuilds the content's TypesMap and CategoriesMap before
					// WriteRepositoryInfo, so the info file written below carries the fresh tables
					// that ReadRepositoryProfile later reads back.
					FillSpecialTablesFromLibraries(undoMan);
					callback(10);

					// die Inputs naemlich
					WriteInputInformation(undoMan);
					callback(15);

					// die Elemente  (ihre Properties und TypeNodes, TypeVisualizations wie auch Images)
					WriteElementFolders(undoMan);
					callback(17);

					// das der Konversion zu Grunde liegige Flag, wird  vielleicht in der Oberflaeche benoetigt
					bool convertedCodeMode = true;
					WriteRepositoryInfo(undoMan, convertedCodeMode);
					callback(18);

					undoMan.DoAction(new AssignUseConvertedCodeAction(_reposProfile._Content, convertedCodeMode));

					// wann es zuletzt prepariert wurde
					WriteTimestamp(undoMan);
					callback(19);

					// welches Format es hat (das hier schreiben wir auf 2 oder 3 runter ;) )
					WriteFormatInfo(undoMan, bConvertToJava);
					callback(20);

					// Looks up text list objects in the libraries of the profile's library list,
					// which UpdateAndWriteProfileInformation set earlier.
					WritePersistantTexts(undoMan);
					callback(25);

					// conversion (gemeint ist nicht Genreation)
					string stInterfaceVersion;
					// Conversion runs last because it reads the content and inputs prepared above.
					// The interface version it returns is stored on the profile and in the
					// interfaceversioninfo file.
					DoCodeConversion(undoMan, callback, bExtension, bConvertToJava, stProfilePathToLink, out stInterfaceVersion);

					undoMan.DoAction(new AssignInterfaceVersionAction(_profile, stInterfaceVersion));
					this.WriteInterfaceVersionInfo(undoMan, stInterfaceVersion);

				}
				finally
				{
					// Only the placeholder case enabled the resolver, so only that case disables
					// it; failed resolutions are reset either way.
					if (placeHolders != null)
					{
						VisuLibraryResolver.DisableDuringInstallation();
					}
					VisuRepositoryInstallationResolver.Singleton.ResetFailedResolutions();
				}
			}

			// Reached only when no step threw.
			AfterUpdate();
		}

		/// <summary>
		/// Runs the conversion application generator over instances built from the current content
		/// and writes into the profile root. In extension mode the plugin flag is added and the
		/// presentation-layer and compatibility flags are removed. The result is then: IsInPlugin,
		/// UseMacros, both Replace flags, SkipVarBlocks and GenerateElreViaExtensionPlugin.
		/// </summary>
		void DoCodeConversion(UndoManager undoMan, PercentageLongRunningCallback callback,
			bool bGenerateExtension, bool bConvertToJava, string stProfilePathToLink,
			out string stInterfaceVersion) {

			ConversionFlags flags= ConversionFlags.UseCompatibilityFunctionBlockCode |
				ConversionFlags.UsePresentationLayer |
				ConversionFlags.IsInPlugin |
				ConversionFlags.UseMacrosForAccessingSpecialVariables |
				ConversionFlags.ReplacePlaceholderVariablesAndStructMembersWithComponentIndices |
				ConversionFlags.ReplacePlaceholderVariablesAndStructMembersWithConstants |
				ConversionFlags.SkipVarBlocksRelatedToTimeTasks;
			if(bGenerateExtension) {
				flags |= ConversionFlags.GenerateElreViaExtensionPlugin;
				flags &= ~ConversionFlags.UsePresentationLayer;
				flags &= ~ConversionFlags.UseCompatibilityFunctionBlockCode;
			}
			// The generator gets undoMan, the same undo manager as the rest of Update.
			ConversionApplicationGenerator generator= new ConversionApplicationGenerator(undoMan);

			Guid projectId= Guid.Empty;
		
			// ExtensionName is empty unless the profile is an extension, so only extensions get a
			// named output.
			generator.Generate(
				InstallableVisualElement.CreateInstances(_reposProfile.Content), 
				_reposProfile.Content.Inputs, 
				this.ProfileRootPath, 
				ExtensionName, 
				stProfilePathToLink,
				callback,
				true,	// fDownToPLC mus to true, see VisualElemApplication.ConversionCompileHelper.CompileComplete()
				bConvertToJava,
				flags,
				true,	// fWriteConversionOutputAppFile
				true,	// fWriteVisuElementAppFile
				false,	// fUseDesignerDll
				out projectId,
				out stInterfaceVersion);

			// The converted code is the profile's content assembly.
			undoMan.DoAction(new AssignGenericAction<string>(_reposProfile._Content, _reposProfile._Content.ContentAssembly, ContentAssemblyPath, (c, st) => c.ContentAssembly = st));
		}

		/// <summary>The content assembly in the profile folder, or null when there is none.</summary>
		string ContentAssemblyPath {
			// Checked on every read, so the value follows the disk state at the time of the call.
			get {
				string stAssembly= Path.Combine(ProfileRootPath, "VisualElements.dll");
				return AuthFile.Exists(stAssembly) ? stAssembly : null;
			}
		}

		/// <summary>
		/// Collects every library a profile involves and merges their properties into one
		/// ProfileInformation. The properties are the update providers, global and per-element
		/// updates, version constraints and flags. The result is assigned to the profile and
		/// written to disk. The dictionary keys ignore case. Each value is the list of element type
		/// names from that library, or null for libraries that only contribute inputs or are the
		/// placeholder main library.
		/// </summary>
		void UpdateAndWriteProfileInformation(IRepositoryContent2 content, UndoManager undoMan, LibraryPlaceholderDefinitions placeholdersToDefine, out bool bDoCodeConversion) 
		{

			Debug.Assert(content != null, "content != null");
			Debug.Assert(undoMan != null, "undoMan != null");
			Debug.Assert(placeholdersToDefine != null, "placeholdersToDefine != null");

			// Stays false unless at least one library reports DoCodeConversion.
			bDoCodeConversion= false;

			// we want to store all main libraries involved in a profile
			// beside that, there might be some updates necessary
			IDictionary<string, List<string>> perLibLists= new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

			// we also store global constraints
			// the resulting collection is named resulting constraints
			PluginConstraintHelper constraints= new PluginConstraintHelper();

			// and last but not least, we have to collect all updates, that have to be done locally
			bool bDevicePlaceholdersUsed= false;
			string pouLanguageModelVersionInfo= null;
			bool bLoadLibrariesIntoProject= false;
			ProfileGlobalUpdatesAttributeHelper globalUpdates= new ProfileGlobalUpdatesAttributeHelper(); 
			VisualElementUpdatesHelper elementUpdates = new VisualElementUpdatesHelper();
			ProfileSwitchUpdateInformation updates= new ProfileSwitchUpdateInformation();

			#region collect infos from content

			// first collect from content
			foreach(IVisualElementIdentification info in content.Elements) {
				List<string> signs;
				// Groups type names per installation library; two elements from library A and one
				// from B give {A: [t1, t2], B: [t3]}.
				if(!perLibLists.TryGetValue(info.InstallationLibrary, out signs)) {
					signs= new List<string>();
					perLibLists.Add(info.InstallationLibrary, signs);
				}

				signs.Add(info.TypeName);
			}

			// ensure there are no non element libs
			foreach(IVisualElementInputInformation info in content.Inputs) {
				// A library that provides inputs but no elements must already be open in the
				// project, or UpdateAnythingNecessaryException is thrown. It is then listed with a
				// null type list, so it counts as an element library without signature updates.
				if(!perLibLists.ContainsKey(info.InstallationLibrary)) {
					// dies haette den argumenten aus ensure events ausloesen sollen
					// dies haette somit indirekt ein automatisches include der lib zur folge gehabt
					// dies schreiben wir nun unten fest (bekommen wir viiiiiiel Haende)

					int handle;
					if(!Utilities.ProjectHandleIfOpened(info.InstallationLibrary, out handle)) {
						throw new UpdateAnythingNecessaryException(Strings.InputLibraryNotLoaded);
					}
					perLibLists[info.InstallationLibrary]= null;
				}
			}


			// add placeholder mansi lib to used main libs
			if(placeholdersToDefine != null && !perLibLists.ContainsKey(placeholdersToDefine.MainLibDisplayName)) {
				perLibLists.Add(placeholdersToDefine.MainLibDisplayName, null);
			}
			#endregion

			#region now all main libs and add their updates

			// The flags merge across libraries. DevicePlaceholdersUsed and
			// LoadLibrariesIntoProject stay true once any library sets them. The language model
			// version comes from the first library, in dictionary order, that has one. Version
			// constraints are added from every library, whether or not it has an update provider.
			foreach(KeyValuePair<string, List<string>> kvpLib in perLibLists) {
				// lets collect the library property information
				LibraryPropertiesInformation libInfo= LibrariesInformationUtil.GetLibraryPropertyInformation(kvpLib.Key);
				Debug.Assert(libInfo != null);

				if(bDevicePlaceholdersUsed == false)
					bDevicePlaceholdersUsed= libInfo.DevicePlaceholdersUsed;

				if(pouLanguageModelVersionInfo == null && libInfo.LanguageModelVersion != null)
					pouLanguageModelVersionInfo= libInfo.LanguageModelVersion;

				if(libInfo.DoCodeConversion) bDoCodeConversion= true;

				if(bLoadLibrariesIntoProject == false)
					bLoadLibrariesIntoProject= libInfo.LoadLibrariesIntoProject;

				// Only libraries with an update provider add updates. Their display name must
				// parse into name, version and location, or an ArgumentException is thrown.
				if(libInfo.UpdateProviderGuid != Guid.Empty) {
					// hier spielen version constraints und updates eine rolle

					// parse the library display name
					string stName;
					string stLocation;
					string stStdVersion;
					if(!((ILibraryLoader3) APEnvironment.LibraryLoader).ParseDisplayName(kvpLib.Key, out stName, out stStdVersion, out stLocation)) {
						throw new ArgumentException("invalid library display name", "kvpLib.Key");
					}

					// add the update provider reference
					updates.AddProvider(stName, stLocation, libInfo.UpdateProviderGuid);

					// process the library updates attribute (might contain several GlobalChangeDescriptions)
					Version theStdVersion= new Version(stStdVersion);
					globalUpdates.AddUpdatesFromAttribute(stName, stLocation, theStdVersion, libInfo.NecessaryVisuUpdates, libInfo.NecessaryLibUpdates);

					// process the updates from the attributes in signature comment
					if(kvpLib.Value != null) {
						foreach(string stTypeName in kvpLib.Value) {
							// Each element type is looked up as a signature in its own library;
							// updates written in that signature's attributes become element
							// updates.
							ISignature sign= Utilities.FindSignatureInLibrary(kvpLib.Key, stTypeName);
							Debug.Assert(sign != null);
							
							elementUpdates.AddUpdatesFromSignature(stName, stLocation, theStdVersion, sign);
						}
					}
				}


				// parse the attributes
				constraints.AddConstraintsFromAttribute(libInfo.VersionConstraintsAttributeValue);
			}

			#endregion

			#region we have to store ourself as used main lib, but otherwise this doesn't belong to updates from libs

			// write back the profile information
			List<KeyValuePair<string, VisuLibraryUsage>> theLibList= new List<KeyValuePair<string, VisuLibraryUsage>>();
		
			// now all main libs (and ourself, as stored in dictionary)
			foreach(string stLibraryID in perLibLists.Keys) {
				// Every listed library is an ElementLibrary except the one equal to
				// MainLibDisplayName, which becomes MainElementLibrary;
				// UsesSupportedLibraryVersions looks for that entry.
				VisuLibraryUsage libUsage= VisuLibraryUsage.ElementLibrary;
				
				if(stLibraryID == placeholdersToDefine.MainLibDisplayName) {
					libUsage= VisuLibraryUsage.MainElementLibrary;
				}

				theLibList.Add(new KeyValuePair<string, VisuLibraryUsage>(stLibraryID, libUsage));
			}

			// add remaining placeholder replacement libs
			foreach(LibraryPlaceholderDefinition placeholder in placeholdersToDefine) {
				// A placeholder resolution is appended as PlaceholderReplacementLibrary only when
				// it is not already a listed library; this lookup ignores case, like the
				// dictionary.
				string ph = placeholder.Resolution;
				if(! perLibLists.ContainsKey(ph)) {
					// plc browser replacement
					theLibList.Add(new KeyValuePair<string, VisuLibraryUsage>(ph, VisuLibraryUsage.PlaceholderReplacementLibrary));
				}
			}
			#endregion
			#region set the profile information

			// The resulting library order is the dictionary keys first, then the added replacement
			// libraries.
			LibrariesInformation retvalLibs= new LibrariesInformation();
			foreach(KeyValuePair<string, VisuLibraryUsage> kvpLib in theLibList) {
				retvalLibs.Add(new SingleLibraryInformation(kvpLib.Key, kvpLib.Value));
			}

			// write the updates into our main profile update OK
			foreach(ProfileSwitchGlobalChangeDescription globalUpdate in globalUpdates.ResultingUpdates) {
				updates.AddNecessaryUpdate(globalUpdate);
			}

			foreach(ProfileSwitchElementChangeDescription elementUpdate in elementUpdates.ResultingElementUpdates) {
				updates.AddNecessaryUpdate(elementUpdate);
			}

			ProfileInformation pinfo= new ProfileInformation(retvalLibs, updates, constraints.ResultingConstraints);

			pinfo.DevicePlaceholdersUsed= bDevicePlaceholdersUsed;

			if(pouLanguageModelVersionInfo != null) {
				pinfo.LanguageModelVersionInfo= new VersionInfo(pouLanguageModelVersionInfo);
			}

			pinfo.LoadLibrariesIntoProject = bLoadLibrariesIntoProject;

			// The in-memory assignment and the profileinfo file write are separate undoable
			// actions.
			undoMan.DoAction(new AssignProfileInformationAction(_profile, pinfo));
			this.WriteProfileInformation(pinfo, undoMan);
			#endregion
		}

		void WriteProfileInformation(ProfileInformation profileInfo, UndoManager undoMan) {
			Debug.Assert(profileInfo != null);
			Debug.Assert(undoMan != null);

			// The file is named "profileinfo" and sits directly in the profile root.
			undoMan.DoAction(new WriteProfileInfoFileAction(ProfileRelativePath("profileinfo"), profileInfo));
		}

		/// <summary>
		/// Collects the element libraries and all libraries they depend on, by display name. It
		/// then scans the precompiled signatures of those libraries for table attributes. A
		/// signature with VisuTypesTable and a comment feeds the types map; one with
		/// VisuCategoryTable and a comment feeds the categories map. A signature with both
		/// attributes counts only for the types map.
		/// </summary>
		void FillSpecialTablesFromLibraries(UndoManager undoMan) {
			Debug.Assert(undoMan != null);
			Debug.Assert(_reposProfile != null);
			Debug.Assert(_reposProfile.Content != null);

			// contains just all library display names
			Dictionary<string, object> libraryIDs= new Dictionary<string, object>();
		
			// add all main element libs to the list
			foreach(IVisualElementIdentification elementInfo in _reposProfile.Content.Elements) {
				if(!libraryIDs.ContainsKey(elementInfo.InstallationLibrary)) {
					libraryIDs.Add(elementInfo.InstallationLibrary, null);
				}
			}

			// now collect all libs these depend on
			// contains librayIDs (key) and ManagedLibrary, if existent
			Dictionary<string, object> librariesToScan= new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			foreach(KeyValuePair<string, object> kvp in libraryIDs) {
				IManagedLibraryRepository dummy;
				// A library that is not found adds nothing itself; the dependency scan still
				// receives it, and null results are skipped in the loop.
				IManagedLibrary libraryRoot= APEnvironment.ManagedLibraryMgr.FindLibrary(kvp.Key, out dummy);
				if(libraryRoot != null && !librariesToScan.ContainsKey(libraryRoot.DisplayName)) {
					librariesToScan.Add(libraryRoot.DisplayName, null);
				}
				

				// scan recursive
				IManagedLibrary[] dependantLibraries = LibraryCollector.CollectDependantLibraries(new IManagedLibrary[]{libraryRoot});
				foreach(IManagedLibrary lib in dependantLibraries) {
					if(lib != null && !librariesToScan.ContainsKey(lib.DisplayName)) {
						librariesToScan.Add(lib.DisplayName, null);
					}
				}
			}

			// now search (take the right order) all precompiled libs for appropriate attributes
			List<KeyValuePair<string, string>> textListEntries= new List<KeyValuePair<string, string>>();
			List<KeyValuePair<ISignature, string>> categoriesEntries = new List<KeyValuePair<ISignature, string>>();

			IEnumerable<IPreCompileContext> preContextToScan= APEnvironment.LanguageModelMgr.AllPreCompileContexts(false, true);
			foreach(IPreCompileContext context in preContextToScan) {

				// A context is scanned only when its LibraryPath matches a collected display name,
				// ignoring case.
				if(! librariesToScan.ContainsKey(context.LibraryPath)) {
					continue;
				}

				foreach(ISignature sign in context.AllSignatures) {
					if(sign.HasAttribute("VisuTypesTable") && sign.HasAttribute(CompileAttributes.ATTRIBUTE_COMMENT)) {
						textListEntries.Add(new KeyValuePair<string, string>(sign.OrgName, sign.GetAttributeValue(CompileAttributes.ATTRIBUTE_COMMENT)));
					} else if (sign.HasAttribute("VisuCategoryTable") && sign.HasAttribute(CompileAttributes.ATTRIBUTE_COMMENT)) {
						categoriesEntries.Add(new KeyValuePair<ISignature, string>(sign, sign.GetAttributeValue(CompileAttributes.ATTRIBUTE_COMMENT)));
					}
				}
			}

			// assign the textlist table to the repository, if any
			CodegenerationTypesMap typesMap = new CodegenerationTypesMap();
			// Both maps are replaced on every update, even when no signature carried a table, so
			// stale tables don't survive.
			typesMap.LoadFromComments(textListEntries);
			undoMan.DoAction(new AssignGenericAction<CodegenerationTypesMap>(_reposProfile._Content, _reposProfile._Content.TypesMap, typesMap, (RepositoryContent content, CodegenerationTypesMap typesMap2) => content.TypesMap = typesMap2));

			// assign the categories table to the repository, if any
			PredefinedPropertiesCategoriesMap categoriesMap = new PredefinedPropertiesCategoriesMap();
			categoriesMap.LoadFromComments(categoriesEntries);
			undoMan.DoAction(new AssignGenericAction<PredefinedPropertiesCategoriesMap>(_reposProfile._Content, _reposProfile._Content.CategoriesMap, categoriesMap, (RepositoryContent content, PredefinedPropertiesCategoriesMap categoriesMap2) => content.CategoriesMap = categoriesMap2));

		}
	
		/// <summary>
		/// copy a file, only if its content or date has changed
		/// </summary>
		/// <param name="stPathSource">source path</param>
		/// <param name="stPathDestination">destination path</param>
		/// <param name="undoMan">undo manager</param>
		void AssureFileInDestination(string stPathSource, string stPathDestination, UndoManager undoMan) {
			// we have to ensure, that stPathSource is in stPathDestination (the destination Icons folder in the profile)
			// so we copy it there

			// check for equal paths
			bool bDummy;
			// Both paths are normalized first; a false out flag from NormalizePath throws
			// ArgumentException, and identical paths need no copy.
			string s1=Utilities.NormalizePath(stPathSource, out bDummy);
			if(!bDummy) throw new ArgumentException("stPathSource");
			string s2=Utilities.NormalizePath(stPathDestination, out bDummy);
			if(!bDummy) throw new ArgumentException("stPathDestination");
			if(s1==s2) return;

			// check if there is an update neccessary by comparing file(version) infos
			// ;) das kommt kaum hin, da das source file immer neuer ist als das conversion file
			// (unless the same second is hit)
			if(AuthFile.Exists(s2) && File.GetLastWriteTime(s1) == File.GetLastWriteTime(s2))
				return;

			// do it...
			FileCopyAction action= new FileCopyAction(s1, s2);
			undoMan.DoAction(action);
		}

		/// <summary>
		/// Empty hook that Update calls after a successful run.
		/// </summary>
		void AfterUpdate() { }

		/// <summary>
		/// Each element gets its own folder action, which also receives undoMan.
		/// </summary>
		void WriteElementFolders(UndoManager undoMan) {
			Debug.Assert(_reposProfile != null);
			Debug.Assert(_reposProfile.Content != null);
			Debug.Assert(_mySrc != null);

			foreach(IVisualElementIdentification elemInfo in _reposProfile.Content.Elements) {
				undoMan.DoAction(new WriteElementFolderAction(ProfileRootPath, elemInfo, undoMan));
			}
		}

		void WriteFormatInfo(UndoManager undoMan, bool convertToJava) {
			// For example, convertToJava true writes layer 2 and false writes layer 3.
			int textLayer = convertToJava ? 2 : 3;
			undoMan.DoAction(new WriteFormatInfoFileAction(ProfileRelativePath("formatinfo"), textLayer, FileSystemRepositorySourceProfileWrapper.MAJOR_VERSION_RECENT));
		}

		void WriteInterfaceVersionInfo(UndoManager undoMan, string stVersion) {
			undoMan.DoAction(new WriteInterfaceVersionInfoFileAction(ProfileRelativePath("interfaceversioninfo"), stVersion));
		}

		void WriteTimestamp(UndoManager undoMan) {
			// Stores DateTime.Now.Ticks, local time in 100-nanosecond units.
			undoMan.DoAction(new WriteTimeStampFileAction(ProfileRelativePath("timestamp"), DateTime.Now.Ticks));
		}

		void WriteRepositoryInfo(UndoManager undoMan, bool bConvertedCodeDrawingMode) {
			Debug.Assert(_reposProfile != null);
			Debug.Assert(_reposProfile.Content != null);

			// The flag is written together with the content, which ReadRepositoryProfile reads
			// back as ConvertedCodeDrawingMode.
			undoMan.DoAction(new WriteRepositoryInfoAction(this.RepositoryInfoFile, _reposProfile.Content, bConvertedCodeDrawingMode));
		}


		void WriteInputInformation(UndoManager undoMan) {
			Debug.Assert(_reposProfile != null);
			Debug.Assert(_reposProfile.Content != null);

			// Writes the content's inputs to the "inputs" file in the profile root.
			undoMan.DoAction(new WriteInputInformationAction(InputsFile, _reposProfile.Content));
		}

		/// <summary>
		/// Checks whether all relevant definitions required for localization can be found for given type.
		/// </summary>
		/// <param name="texts">Collection of texts to be filled.</param>
		/// <param name="tnt">TypeNodeTree for given type.</param>
		/// <param name="stTypeName">Type name.</param>
		/// <param name="stLibraryId">LibraryId.</param>
		void CheckForNecessaryTexts(PersistantTextsTable texts, ITypeNodeTree tnt, string stTypeName, string stLibraryId) {
			Debug.Assert(texts != null, "texts != null");
			Debug.Assert(tnt != null, "tnt != null");
			Debug.Assert(stTypeName != null, "stTypeName != null");
			Debug.Assert(stLibraryId != null, "stLibraryId != null");

			IPreCompileContext comCon;
			// Signature can be IVisuElemTypeDeclSignature or IImplementationSignature
			ISignature sign = Utilities.FindSignatureInLibrary(stLibraryId, stTypeName, out comCon);
			Debug.Assert(sign != null, "sign != null");
			Debug.Assert(comCon != null, "comcon != null");

			LocalizationChecker localizationChecker = new LocalizationChecker(tnt, stLibraryId, sign, comCon);
			localizationChecker.CheckForNecessaryTexts(texts);
		}

		/// <summary>
		/// For each library in the profile's library list, adds a reference to every object in that
		/// library's project whose type is a text list type. A null library list adds nothing.
		/// </summary>
		void AddTextlistsFromElementLibraries(PersistantTextsTable texts) {
			IEnumerable<SingleLibraryInformation> libs = _reposProfile._Profile._Libraries;
			if (libs != null)
			{
				foreach (SingleLibraryInformation lib in libs)
				{
					int handle;
					// Trace.Assert, unlike Debug.Assert, stays active in release builds; the
					// handle is used for the object lookups that follow.
					System.Diagnostics.Trace.Assert(Utilities.ProjectHandleIfOpened(lib.DisplayName, out handle), "Utilities.ProjectHandleIfOpened(elementLib.DisplayName, out handle)");

					foreach (Guid objId in APEnvironment.ObjectMgr.GetAllObjects(handle))
					{
						IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, objId);
						// IsAssignableFrom also accepts types derived from ITextListObject.
						if (typeof(ITextListObject).IsAssignableFrom(metaObjectStub.ObjectType))
						{
							texts.AddReference(lib.DisplayName, handle, objId);
						}
					}

				}
			}
		}

		/// <summary>
		/// All texts might be referenced by elements.
		/// Here texts will be collected and updated to contain all possible references.
		/// Finally texts will be saved into a new text table and written to the database.
		/// </summary>
		/// <param name="undoMan">UndoManager.</param>
		void WritePersistantTexts(UndoManager undoMan) {
			Debug.Assert(_reposProfile != null);
			Debug.Assert(_reposProfile.Content != null);

			// A fresh table is built on each run, so texts from an earlier update are not merged
			// in.
			PersistantTextsTable texts = new PersistantTextsTable();

			// types
			foreach (IVisualElementIdentification element in _reposProfile.Content.Elements) {
				CheckForNecessaryTexts(texts, element.GenericElementTree, element.TypeName, element.InstallationLibrary);
			}
			// inputs
			foreach(IVisualElementInputInformation inputInfo in _reposProfile.Content.Inputs)
			{
				CheckForNecessaryTexts(texts, inputInfo.GenericInputTree, inputInfo.TypeName, inputInfo.InstallationLibrary);
			}

			AddTextlistsFromElementLibraries(texts);

			// FillTable runs after all element, input and text list references are gathered.
			texts.FillTable();

			// The texts are assigned before the write action so that the file written next holds
			// the new table.
			undoMan.DoAction(new AssignGenericAction<PersistantTextsTable>(_reposProfile._Content, _reposProfile._Content.PersistantTexts, texts, (RepositoryContent content, PersistantTextsTable textsToAssign) => content.PersistantTexts = textsToAssign));

			undoMan.DoAction(new WritePersistantTextsAction(PersistentTextsFile, _reposProfile._Content));

		}
		#endregion

		#region Files become Content

		#region helper functions

		/// <summary>
		/// Deletes, as undoable actions, every subfolder of the profile root whose name is not an
		/// element type name, ignoring case. For example, with element "Button", the folders
		/// "button" and "catalog" lead to only "catalog" being deleted.
		/// </summary>
		void DeleteNonElementFolders(UndoManager undoMan) {
			Debug.Assert(_reposProfile != null);
			Debug.Assert(_reposProfile.Content != null);

			Hashtable subDirs= new CaseInsensitiveHashtable();
			foreach(IVisualElementIdentification info in _reposProfile.Content.Elements) {
				subDirs[info.TypeName]= null;
			}

			string[] tobeDeleted= Directory.GetDirectories(ProfileRootPath);
			foreach(string s in tobeDeleted) {
				// if is no element dir
				if(!subDirs.Contains(Path.GetFileName(s))) {
					undoMan.DoAction(new DeleteFolderAction(s));
				}
			}
		}

		/// <summary>
		/// A folder counts as an element folder when it has no subfolders and every file is
		/// "description" (ignoring case) or starts with "smallicon" or "largeicon" (with case). An
		/// empty folder also qualifies.
		/// </summary>
		bool IsElementFolder(string stElementFolder) {
			DirectoryInfo di= new DirectoryInfo(stElementFolder);
			if(di.GetDirectories().Length != 0) {
				return false;
			}

			FileInfo[] contents= di.GetFiles();
			foreach(FileInfo f in contents) {
				string nix= f.Name;
				if(String.Compare(nix, FileSystemRepositorySourceProfileWrapper.ElementDescriptionFileName,
					StringComparison.OrdinalIgnoreCase) != 0 && 
					!nix.StartsWith(FileSystemRepositorySourceProfileWrapper.SmallIconBase) &&
					!nix.StartsWith(FileSystemRepositorySourceProfileWrapper.LargeIconBase)) {
					return false;
				}
			}

			return true;
		}
		#region files become content
		/// <summary>
		/// An unreadable or wrongly typed file yields null, and the finally block closes the stream
		/// on both paths.
		/// </summary>
		RepositoryPersistentInfo ReadRepositoryInfo() {
				if(AuthFile.Exists(RepositoryInfoFile)) {
				AuthFileStream source= new AuthFileStream(RepositoryInfoFile, FileMode.Open, FileAccess.Read);
				try {
					return (RepositoryPersistentInfo) LoadSaveHelper.LoadObject(source);
				}
				catch {
					return null;
				}
				finally {
					if(source != null) {
						source.Close();
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Same pattern as ReadRepositoryInfo: a missing file or a failed load gives null.
		/// </summary>
		AllInputsPersistentInfo ReadInputsInfo() {
			if(AuthFile.Exists(InputsFile)) {
				AuthFileStream source= new AuthFileStream(InputsFile, FileMode.Open, FileAccess.Read);
				try {
					return (AllInputsPersistentInfo) LoadSaveHelper.LoadObject(source);
				}
				catch {
					return null;
				}
				finally {
					if(source != null) {
						source.Close();
					}
				}
			}

			return null;
		}

		PersistantTextsTable ReadTextsTable()
		{
			// The using block closes the stream on both the success and the catch path.
			if (AuthFile.Exists(PersistentTextsFile))
			{
				using (AuthFileStream source = new AuthFileStream(PersistentTextsFile, FileMode.Open, FileAccess.Read))
				{
					try
					{
						return (PersistantTextsTable)LoadSaveHelper.LoadObject(source);
					}
					catch
					{
						return null;
					}
				}
			}

			return null;
		}

		internal void SaveTextsTable(PersistantTextsTable persistantTextsTable)
		{
			// FileMode.Create makes the texts file if it is missing and truncates an existing
			// one before writing.
			using (AuthFileStream source = new AuthFileStream(PersistentTextsFile, FileMode.Create, FileAccess.Write))
			{
				// Serializes the whole table with LoadSaveHelper, the same helper ReadTextsTable
				// uses to load it.
				LoadSaveHelper.SaveObject(persistantTextsTable, source);
			}
		}

		internal void SaveInputsInfo(RepositoryContent repositoryContent)
		{
			Debug.Assert(repositoryContent != null, "repositoryContent != null");

			// Calling Redo directly runs the write without an UndoManager, so this save cannot be
			// undone.
			WriteInputInformationAction action = new WriteInputInformationAction(this.InputsFile, repositoryContent);
			action.Redo();
		}

		internal void SaveRepositoryInfo(RepositoryContent repositoryContent)
		{
			Debug.Assert(repositoryContent != null, "repositoryContent != null");

			// Direct Redo as in SaveInputsInfo; the flag comes from the content itself rather than
			// being forced true as in Update.
			WriteRepositoryInfoAction action = new WriteRepositoryInfoAction(RepositoryInfoFile, repositoryContent, repositoryContent.ConvertedCodeDrawingMode);
			action.Redo();

		}

		/// <summary>
		/// Takes the type name from the folder name and returns null when the description is
		/// missing or unreadable. Each sub-element type gets one icon pair, with at least one pair;
		/// for 3 sub types it reads smallicon0.bmp to smallicon2.bmp and the matching large icons.
		/// </summary>
		VisualElementIdentification ReadElementFromFolder(string stElementFolder) {
			Debug.Assert(IsElementFolder(stElementFolder));

			// first really read the files
			VisualElementIdentification theElement= new VisualElementIdentification();
			theElement.Source= _mySrc;
			theElement.InstallationProfile= _reposProfile;

			theElement.TypeName= Path.GetFileName(stElementFolder);

			VisualElementPersistentInfo info= ReadElementPersistentInfo(theElement);
			if(info != null) {
				theElement.ForPersistency= info;
			}
			else {
				return null;
			}

			// An element without sub types still gets one icon pair, at index 0.
			int iLength= theElement.SubElementTypes.Length == 0 ? 1 : theElement.SubElementTypes.Length;
			theElement.SmallIcons= new Icon [iLength];
			theElement.LargeIcons= new Icon [iLength];
			for(int i=0; i<iLength; i++) {
				try {
					// The bitmap is disposed once converted; a missing or invalid file falls back
					// to the shared default icon.
					using(Bitmap bmp= new Bitmap(SmallIconFileName(theElement,i))) {
						theElement.SmallIcons[i]= ImageHelper.IconFromBitmap(bmp);
					}
				}
				catch {
					theElement.SmallIcons[i]= Common.Icons.VisualElemSmall;
				}

				try {
					using(Bitmap bmp= new Bitmap(LargeIconFileName(theElement,i))) {
						theElement.LargeIcons[i]= ImageHelper.IconFromBitmap(bmp);
					}
				}
				catch {
					theElement.LargeIcons[i]= Common.Icons.VisualElemLarge;
				}
			}
			return theElement;
		}

		VisualElementPersistentInfo ReadElementPersistentInfo(IVisualElementIdentification info) {
			// The description path is built from the element's TypeName, so TypeName must be set
			// before this call.
			if(AuthFile.Exists(GetDescriptionFileName(info))) {
				AuthFileStream source= new AuthFileStream(GetDescriptionFileName(info), FileMode.Open, FileAccess.Read);
				try {
					return (VisualElementPersistentInfo) LoadSaveHelper.LoadObject(source);
				}
				catch {
					return null;
				}
				finally {
					if(source != null) {
						source.Close();
					}
				}
			}

			return null;
		}

		#endregion

		void ClearRepository(UndoManager undoMan) {
			// GetFiles and GetDirectories throw when the folder is missing; Update queues its
			// creation just before.
			DirectoryInfo di= new DirectoryInfo(ProfileRootPath);

			foreach(FileInfo fi in di.GetFiles()) {
				// Files and folders are removed one by one as undoable actions rather than with a
				// single recursive delete.
				undoMan.DoAction(new DeleteFileAction(fi.FullName));
			}

			foreach(DirectoryInfo diElem in di.GetDirectories()) {
				undoMan.DoAction(new DeleteFolderAction(diElem.FullName));
			}
		}

		#endregion

		#region files and Folder access
	
		// CompileInfoPath:= (old) Profile-Info-File, welches shaedow old information   ;(
		// neu vergrabe ich den in die .4.profile; aber wir brauchen noch einen, damit wir nicht sofort abbrechen...
		string CompileInfoPath { get { return ProfileRelativePath(FileSystemRepositorySourceProfileWrapper.CompileInfoFileName); } }
		/// <summary>
		/// Fills {0} of "{0}.app" with the repository application name.
		/// </summary>
		string BootprojectPath { get { return ProfileRelativePath(string.Format(FileSystemRepositorySourceProfileWrapper.BootprojectFilePattern, Utilities.RepositoryApplicationName(_mySrc.Name))); } }
		string RepositoryInfoFile { get { return ProfileRelativePath(FileSystemRepositorySourceProfileWrapper.RepositoryInfoFileName); } }
		string InputsFile { get { return ProfileRelativePath(InputsFileName); } }
		string PersistentTextsFile { get { return ProfileRelativePath(FileSystemRepositorySourceProfileWrapper.PersistantTextsTable); } }
		/// <summary>
		/// Path.Combine with an empty file name returns the root folder itself.
		/// </summary>
		string ProfileRootPath { get { return ProfileRelativePath(""); } }
		string ProfileRelativePath(string stFileName) { return ProfileRelativePath(_mySrc, _profile, stFileName); }
		/// <summary>
		/// Non-empty only for extension profiles, where it is the profile name.
		/// </summary>
		string ExtensionName { get { return _profile is IVisualizationExtension ? _profile.Name : String.Empty; } }

		internal static string ProfileRelativePath(IRepositorySource src, IVisualizationProfile profile, string stFileName)
		{
			// The LegacyProfile check comes first, so a legacy profile uses the source root
			// directly. Otherwise an extension uses root/extensions/company/name/version, and any
			// other profile uses root/profiles/name. For example, a normal profile "P" under root
			// R gives R/profiles/P/file.
			Debug.Assert(profile != null);
			Debug.Assert(src != null);

			string root;
			if (profile is LegacyProfile)
			{
				root = src.RootFolder;
			}
			else if (profile is IVisualizationExtension)
			{
				IVisualizationExtension ext = (IVisualizationExtension)profile;
				root = Path.Combine(Path.Combine(Path.Combine(Path.Combine(src.RootFolder, "extensions"), ext.Company), ext.Name), ext.Version);
			}
			else
			{
				root = Path.Combine(Path.Combine(src.RootFolder, "profiles"), profile.Name);
			}

			// now we've got
			//	extra location, when legacy:	.
			//	extra location, when extension:	extensions/company/name/version
			//  extra location, normal case:	profiles/name
			return Path.Combine(root, stFileName);
		}

		string ElementRelativePath(IVisualElementIdentification elem, string stPath) {
			return Path.Combine(this.ElementFolder(elem), stPath);
		}

		string GetDescriptionFileName(IVisualElementIdentification elem) {
			return ElementRelativePath(elem, FileSystemRepositorySourceProfileWrapper.ElementDescriptionFileName);
		}

		string ElementFolder(IVisualElementIdentification elem) {
			// Element folders are named after the element's type name, directly inside the profile
			// root.
			if(elem == null) {
				throw new ArgumentNullException("elem");
			}
			return ProfileRelativePath(elem.TypeName);
		}

		string SmallIconFileName(IVisualElementIdentification elem, int iIndex) {
			return ElementRelativePath(elem, IconFileName(iIndex, true));
		}

		string LargeIconFileName(IVisualElementIdentification elem, int iIndex) {
			return ElementRelativePath(elem, IconFileName(iIndex, false));
		}

		static string IconFileName(int iIndex, bool bSmall) {
			// For example, IconFileName(2, true) formats "smallicon2" and ChangeExtension makes it
			// "smallicon2.bmp".
			return Path.ChangeExtension(string.Format("{0}{1}", bSmall ? FileSystemRepositorySourceProfileWrapper.SmallIconBase : FileSystemRepositorySourceProfileWrapper.LargeIconBase, iIndex), FileSystemRepositorySourceProfileWrapper.IconExtension);
		}
		#endregion

		#endregion

		#region virtuals with default
	
		/// <summary>
		/// No-op progress callback used when Update receives none.
		/// </summary>
		void Dummy(int x) { }

		#endregion

		#region versioning
		/// <summary>
		/// {0} is replaced by the repository application name in BootprojectPath.
		/// </summary>
		public const string BootprojectFilePattern= "{0}.app";

		public const string CompileInfoFileName= "compileinfo";
		/// <summary>
		/// An element folder holds only this file plus icons, as IsElementFolder checks.
		/// </summary>
		public const string ElementDescriptionFileName= "description";
		
		public const string RepositoryInfoFileName= "repositoryinfo";

		/// <summary>
		/// Icon names are base plus index plus ".bmp", built in IconFileName.
		/// </summary>
		public const string SmallIconBase= "smallicon";
		public const string LargeIconBase= "largeicon";
		public const string IconExtension= "bmp";

		public const string InputsFileName= "inputs";

		/// <summary>
		/// Name of the texts file, used by PersistentTextsFile.
		/// </summary>
		public const string PersistantTextsTable= "translatedtexts";

		public const int MAJOR_VERSION_OFFLINEPAINTINGBYRUNTIME = 1;
		public const int MAJOR_VERSION_WITHWEBVISU_CLIENT = 2;
		/// <summary>
		/// WriteFormatInfo always writes MAJOR_VERSION_RECENT.
		/// </summary>
		public const int MAJOR_VERSION_RECENT = 3;
		#endregion

		#region minor versions
		/// <summary>
		/// Minor format levels 0 to 3.
		/// </summary>
		public const int MINOR_VERSION_INITIAL = 0;
		/// <summary>
		/// MINOR_VERSION_OFFLINEPAINTINGBYRUNTIME_WITHCONVERTEDCODE
		/// </summary>
		public const int MINOR_VERSION_OFFLINEPAINTINGBYRUNTIME_WITHCONVERTEDCODE = MINOR_VERSION_INITIAL + 1;
		public const int MINOR_VERSION_INTERFACEVERSIONINFO = 2;
		public const int MINOR_VERSION_LOCALIZEDTEXTS = 3;
		#endregion
	
		#region helper functions

		#region public helper functions
		/// <summary>
		/// Static counterparts of the instance path helpers. They take the profile from the
		/// element's own InstallationProfile instead of from a wrapper, so writers can build paths
		/// without one.
		/// </summary>
		public static string GetDescriptionFileNameWritingOnly(IVisualElementIdentification elem) {
			if(elem == null) {
				throw new ArgumentNullException("elem");
			}
			return Path.Combine(ElementFolderWritingOnly(elem), ElementDescriptionFileName);
		}

		public static string ElementFolderWritingOnly(IVisualElementIdentification elem) {
			if(elem == null) {
				throw new ArgumentNullException("elem");
			}

			// The "as" cast gives null for elements that don't implement
			// IVisualElementIdentification4; this is only asserted, not handled.
			IVisualElementIdentification4 ext4= elem as IVisualElementIdentification4;

			Debug.Assert(ext4 != null);
			Debug.Assert(ext4.InstallationProfile != null);

			return ProfileRelativePath(elem.Source, ext4.InstallationProfile.Profile, elem.TypeName);
		}

		public static string SmallIconFileNameWritingOnly(IVisualElementIdentification elem, int iIndex) {
			if(elem == null) {
				throw new ArgumentNullException("elem");
			}
			return Path.Combine(ElementFolderWritingOnly(elem), IconFileName(iIndex, true));
		}

		public static string LargeIconFileNameWritingOnly(IVisualElementIdentification elem, int iIndex) {
			if(elem == null) {
				throw new ArgumentNullException("elem");
			}
			return Path.Combine(ElementFolderWritingOnly(elem), IconFileName(iIndex, false));
		}
		#endregion

		/// <summary>
		/// Scales every progress value reported during Update down by the number of changed items.
		/// iNumChanged must be non-zero, which is asserted.
		/// </summary>
		class SplitPercentageHelper {
			public SplitPercentageHelper(PercentageLongRunningCallback callback, int iNumChanged) {
				Debug.Assert(iNumChanged != 0);
				Debug.Assert(callback != null);
				_iNum= iNumChanged;
				_callback= callback;
			}

			int _iNum;
			PercentageLongRunningCallback _callback;

			public void Callback(int iPercent) {
				// Integer division drops the remainder; with 4 items, 25 reports 6.
				_callback(iPercent/_iNum);
			}

		}
		#endregion
	}

	#endregion
}

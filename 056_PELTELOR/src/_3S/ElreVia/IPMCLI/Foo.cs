/*
 * Runs a console tool that manages plug-in installation and profiles. InnerMain parses the
 * command-line options into exactly one Action plus the optional gacsearchpath and culture
 * modifiers. It then takes a machine-wide named mutex, initializes a ComponentManager3, checks
 * that each modifier suits the chosen command, and dispatches to one static handler whose return
 * value becomes the exit code. The handlers install or uninstall plug-ins, write type,
 * preliminary-API or serialization reports to files, edit or check profiles, and verify help
 * topics. They share state only through ComponentManager.Singleton, the static mutex and the
 * resource manager that supplies the console messages.
 */
using System;
using System.IO;
using System.Reflection;
using System.Resources;
using ResourceManager = System.Resources.ResourceManager;
using System.Xml;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using System.Threading;
using System.Globalization;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace PELTELOR.ElreVia.IPMCLI
{
	/// <summary>
	/// Holds only static members and a nested enum, so all run state lives in the two static fields
	/// below and in ComponentManager.Singleton.
	/// </summary>
	class Foo
	{

		#region Private Members
		/// <summary>
		/// Supplies localized console text by key, for example "MoreThanOneOption" and
		/// "CommandLineUsage"; a few handler messages are hard-coded English instead.
		/// </summary>
		private static ResourceManager s_resourceMgr = new ResourceManager(typeof(Strings));
		/// <summary>
		/// Assigned only after option parsing succeeds, so the early returns in InnerMain leave it
		/// null and the finally block skips the release.
		/// </summary>
		private static Mutex s_mutex; // Prevent concurrent execution of CLI instances
		#endregion


        #region Execution

        /// <summary>
        /// Lists the mutually exclusive commands one value each. Unknown is the starting value; if
        /// no command option sets another, the final dispatch prints usage and returns 1.
        /// </summary>
        enum Action
        {
            Install,
            Install_DisableReferenceChecks,
            Uninstall,
            File,
            DumpTypes,
            DumpTypesXml,
            DumpPrelim,
            DumpSerializationInfo,
            CleanupProfile,
            CheckRTProt,
            SetStartupCulture,
            AddExtension,
            RemoveExtension,
            AddPlugIn,
            RemovePlugIn,
            CheckProfile,
            CheckProfile2,
            ResolveGacReferences,
            CheckOLH,
            Unknown
        }

		/// <summary>
		/// Returns the process exit code: 0 on success, 1 for usage, option or command errors, and
		/// 2 when initialization fails or a handler reports a load failure. The steps run in a
		/// fixed order: print the banner, parse the options, take the mutex, initialize, validate
		/// the modifiers, then dispatch.
		/// </summary>
		internal static int InnerMain(string[] args)
		{
			System.Console.WriteLine("Installation and Profile Manager");
			System.Console.WriteLine("Copyright © 1994-2015 by Contoso Tooling Ltd. All rights reserved.");
			System.Console.WriteLine();

			// A null or empty argument array prints usage and returns 1 without creating the mutex
			// or the component manager.
			if (args != null && args.Length > 0)
			{
				// Only setstartupculture clears this flag. bNeedGac is set by install, idrc, file
				// and resolvegacreferences, the only commands that accept gacsearchpath. bNeedOLH
				// is set only by checkolh, which requires culture.
				bool bNeedPlugInCacheInitialization = true;
				string[] asGacSearchPath = null;
				string stCulture = null;
                Action action = Action.Unknown;
				bool bSetAction = false;
				bool bNeedGac = false;
				bool bNeedOLH = false;
				try
				{
					CommandLine cmdLine = new CommandLine();
					
					// A parse error reported by CommandLine ends the run with its message and exit
					// code 1, before any mutex exists.
					if (cmdLine.HasError)
					{
						System.Console.WriteLine(cmdLine.Error);
						return 1;
					}

					string[] subjects = cmdLine.Switches;
					string[] unknownSubjects = cmdLine.Subjects;
					string[] options = cmdLine.Options;

					// Any bare subject is rejected, and only the first one is named in the
					// message.
					if (unknownSubjects != null && unknownSubjects.Length > 0)
					{
						System.Console.WriteLine(s_resourceMgr.GetString("UnrecognizedSubject"), unknownSubjects[0]);
						return 1;
					}
				
					// Parse the command line details.
					string stValue = null;

					// Each option either selects the command, leaving bLegitSetOption true, or is
					// a modifier that clears the flag. stValue keeps the argument of the command
					// option for the handler.
					foreach (string stOption in options)
					{
						bool bLegitSetOption = true;
						switch (stOption)
						{
							case "i":
							case "install":
								stValue = cmdLine.GetOptionValue(stOption);
                                action = Action.Install;
                                if (Assembly.GetEntryAssembly().GetName().Version < new Version(3, 4, 0, 0))
                                    action = Action.Install_DisableReferenceChecks;
                                bNeedGac = true;
								break;

                            // Selects the reference-check-free install explicitly, whatever the
                            // entry assembly version.
                            case "idrc":
                            case "installdisablereferencechecks":
                                stValue = cmdLine.GetOptionValue(stOption);
                                action = Action.Install_DisableReferenceChecks;
                                bNeedGac = true;
                                break;

							case "u":
							case "uninstall":
								stValue = cmdLine.GetOptionValue(stOption);
								action = Action.Uninstall;
								break;

							// Installs every plug-in listed in the named file, so it needs the GAC
							// search path support just like install.
							case "f":
							case "file":
								stValue = cmdLine.GetOptionValue(stOption);
								action = Action.File;
                                bNeedGac = true;
								break;

							case "dumptypes":
								stValue = cmdLine.GetOptionValue(stOption);
								action = Action.DumpTypes;
								break;

							case "dumptypesxml":
								stValue = cmdLine.GetOptionValue(stOption);
								action = Action.DumpTypesXml;
								break;

							case "dumpprelim":
								stValue = cmdLine.GetOptionValue(stOption);
								action = Action.DumpPrelim;
								break;

							case "dumpserializationinfo":
								stValue = cmdLine.GetOptionValue(stOption);
								action = Action.DumpSerializationInfo;
								break;

							case "cleanupprofile":
								stValue = cmdLine.GetOptionValue(stOption);
								action = Action.CleanupProfile;
								break;

							case "checkrtprot":
								stValue = cmdLine.GetOptionValue(stOption);
								action = Action.CheckRTProt;
								break;

							// Skips plug-in cache loading during initialization, because this
							// command only changes the startup culture settings.
							case "setstartupculture":
								stValue = cmdLine.GetOptionValue(stOption);
								action = Action.SetStartupCulture;
								bNeedPlugInCacheInitialization = false;
								break;

							case "addextension":
								stValue = cmdLine.GetOptionValue(stOption);
								action = Action.AddExtension;
								break;

							case "removeextension":
								stValue = cmdLine.GetOptionValue(stOption);
								action = Action.RemoveExtension;
								break;

							case "addplugin":
								stValue = cmdLine.GetOptionValue(stOption);
								action = Action.AddPlugIn;
								break;

							case "removeplugin":
								stValue = cmdLine.GetOptionValue(stOption);
								action = Action.RemovePlugIn;
								break;

							case "checkprofile":
								stValue = cmdLine.GetOptionValue(stOption);
								action = Action.CheckProfile;
								break;

							case "checkprofile2":
								stValue = cmdLine.GetOptionValue(stOption);
								action = Action.CheckProfile2;
								break;

							case "resolvegacreferences":
								stValue = cmdLine.GetOptionValue(stOption);
								action = Action.ResolveGacReferences;
                                bNeedGac = true;
								break;

							// Needs a culture as well; the check after initialization rejects
							// checkolh when no culture option is given.
							case "checkolh":
								stValue = cmdLine.GetOptionValue(stOption);
								action = Action.CheckOLH;
								bNeedOLH = true;
								break;

							// Accepted at most once. The value is split on ';', so "C:\a;C:\b"
							// yields two search paths. Split keeps empty segments, so "a;;b"
							// yields three entries with an empty middle one.
							case "gacsearchpath":
								if (asGacSearchPath != null)
								{
									System.Console.WriteLine(s_resourceMgr.GetString("MoreThanOneOption"));
									return 1;
								}
								string value = cmdLine.GetOptionValue("gacsearchpath");
								// A missing or whitespace-only value is rejected with exit code 1.
								if (String.IsNullOrWhiteSpace(value))
								{
									System.Console.WriteLine(string.Format(s_resourceMgr.GetString("InvalidGACSearchPath"), value));
									return 1;
								}
								asGacSearchPath = value.Split(';');
								bLegitSetOption = false;
								break;

							// Accepted at most once. The name is not validated here; whether it
							// may be used is decided only after initialization, against the chosen
							// command.
							case "culture":
								if (stCulture != null)
								{
									System.Console.WriteLine(s_resourceMgr.GetString("MoreThanOneOption"));
									return 1;
								}
								stCulture = cmdLine.GetOptionValue("culture");
								bLegitSetOption = false;
								break;

							// Any other option aborts at once, before the mutex is created.
							default:
								System.Console.WriteLine(s_resourceMgr.GetString("UnrecognizedOption"), stOption);
								return 1;
						}

						// it is an error to set more than one option
						if (bSetAction && bLegitSetOption)
						{					
							System.Console.WriteLine(s_resourceMgr.GetString("MoreThanOneOption"));
							return 1;
						}
						
						// track for more than one option error
						bSetAction = bSetAction || bLegitSetOption; 
					} // for

                    // We must have exclusive access to the repository because myExtensions.ini will possibly be modified.
					bool bCreatedNew;
					// With initiallyOwned true, a newly created mutex is owned at once. If the
					// name already exists, ownership is not granted, and WaitOne blocks until the
					// other process releases it. The Global\ prefix shares the mutex across
					// sessions.
					s_mutex = new Mutex(true, "Global\\TorreLorIpm", out bCreatedNew);
                    if (!bCreatedNew)
                        s_mutex.WaitOne();

					// Initialize the ComponentManager
					int nInitResult = InitializeComponentManager(bNeedPlugInCacheInitialization);
					if (nInitResult != 0)
					{
						return nInitResult;
					}

					// The extra search paths are appended to the singleton only for commands that
					// set bNeedGac; any other command fails with 1. This check runs after
					// initialization, so the plug-in cache is already loaded when the error is
					// printed.
					if (asGacSearchPath != null)
					{
						if (bNeedGac)
							foreach (string gacSearchPath in asGacSearchPath)
								ComponentManager.Singleton.AdditionalGacSearchPathesDuringInstall.Add(gacSearchPath);
						else
						{
							System.Console.WriteLine(s_resourceMgr.GetString("GacSearchPathInvalidForCommand"));
							return 1;
						}
					}

					// Enforces the culture pairing: checkolh must have a culture, and every other
					// command must not. For example, "-culture de" together with "-u x" prints
					// CultureInvalidForCommand.
					if (stCulture != null)
					{
						if (!bNeedOLH)
						{
							System.Console.WriteLine(s_resourceMgr.GetString("CultureInvalidForCommand"));
							return 1;
						}
					}
					else
					{
						if (bNeedOLH)
						{
							System.Console.WriteLine(s_resourceMgr.GetString("CultureRequiredForCommand"));
							return 1;
						}
					}


					// Each handler's return value becomes the exit code. Exceptions a handler does
					// not catch leave InnerMain after the finally block runs.
					switch (action)
					{
						case Action.Install:
							return Install(stValue, false);

                        case Action.Install_DisableReferenceChecks:
                            return Install(stValue, true);

						case Action.Uninstall:
							return Uninstall(stValue);

						case Action.File:
							return File(stValue);

						case Action.DumpTypes:
							return DumpTypes(stValue);

						case Action.DumpTypesXml:
							return DumpTypesXml(stValue);

						case Action.DumpPrelim:
							return DumpPrelim(stValue);

						case Action.DumpSerializationInfo:
							return DumpSerializationInfo(stValue);

						case Action.CleanupProfile:
							return CleanupProfile(stValue);

						case Action.CheckRTProt:
							return CheckRuntimeProtection(stValue);

						case Action.SetStartupCulture:
							return SetStartupCulture(stValue);

						case Action.AddExtension:
							return AddExtension(stValue);

						case Action.RemoveExtension:
							return RemoveExtension(stValue);

						case Action.AddPlugIn:
							return AddPlugIn(stValue);

						case Action.RemovePlugIn:
							return RemovePlugIn(stValue);

						case Action.CheckProfile:
							return CheckProfile(stValue);

						case Action.CheckProfile2:
							return CheckProfile2(stValue);

                        case Action.ResolveGacReferences:
                            return ResolveGacReferences(stValue);

						case Action.CheckOLH:
							return CheckOLH(stValue, stCulture);

						default:
							System.Console.WriteLine(s_resourceMgr.GetString("CommandLineUsage"));
							return 1;
					}
				}
				finally
				{
					// Runs on every exit path once the mutex has been created, including
					// exceptions that propagate out of a handler.
					if (s_mutex != null)
						s_mutex.ReleaseMutex();
				}
			}
			else
			{
				// Reached only when there are no arguments at all.
				System.Console.WriteLine(s_resourceMgr.GetString("CommandLineUsage"));
				return 1;
			}
		}


		/// <summary>
		/// Initializes the global Component Manager.
		/// </summary>
		/// <returns>0 for success, non-zero for error</returns>
		private static int InitializeComponentManager(bool bNeedPlugInCacheInitialization)
		{
			// The instance is not stored in a field here; every handler reads the manager through
			// ComponentManager.Singleton.
			ComponentManager3 cm = new ComponentManager3();
			try
			{
				// The cache is loaded with a null argument; setstartupculture skips this load
				// entirely.
				if (bNeedPlugInCacheInitialization)
                    cm.InitializePlugInCache(null);
				return 0;
			
			}
			catch (ReflectionTypeLoadException exc)
			{
				// A type load failure prints its summary, a blank line, then each loader exception
				// message, so every assembly that failed to load shows up; the exit code is 2.
				System.Console.WriteLine(exc.Message);
				System.Console.WriteLine();
				foreach (Exception exc2 in exc.LoaderExceptions)
				{
					System.Console.WriteLine(exc2.Message);
				}
				return 2;
			}
			catch (Exception exc)
			{
				// Any other initialization failure prints only its message and also returns 2.
				System.Console.WriteLine(exc.Message);
				return 2;
			}
		}

        /// <summary>
        /// Resolves the dependencies of the plug-in named by stValue and prints them grouped by
        /// resolution type. Returns 1 if any reference carries the ScanFailure flag, and 2 on an
        /// exception.
        /// </summary>
        private static int ResolveGacReferences(string stValue)
        {
            try
            {
                ICollection<string> failedReferences;
                ICollection<ComponentManager.ReferencedAssembly> references = ComponentManager.Singleton.ResolvePluginDependencies(stValue, out failedReferences);

                // These three groups match by exact equality (see PrintReferences), so a reference
                // whose type combines several flags is not listed in any of them.
                PrintReferences("Main Plugin: {0}", references, ComponentManager.ReferencedAssembly.AssemblyResolutionType.ValidRootPlugin);
                PrintReferences("Interfaces: {0}", references, ComponentManager.ReferencedAssembly.AssemblyResolutionType.ValidInterfaceAssembly);
                PrintReferences("GAC Binaries: {0}", references, ComponentManager.ReferencedAssembly.AssemblyResolutionType.ValidGacBinary);
                // This group is tested bitwise, so a reference with MissingInterfaceInstalledInGac
                // plus other flags still appears here.
                PrintFailedReferences("Failed (but exist in GAC): {0}", references, ComponentManager.ReferencedAssembly.AssemblyResolutionType.MissingInterfaceInstalledInGac);
                // The failed-group mask is tested bitwise in PrintFailedReferences. A reference
                // carrying any one of those flags is listed here.
                PrintFailedReferences("Failed: {0}", references, ComponentManager.ReferencedAssembly.AssemblyResolutionType.MissingAssemblyComponent | ComponentManager.ReferencedAssembly.AssemblyResolutionType.MissingInterfaceNotInComponents | ComponentManager.ReferencedAssembly.AssemblyResolutionType.MissingInterfaceInstalledLocally);

                // HasFlag detects ScanFailure even when it is combined with other flags; the first
                // such reference ends the method with 1.
                foreach (ComponentManager.ReferencedAssembly reference in references)
                {
                    if (reference.ResolutionType.HasFlag(ComponentManager.ReferencedAssembly.AssemblyResolutionType.ScanFailure))
                        return 1;
                }
                return 0;
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.Message);
                return 2;
            }
        }

        /// <summary>
        /// Counts the references that share at least one bit with the type mask and prints that
        /// count into stTitle's {0}. It then lists each match as "FullName: Explanation", in
        /// collection order.
        /// </summary>
        private static void PrintFailedReferences(string stTitle, ICollection<ComponentManager.ReferencedAssembly> references, ComponentManager.ReferencedAssembly.AssemblyResolutionType type)
        {
            Console.WriteLine(stTitle, references.Count(r => (r.ResolutionType & type) != 0));
            foreach (ComponentManager.ReferencedAssembly reference in references)
            {
                if ((reference.ResolutionType & type) != 0)
                {
                    Console.WriteLine(String.Format("{0}: {1}", reference.FullName, reference.Explanation));
                }
            }
        }

        /// <summary>
        /// Uses exact equality, so it counts the same references that PrintReferences lists, and it
        /// prints the count through stTitle's {0}.
        /// </summary>
        private static void PrintCount(string stTitle, ICollection<ComponentManager.ReferencedAssembly> references, ComponentManager.ReferencedAssembly.AssemblyResolutionType type)
        {
            int count = 0;
            foreach (ComponentManager.ReferencedAssembly reference in references)
            {
                if (reference.ResolutionType == type)
                    count++;
            }
            Console.WriteLine(stTitle, count);
        }

        /// <summary>
        /// Prints the count header, then each exactly matching reference as "FullName: Location",
        /// followed by its related files indented three spaces as "Type: RelPath".
        /// </summary>
        private static void PrintReferences(string stTitle, ICollection<ComponentManager.ReferencedAssembly> references, ComponentManager.ReferencedAssembly.AssemblyResolutionType type)
        {
            PrintCount(stTitle, references, type);
            foreach (ComponentManager.ReferencedAssembly reference in references)
            {
                if (reference.ResolutionType == type)
                {
                    Console.WriteLine(String.Format("{0}: {1}", reference.FullName, reference.Location));
                    foreach (ComponentManager.RelatedFile attach in reference.RelatedFiles)
                    {
                        Console.WriteLine(String.Format("   {0}: {1}", attach.Type, attach.RelPath));
                    }
                }
            }
        }

        /// <summary>
        /// Sets the singleton's install flags and trace listener for the duration of one
        /// InstallPlugIn call, then resets them in the finally block. Returns 0 when a non-null
        /// result comes back, 1 for a null result or a general exception, and 2 for a type load
        /// failure.
        /// </summary>
        static int Install(string stValue, bool bDisableReferenceChecks)
		{
			try
			{
                // Set for both install variants; only the reference-check flag depends on the
                // argument.
                ComponentManager.Singleton.PermitUnresolvedAssembliesIfPresentInGAC = true;
                if (bDisableReferenceChecks)
                {
                    ComponentManager.Singleton.DisableReferenceChecksDuringInstall = true;
                }

                // Adding CMTraceListener.SINGLETON routes trace output to its listener during the
                // install; the finally block removes it again.
                System.Diagnostics.Trace.Listeners.Add(CMTraceListener.SINGLETON);
                // A null result is the failure signal here, distinct from an exception, and prints
                // InstallPlugInFailed.
                if (ComponentManager.Singleton.InstallPlugIn(stValue) != null)
                {
                    System.Console.WriteLine(s_resourceMgr.GetString("InstallPlugInSucceeded"));
                    return 0;
                }
                else
                {
                    System.Console.WriteLine(s_resourceMgr.GetString("InstallPlugInFailed"));
                    return 1;
                }
            }
			catch (ReflectionTypeLoadException exc)
			{
				// Prints each loader exception after the summary, as in
				// InitializeComponentManager, so every failing dependency is named.
				System.Console.WriteLine(exc.Message);
				System.Console.WriteLine();
				foreach (Exception exc2 in exc.LoaderExceptions)
				{
					System.Console.WriteLine(exc2.Message);
				}
				return 2;
			}
			catch (Exception exc)
			{
				System.Console.WriteLine(exc.Message);
				return 1;
			}
            finally
            {
                // Resetting both flags and removing the listener on every path keeps one Install
                // call from leaking settings into the next, which matters when File calls Install
                // once per line.
                ComponentManager.Singleton.PermitUnresolvedAssembliesIfPresentInGAC = false;
                ComponentManager.Singleton.DisableReferenceChecksDuringInstall = false;

                System.Diagnostics.Trace.Listeners.Remove(CMTraceListener.SINGLETON);
            }
        }


		static int Uninstall(string stValue)
		{
			try
			{
				// Check for correct parameter syntax.
				PlugInName name = null;
				// Split never returns null, so only the Length == 2 test decides the format;
				// "a,b,c" has three parts and is rejected.
				string[] details = stValue.Split(',');
				if (details != null && details.Length == 2)
				{
					try
					{
						// Parse exceptions are swallowed so that a bad GUID or version leaves name
						// null and falls through to the same error message.
						name = new PlugInName(new Guid(details[0]), new Version(details[1]));
					}
					catch
					{
						;
					}
				}

				if (name == null)
				{
					
					System.Console.WriteLine(s_resourceMgr.GetString("InvalidPlugInName"));
					return 1;
				}

				
				// Any exception thrown by the uninstall is caught below and turns into exit code 1
				// after its message is printed.
				ComponentManager.Singleton.UninstallPlugIn(name);
				System.Console.WriteLine(s_resourceMgr.GetString("UninstallPlugInSucceeded"));
				return 0;
			}
			catch (Exception exc)
			{
				System.Console.WriteLine(exc.Message);
				return 1;
			}
		}


		/// <summary>
		/// Reads the file at stValue line by line and passes each line to Install with reference
		/// checks enabled, whatever the entry assembly version. Every line is attempted even after
		/// a failure; an empty file returns 0.
		/// </summary>
		static int File(string stValue)
		{
			bool bSuccess = true;
			StreamReader sr = new StreamReader(stValue);
			string line = sr.ReadLine();
			while (line != null)
			{
				System.Console.WriteLine();
				System.Console.WriteLine("{0}...", line);
				// The right side of &= is always evaluated, so Install runs for every line. For
				// example, with three lines where the second fails, all three are installed or
				// tried, and the result is 1.
				bSuccess &= (Install(line, false) == 0);
				line = sr.ReadLine();
			}
			
			if (!bSuccess)
			{
				return 1;
			}
			return 0;
		}


		/// <summary>
		/// Writes a text report of every type in the plug-in cache, taken at its newest version and
		/// sorted by type name. Returns 1 after printing any exception, and always closes the
		/// writer.
		/// </summary>
		static int DumpTypes(string stValue)
		{
			TextWriter writer = null;
			try
			{
				writer = new StreamWriter(stValue);
				Debug.Assert(writer != null);

				// Keyed by type name, so two GUIDs with the same name keep only the one enumerated
				// last.
				Hashtable typeInfos = new Hashtable();

				Guid[] typeGuids = ComponentManager.Singleton.PlugInCache.GetTypesFast();
				foreach (Guid typeGuid in typeGuids)
				{
					// Types for which no information is found at the newest version are skipped.
					TypeInformation ti = ComponentManager.Singleton.PlugInCache.GetTypeInformation(typeGuid, new NewestVersionConstraint());
					if (ti != null)
					{
						typeInfos[ti.TypeName] = ti;
					}
				}

				ArrayList keys = new ArrayList(typeInfos.Keys);
				// ArrayList.Sort on strings uses the default comparer, which compares strings by
				// the current culture.
				keys.Sort();

				foreach (string typeName in keys)
				{
					TypeInformation ti = (TypeInformation)typeInfos[typeName];
					Debug.Assert(ti != null);

					// The first interface is printed on the "Interfaces:" line; later ones are
					// indented eighteen spaces, so they line up under it.
					bool bFirstItf = true;

					writer.WriteLine();
					writer.WriteLine("--------------------------------------------------------------------------------");
					writer.WriteLine("Type name:        " + typeName);
					writer.WriteLine("Type GUID:        " + ti.TypeGuid.ToString("B"));

					writer.Write("Interfaces:       ");
					ArrayList itfTypes = new ArrayList(ti.ItfTypes);
					itfTypes.Sort();
					foreach (string itfName in itfTypes)
					{
						if (bFirstItf)
						{
							writer.WriteLine(itfName);
							bFirstItf = false;
						}
						else
						{
							writer.WriteLine("                  " + itfName);
						}
					}

					if (ti.SystemItf != null)
					{
						writer.WriteLine("System interface: " + ti.SystemItf);
					}
					else
					{
						writer.WriteLine("System interface: (none)");
					}

					// A type owned by anything other than an OwningPlugInComponent reports an
					// empty GUID and no title or company. Otherwise the newest installed version
					// of its plug-in supplies the title and company.
					Guid plugInGuid = ti.OwningComponent is OwningPlugInComponent ? ((OwningPlugInComponent)ti.OwningComponent).PlugInName.Guid : Guid.Empty;
					writer.WriteLine("PlugIn GUID:      " + plugInGuid.ToString("B"));
					if (plugInGuid != Guid.Empty)
					{
						PlugInInformation plugIn = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(new PlugInName(plugInGuid, new NewestVersionConstraint().FindVersionFast(ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid))));
						writer.WriteLine("PlugIn title:     " + plugIn.Title);
						writer.WriteLine("PlugIn company:   " + plugIn.Company);
					}			
				}

				return 0;
			}
			catch (Exception exc)
			{
				System.Console.WriteLine(exc.Message);
				return 1;
			}
			finally
			{
				// Runs even after an exception, so the partial report is flushed and the file
				// handle is closed.
				if (writer != null)
					writer.Close();
			}
		}


		/// <summary>
		/// Builds the same type set as DumpTypes but writes it as indented UTF-8 XML. There is no
		/// catch here, so an exception leaves InnerMain; the using block still disposes the writer.
		/// </summary>
		static int DumpTypesXml(string stValue)
		{
			using (XmlTextWriter writer = new XmlTextWriter(stValue, System.Text.Encoding.UTF8))
			{
				writer.Formatting = System.Xml.Formatting.Indented;

				Dictionary<string, TypeInformation> typeInfos = new Dictionary<string, TypeInformation>();

				Guid[] typeGuids = ComponentManager.Singleton.PlugInCache.GetTypesFast();
				foreach (Guid typeGuid in typeGuids)
				{
					TypeInformation ti = ComponentManager.Singleton.PlugInCache.GetTypeInformation(typeGuid, new NewestVersionConstraint());
					if (ti != null)
					{
						typeInfos[ti.TypeName] = ti;
					}
				}

				List<string> keys = new List<string>(typeInfos.Keys);
				keys.Sort();

				writer.WriteStartDocument();
				// Produces a Types root with one Type element per name, holding Name, TypeGUID, an
				// Interfaces list, an optional SystemInterface, PlugInGUID and, for plug-in-owned
				// types, PlugInTitle and PlugInCompany.
				writer.WriteStartElement("Types");

				foreach (string typeName in keys)
				{
					writer.WriteStartElement("Type");

					writer.WriteElementString("Name", typeName);
					writer.WriteElementString("TypeGUID", typeInfos[typeName].TypeGuid.ToString("B"));

					writer.WriteStartElement("Interfaces");

					// Reads ItfTypesFast, whereas the text dump reads ItfTypes, and sorts the
					// names with the default string comparer.
					List<string> itfTypes = new List<string>(typeInfos[typeName].ItfTypesFast);
					itfTypes.Sort();
					foreach (string itfName in itfTypes)
					{
						writer.WriteElementString("Interface", itfName);
					}

					writer.WriteEndElement();

					// The element is omitted when there is no system interface, whereas the text
					// report prints "(none)".
					if (typeInfos[typeName].SystemItf != null)
					{
						writer.WriteElementString("SystemInterface", typeInfos[typeName].SystemItf);
					}

					Guid plugInGuid = typeInfos[typeName].OwningComponent is OwningPlugInComponent ? ((OwningPlugInComponent)(typeInfos[typeName].OwningComponent)).PlugInName.Guid : Guid.Empty;
					writer.WriteElementString("PlugInGUID", plugInGuid.ToString("B"));
					if (plugInGuid != Guid.Empty)
					{
						PlugInInformation plugIn = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(new PlugInName(plugInGuid, new NewestVersionConstraint().FindVersionFast(ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid))));
						writer.WriteElementString("PlugInTitle", plugIn.Title);
						writer.WriteElementString("PlugInCompany", plugIn.Company);
					}

					writer.WriteEndElement();
				}

				writer.WriteEndElement();
				writer.WriteEndDocument();

				return 0;
			}
		}


		/// <summary>
		/// Runs once per profile: it makes the profile active and resolves each cached plug-in
		/// through the profile's version constraint. For each, it finds the plug-in's assembly,
		/// scans the public types of the referenced assemblies that have no public key token, and
		/// reports every interface, enum member, class, struct or delegate lacking its Released
		/// attribute.
		/// </summary>
		static int DumpPrelim(string stValue)
		{
			TextWriter writer = null;
			try
			{
				writer = new StreamWriter(stValue);
				Debug.Assert(writer != null);

				ProfileList profileLst = ComponentManager.Singleton.ProfileList;
				Debug.Assert(profileLst != null);

				string[] profileNames = profileLst.GetProfiles();
				Debug.Assert(profileNames != null);

				foreach (string profileName in profileNames)
				{
					// Switching the active profile makes the ActiveProfile used below refer to
					// this profile; after the loop, the last profile stays active.
					ComponentManager.Singleton.ActiveProfileName = profileName;

					writer.WriteLine();
					writer.WriteLine("--------------------------------------------------------------------------------");
					writer.WriteLine("Preliminary types in profile '{0}'", profileName);
					writer.WriteLine("--------------------------------------------------------------------------------");

					Console.WriteLine();
					Console.WriteLine("Checking profile '{0}'...", profileName);

					// These Hashtables act as sets, since the values are null and only the keys
					// matter. A type reached through several plug-ins of one profile is counted
					// once.
					Hashtable prelimItfs     = new Hashtable();
					Hashtable prelimEnums    = new Hashtable();
					Hashtable prelimDelegats = new Hashtable();
					Hashtable prelimClasses  = new Hashtable();

					Guid[] plugInGuids = ComponentManager.Singleton.PlugInCache.GetPlugIns();
					Debug.Assert(plugInGuids != null);
					Console.WriteLine("   {0} plug-ins", plugInGuids.Length);
					foreach (Guid plugInGuid in plugInGuids)
					{
						IEnumerable<Version> versions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid);
						Debug.Assert(versions != null);

						// A null constraint means the profile does not use this plug-in; a null
						// version means no installed version satisfies the constraint. Either way,
						// the plug-in adds nothing.
						VersionConstraint constraint = ComponentManager.Singleton.ActiveProfile.GetVersionConstraint(plugInGuid);
						if (constraint != null)
						{
							Version version = constraint.FindVersionFast(versions);
							if (version != null)
							{
								PlugInName plugInName = new PlugInName(plugInGuid, version);
								PlugInInformation plugInInfo = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(plugInName);
								Debug.Assert(plugInInfo != null);

								TypeInformation[] typeInfos = plugInInfo.TypeInfos;
								Type p = null;
								if (typeInfos != null)
								{
									// Tries the plug-in's types in order until one loads,
									// swallowing the failures. If none loads, p stays null and the
									// plug-in contributes no types.
									foreach (TypeInformation typeInfo in typeInfos)
									{
										try
										{
											p = ComponentManager.Singleton.GetPlugInType(typeInfo.TypeGuid, false);
											break;
										}
										catch
										{
										}
									}
								}

								if (p != null)
								{
									Assembly a = p.Assembly;
									Debug.Assert(a != null);

									AssemblyName[] references = a.GetReferencedAssemblies();
									if (references != null)
									{
										foreach (AssemblyName reference in references)
										{
											// Only references without a public key token are
											// scanned. A load or GetTypes failure here is not
											// caught locally, so it ends the whole dump through
											// the outer catch with 1.
											byte[] pubKeyToken = reference.GetPublicKeyToken();
											if (pubKeyToken == null || pubKeyToken.Length == 0)
											{
												Assembly aReference = Assembly.Load(reference);
												Type[] types = aReference != null ? aReference.GetTypes() : null;
												if (types != null)
												{
													foreach (Type type in types)
													{
														if (type.IsPublic)
														{
															// The order of these tests matters: delegate types
															// are also classes, so the delegate test must come
															// before the class test.
															if (type.IsInterface)
															{
																prelimItfs[type] = null;
															}
															else if (type.IsEnum)
															{
																// Enums are tracked per member through their
																// FieldInfo, so each member is checked for
																// ReleasedEnumMemberAttribute on its own.
																string[] names = type.GetEnumNames();
																foreach (string name in names)
																{
																	FieldInfo field = type.GetField(name);
																	prelimEnums[field] = null;
																}
															}
															else if (typeof(Delegate).IsAssignableFrom(type))
															{
                                                                prelimDelegats[type] = null;
															}
															else if (type.IsClass || IsStruct(type))
															{
                                                                prelimClasses[type] = null;
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
					// The totals go to the console only; the report file receives just the names
					// that lack a Released attribute.
					Console.WriteLine("   {0} interfaces total", prelimItfs.Count);
					Console.WriteLine("   {0} enum members total", prelimEnums.Count);
					Console.WriteLine("   {0} classes total", prelimClasses.Count);
					Console.WriteLine("   {0} delegates total", prelimDelegats.Count);

					ArrayList itfsNotReleased     = new ArrayList();
					ArrayList enumsNotReleased    = new ArrayList();
					ArrayList classesNotReleased  = new ArrayList();
					ArrayList delegatesNotReleased = new ArrayList();

					foreach (Type t in prelimItfs.Keys)
					{
						// With inherit false, the attribute counts only when it is declared on the
						// type itself, not on a base type.
						object[] attrs = t.GetCustomAttributes(typeof(ReleasedInterfaceAttribute), false);
						if (attrs == null || attrs.Length == 0)
						{
							itfsNotReleased.Add(t.FullName);
						}
					}

					foreach (FieldInfo f in prelimEnums.Keys)
					{
						object[] attrs = f.GetCustomAttributes(typeof(ReleasedEnumMemberAttribute), false);
						if (attrs == null || attrs.Length == 0)
						{
							enumsNotReleased.Add(f.DeclaringType.FullName + "." + f.Name);
						}
					}

					foreach (Type t in prelimClasses.Keys)
					{
						object[] attrs = t.GetCustomAttributes(typeof(ReleasedClassAttribute), false);
						if (attrs == null || attrs.Length == 0)
						{
							classesNotReleased.Add(t.FullName);
						}
					}

					foreach (Type t in prelimDelegats.Keys)
					{
						object[] attrs = t.GetCustomAttributes(typeof(ReleasedDelegateAttribute), false);
						if (attrs == null || attrs.Length == 0)
						{
							delegatesNotReleased.Add(t.FullName);
						}
					}

					Console.WriteLine("   {0} interfaces not released", itfsNotReleased.Count);
					Console.WriteLine("   {0} enum members not released", enumsNotReleased.Count);
					Console.WriteLine("   {0} classes not released", classesNotReleased.Count);
					Console.WriteLine("   {0} delegates not released", delegatesNotReleased.Count);

					// Each list is sorted with the default string comparer, then written grouped
					// by kind: interfaces, enum members, classes, then delegates.
					itfsNotReleased.Sort();
					enumsNotReleased.Sort();
					classesNotReleased.Sort();
					delegatesNotReleased.Sort();
					foreach (string typeName in itfsNotReleased)
					{
						writer.WriteLine("Interface:   " + typeName);
					}

					foreach (string fieldName in enumsNotReleased)
					{
						writer.WriteLine("Enum member: " + fieldName);
					}

					foreach (string typeName in classesNotReleased)
					{
						writer.WriteLine("Class:       " + typeName);
					}

					foreach (string typeName in delegatesNotReleased)
					{
						writer.WriteLine("Delegate:    " + typeName);
					}
				}
				return 0;
			}
			catch (Exception exc)
			{
				System.Console.WriteLine(exc.Message);
				return 1;
			}
			finally
			{
				if (writer != null)
					writer.Close();
			}
		}


        /// <summary>
        /// For example, int is primitive and DayOfWeek is an enum, so both give false, while Guid
        /// gives true.
        /// </summary>
        private static bool IsStruct(Type type)
        {
            // A value type that is neither an enum nor a primitive is treated as a struct
            return type.IsValueType && !type.IsEnum && !type.IsPrimitive;
        }

		/// <summary>
		/// Checks the serialization metadata of each profile's archivable types. The report marks
		/// types that lack IArchivable2 or a StorageVersionAttribute. It then lists each instance
		/// member that has a DefaultSerializationAttribute, together with that member's
		/// StorageVersion.
		/// </summary>
		static int DumpSerializationInfo(string stValue)
		{
			TextWriter writer = null;
			try
			{
				writer = new StreamWriter(stValue);
				Debug.Assert(writer != null);

				ProfileList profileLst = ComponentManager.Singleton.ProfileList;
				Debug.Assert(profileLst != null);

				string[] profileNames = profileLst.GetProfiles();
				Debug.Assert(profileNames != null);

				foreach (string profileName in profileNames)
				{
					ComponentManager.Singleton.ActiveProfileName = profileName;

					writer.WriteLine();
					writer.WriteLine("--------------------------------------------------------------------------------");
					writer.WriteLine("Serialization information in profile '{0}'", profileName);
					writer.WriteLine("--------------------------------------------------------------------------------");

					Console.WriteLine();
					Console.WriteLine("Checking profile '{0}'...", profileName);

					// Uses GetTypes rather than the GetTypesFast call used by the type dumps.
					Guid[] typeGuids = ComponentManager.Singleton.PlugInCache.GetTypes();
					Debug.Assert(typeGuids != null);
					Console.WriteLine("   {0} types", typeGuids.Length);
					foreach (Guid typeGuid in typeGuids)
					{
						Type type = null;
						// A type is skipped silently if resolving it throws or returns null, if it
						// is an interface or enum, or if it does not implement IArchivable.
						try
						{
							type = ComponentManager.Singleton.InstanceFactory.GetPlugInType(typeGuid, null, true);
							if (type == null)
							{
								continue;
							}
							if (type.IsInterface || type.IsEnum)
							{
								continue;
							}
							if (!(typeof(IArchivable).IsAssignableFrom(type)))
							{
								continue;
							}
						}
						catch
						{
							continue;
						}

						writer.WriteLine();
						writer.WriteLine("Type: {0} ({1})", typeGuid, type.FullName);

						if (!(typeof(IArchivable2).IsAssignableFrom(type)))
						{
							writer.WriteLine("   ERROR: This type does not implement IArchivable2!");
						}


						// Only the first attribute found is used, and with inherit false it must
						// be declared on the type itself.
						object[] attrs = type.GetCustomAttributes(typeof(StorageVersionAttribute), false);
						StorageVersionAttribute storageAttr = attrs != null && attrs.Length > 0 ? attrs[0] as StorageVersionAttribute : null;
						if (storageAttr != null)
						{
							writer.WriteLine("   StorageVersion: {0}", storageAttr.VersionRangeList);
						}
						else
						{
							writer.WriteLine("   ERROR: This type does not have the StorageVersionAttribute!");
						}

						// Returns public and non-public instance members. FlattenHierarchy affects
						// only static members, so it adds nothing here, and private members
						// declared in base classes are not returned.
						MemberInfo[] members = type.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
						foreach (MemberInfo member in members)
						{

							attrs = member.GetCustomAttributes(typeof(DefaultSerializationAttribute), false);
							DefaultSerializationAttribute serialAttr = attrs != null && attrs.Length > 0 ? attrs[0] as DefaultSerializationAttribute : null;
							if (serialAttr != null)
							{
								// Each element line shows the serialized value name first and the
								// member name in parentheses.
								writer.WriteLine("      Element: {0} ({1})", serialAttr.ValueName, member.Name);

								attrs = member.GetCustomAttributes(typeof(StorageVersionAttribute), false);
								storageAttr = attrs != null && attrs.Length > 0 ? attrs[0] as StorageVersionAttribute : null;
								if (storageAttr != null)
								{
									writer.WriteLine("         StorageVersion: {0}", storageAttr.VersionRangeList);
								}
								else
								{
									writer.WriteLine("         ERROR: This member does not have the StorageVersionAttribute!");
								}
							}
						}
					}
				}
				return 0;
			}
			catch (Exception exc)
			{
				System.Console.WriteLine(exc.Message);
				return 1;
			}
			finally
			{
				if (writer != null)
					writer.Close();
			}
		}


		/// <summary>
		/// Requires the singleton to be a ComponentManager3 and otherwise returns 1 at once. It
		/// loads the named profile, runs the manager's profile check with a CleanupProfileReporter,
		/// then saves the profile object back under the same name.
		/// </summary>
		static int CleanupProfile(string stValue)
		{
			if (!(ComponentManager.Singleton is ComponentManager3))
			{
				System.Console.WriteLine("This operation can only be performed with ComponentManager3");
				return 1;
			}

			try
			{
				Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(stValue);
				Debug.Assert(profile != null);

				((ComponentManager3)(ComponentManager.Singleton)).CheckProfile(profile, new CleanupProfileReporter(profile));

				// Saving after the check writes back whatever state the profile object holds once
				// the reporter has run.
				ComponentManager.Singleton.ProfileList.SaveProfile(stValue, profile);

				return 0;
			}
			catch (Exception exc)
			{
				System.Console.WriteLine(exc.Message);
				return 1;
			}
		}


		/// <summary>
		/// For every cached plug-in that the named profile resolves to an installed version, loads
		/// its assembly. It then reports a missing DebuggableAttribute whose flags equal None, and
		/// a missing SuppressIldasmAttribute. All plug-ins are checked, and the result is 1 if any
		/// message was printed.
		/// </summary>
		static int CheckRuntimeProtection(string stValue)
		{
			try
			{
				Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(stValue);
				Debug.Assert(profile != null);

				bool bErrorFound = false;

				Guid[] plugInGuids = ComponentManager.Singleton.PlugInCache.GetPlugInsFast();
				foreach (Guid plugInGuid in plugInGuids)
				{
					VersionConstraint constraint = profile.GetVersionConstraint(plugInGuid);
					if (constraint != null)
					{
						IEnumerable<Version> versions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid);
						Version version = constraint.FindVersionFast(versions);
						if (version != null)
						{
							PlugInName plugInName = new PlugInName(plugInGuid, version);
							PlugInInformation plugInInfo = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(plugInName);
							Debug.Assert(plugInInfo != null);

							// We can't get the path of the assembly from a PlugInInformation object because the key
							// property is private. Therefore we go down into the archive and get it.
							FieldInfo piField = plugInInfo.GetType().GetField("_stCodeBase", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
							Debug.Assert(piField != null);
							Assembly assembly = Assembly.LoadFrom((string)piField.GetValue(plugInInfo));
							object[] rtprotValues = assembly.GetCustomAttributes(false);
							bool bFoundDebuggableAttribute = false;
							bool bFoundSuppressIldasmAttribute = false;
							foreach (object value in rtprotValues)
							{
								// Only a DebuggableAttribute with no debugging flags counts. An
								// assembly carrying DebuggingModes.Default, or none at all, is
								// reported.
								if (value is DebuggableAttribute)
								{
									if (((DebuggableAttribute)value).DebuggingFlags == DebuggableAttribute.DebuggingModes.None)
									{
										bFoundDebuggableAttribute = true;
									}
								}
								else if (value is SuppressIldasmAttribute)
								{
									bFoundSuppressIldasmAttribute = true;
								}
							}

							if (!bFoundDebuggableAttribute)
							{
								System.Console.WriteLine("The plug-in assembly '{0}' does not contain the correct DebuggableAttribute", assembly.FullName);
								bErrorFound = true;
							}

							if (!bFoundSuppressIldasmAttribute)
							{
								System.Console.WriteLine("The plug-in assembly '{0}' does not contain a SuppressIldasmAttribute", assembly.FullName);
								bErrorFound = true;
							}
						}
					}
				}

				return bErrorFound ? 1 : 0;
			}
			catch (Exception exc)
			{
				System.Console.WriteLine(exc.Message);
				return 1;
			}
		}


		/// <summary>
		/// The literal "default", matched case-sensitively, makes startup follow the operating
		/// system culture. Any other value must be a name that CultureInfo accepts, or the
		/// exception yields 1.
		/// </summary>
		static int SetStartupCulture(string stValue)
		{
			try
			{
				if (stValue == "default")
				{
					ComponentManager.Singleton.SameStartupCultureAsOS = true;
				}
				else
				{
					// The culture is created before either setting changes, so an invalid name
					// leaves both settings as they were.
					CultureInfo cultureInfo = new CultureInfo(stValue);
					ComponentManager.Singleton.SameStartupCultureAsOS = false;
					ComponentManager.Singleton.SpecificStartupCulture = cultureInfo;
				}

				return 0;

			}
			catch (Exception exc)
			{
				System.Console.WriteLine(exc.Message);
				return 1;
			}
		}


		/// <summary>
		/// Expects "profile;guid;version". It pins the plug-in to exactly that version in the
		/// profile, marks it as an extension and saves the profile. Too few parts throw an index
		/// exception, caught as 1; extra parts are ignored.
		/// </summary>
		static int AddExtension(string stValue)
		{
			try
			{
				string[] parts = stValue.Split(';');

				string stProfileName = parts[0];
				Guid plugInGuid = new Guid(parts[1]);
				Version plugInVersion = new Version(parts[2]);

				Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);
				profile.SetVersionConstraint(plugInGuid, new ExactVersionConstraint(plugInVersion));
				profile.SetExtension(plugInGuid, true);
				ComponentManager.Singleton.ProfileList.SaveProfile(stProfileName, profile);

				return 0;
			}
			catch (Exception exc)
			{
				System.Console.WriteLine(exc.Message);
				return 1;
			}
		}


		/// <summary>
		/// Expects "profile;guid". Clearing the constraint and the extension flag removes the
		/// plug-in from the profile's resolution, and the profile is then saved.
		/// </summary>
		static int RemoveExtension(string stValue)
		{
			try
			{
				string[] parts = stValue.Split(';');

				string stProfileName = parts[0];
				Guid plugInGuid = new Guid(parts[1]);

				Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);
				profile.SetVersionConstraint(plugInGuid, null);
				profile.SetExtension(plugInGuid, false);
				ComponentManager.Singleton.ProfileList.SaveProfile(stProfileName, profile);

				return 0;
			}
			catch (Exception exc)
			{
				System.Console.WriteLine(exc.Message);
				return 1;
			}
		}


		/// <summary>
		/// Same format and version pinning as AddExtension, but the extension flag is left as it
		/// is.
		/// </summary>
		static int AddPlugIn(string stValue)
		{
			try
			{
				string[] parts = stValue.Split(';');

				string stProfileName = parts[0];
				Guid plugInGuid = new Guid(parts[1]);
				Version plugInVersion = new Version(parts[2]);

				Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);
				profile.SetVersionConstraint(plugInGuid, new ExactVersionConstraint(plugInVersion));
				ComponentManager.Singleton.ProfileList.SaveProfile(stProfileName, profile);

				return 0;
			}
			catch (Exception exc)
			{
				System.Console.WriteLine(exc.Message);
				return 1;
			}
		}


		/// <summary>
		/// Clears the version constraint only; the extension flag is not touched.
		/// </summary>
		static int RemovePlugIn(string stValue)
		{
			try
			{
				string[] parts = stValue.Split(';');

				string stProfileName = parts[0];
				Guid plugInGuid = new Guid(parts[1]);

				Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);
				profile.SetVersionConstraint(plugInGuid, null);
				ComponentManager.Singleton.ProfileList.SaveProfile(stProfileName, profile);

				return 0;
			}
			catch (Exception exc)
			{
				System.Console.WriteLine(exc.Message);
				return 1;
			}
		}


		/// <summary>
		/// With no version given, falls back to whatever version the cache enumerates first.
		/// Returns the plug-in title when information exists, otherwise the GUID in braced "B"
		/// format, which is also the result when no version is installed.
		/// </summary>
		private static string GetPlugInDisplayName(Guid plugInGuid, Version version)
		{
			if (version == null)
			{
				IEnumerable<Version> versions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid);
				version = versions.FirstOrDefault();
			}

			if (version != null)
			{
				PlugInName plugInName = new PlugInName(plugInGuid, version);
				PlugInInformation piInfo = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(plugInName);
				if (piInfo != null)
				{
					return piInfo.Title;
				}
			}

			return plugInGuid.ToString("B");
		}
		

		/// <summary>
		/// Lists each profile entry as OK or MISSING with its constraint in brackets, then prints
		/// the error count. Returns 1 if any entry is missing.
		/// </summary>
		static int CheckProfile(string stValue)
		{
			try
			{
				int nErrorCount = 0;

				Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(stValue);
				Guid[] plugInGuids = profile.GetEntries();
				foreach (Guid plugInGuid in plugInGuids)
				{

					VersionConstraint constraint = profile.GetVersionConstraint(plugInGuid);
					IEnumerable<Version> versions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid);
					// A missing constraint, a missing version list, or no version that satisfies
					// the constraint all leave version null, and the entry counts as MISSING.
					Version version = constraint != null && versions != null ? constraint.FindVersionFast(versions) : null;


					string attr = GetPlugInDisplayName(plugInGuid, version);

					if (version == null)
					{
						// Concatenating a null constraint yields empty text, so such entries print
						// as "[]".
						Console.WriteLine("MISSING " + attr + " [" + constraint + "]");
						nErrorCount++;
					}
					else
					{
						Console.WriteLine("OK      " + attr + " [" + constraint + "]");
					}
				}

				Console.WriteLine();
				Console.WriteLine("{0} error(s) found.", nErrorCount);

				return (nErrorCount > 0) ? 1 : 0;
			}
			catch (Exception exc)
			{
				System.Console.WriteLine(exc.Message);
				return 1;
			}
		}


		/// <summary>
		/// Creates a dependency resolve context for the named profile. For each entry with a
		/// resolved version, it prints every declared dependency and its resolve result. Unresolved
		/// dependencies and analysis failures count as errors, a plug-in with no dependencies
		/// counts as a warning, and only errors make the result 1.
		/// </summary>
		static int CheckProfile2(string value)
		{
			try
			{
				Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(value);
				IDependencyResolveContext context = ComponentModel.Singleton.CreateDependencyResolveContext(profile);

				int errorCount = 0;
				int warningCount = 0;

				Guid[] plugInGuids = profile.GetEntries();
				foreach (Guid plugInGuid in plugInGuids)
				{
					VersionConstraint constraint = profile.GetVersionConstraint(plugInGuid);
					IEnumerable<Version> versions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid);
					Version version = constraint != null ? constraint.FindVersionFast(versions) : null;

					string displayName = GetPlugInDisplayName(plugInGuid, version);

					Console.WriteLine();
					Console.WriteLine("-------------------------------------------------------------------------------");
					Console.WriteLine("{0} [{1} => {2}]", displayName, constraint, version);
					Console.WriteLine("-------------------------------------------------------------------------------");

					if (version == null)
					{
						Console.WriteLine("Error: required by profile, but not installed");
						errorCount++;
					}
					else
					{
                        // This inner try keeps a failure in one plug-in's analysis from stopping
                        // the rest; the full exception text is printed and counted as one error.
                        try
                        {
                            bool hasDependencies = false;
                            IEnumerable<IDependency> dependencies =
                                ComponentModel.Singleton.GetDependencies(plugInGuid, version);
                            foreach (IDependency dependency in dependencies)
                            {
                                // Setting this flag inside the loop is how an empty dependency
                                // sequence is told apart from a non-empty one.
                                hasDependencies = true;
                                Console.WriteLine(dependency.ToString(true));
                                DependencyResolveResult result = dependency.Resolve(context);
                                Console.WriteLine("   " + result.ToString());
                                if (!result.Success)
                                    errorCount++;
                            }

                            if (!hasDependencies)
                            {
                                Console.WriteLine("Warning: plug-in does not declare any dependencies");
                                warningCount++;
                            }
                        }
                        catch (Exception exc)
                        {
                            Console.WriteLine("Error: could not analyze the dependencies");
                            Console.WriteLine("Reason: {0}", exc.ToString());
                            errorCount++;
                        }
					}
				}

				Console.WriteLine();
				Console.WriteLine("{0} error(s) and {1} warning(s) occurred.", errorCount, warningCount);

				return (errorCount > 0) ? 1 : 0;
			}
			catch (Exception exc)
			{
				System.Console.WriteLine(exc.Message);
				return 1;
			}
		}


		/// <summary>
		/// stValue is both the profile name and the folder name under "Online Help/Extensions", and
		/// stCulture selects the folder holding the CHM files. The method builds the set of known
		/// topic URLs, reads the optional URL mapping, then checks each plug-in's help attributes.
		/// It returns 0 once the scan finishes, and 1 for an invalid mapping file or another
		/// exception.
		/// </summary>
		static int CheckOLH(string stValue, string stCulture)
		{
			try
			{
				HashSet<string> knownUrls = new HashSet<string>();

				// Collect the URLs of all topics in the CHMs. In the CHM, each topic is a file within the container.
				// In a URL, the slash must be placed between the container and the file.
				string[] olhFiles = Directory.GetFiles(Path.Combine(ComponentManager.Singleton.RootFolder, "Online Help", stCulture), "*.chm");
				foreach (string olhFile in olhFiles)
				{
					try
					{
						// A CHM that cannot be opened or enumerated is skipped silently, so none
						// of its topics are known.
						ITStorageWrapper wrapper = new ITStorageWrapper(olhFile, true);
						foreach (FileObject file in wrapper.foCollection)
						{
							// For example, "Help.chm" containing "a/B.htm" gives
							// "help.chm::/a/b.htm". Lowercasing both here and in CheckOLHUrl makes
							// the matching case-insensitive.
							string url = string.Format("{0}::/{1}", Path.GetFileName(olhFile), file.FileName).ToLowerInvariant();
							knownUrls.Add(url);
						}
					}
					catch { }
				}

				// Read the URL mapping
				Dictionary<string, List<string>> urlmapping = new Dictionary<string, List<string>>();
				string urlmappingPath = Path.Combine(ComponentManager.Singleton.RootFolder, "Online Help", "Extensions", stValue, "urlmapping");
				// A missing mapping file is allowed and leaves the mapping empty. With a null
				// XmlResolver, external resources referenced by the document are not fetched.
				if (System.IO.File.Exists(urlmappingPath))
				{
					try
					{
						XmlDocument doc = new XmlDocument();
						doc.XmlResolver = null;
						doc.Load(urlmappingPath);
						// Each UrlMapping element needs From and To children; a missing child
						// throws and ends the run with the fatal message and 1. A From value that
						// appears more than once keeps all of its targets, in document order.
						foreach (XmlElement xeUrlMapping in doc.DocumentElement.GetElementsByTagName("UrlMapping"))
						{
							string from = xeUrlMapping["From"].InnerText.ToLowerInvariant();
							string to = xeUrlMapping["To"].InnerText.ToLowerInvariant();
							List<string> targets;
							urlmapping.TryGetValue(from, out targets);
							if (targets == null)
							{
								targets = new List<string>();
								urlmapping[from] = targets;
							}
							targets.Add(to);
						}
					}
					catch
					{
						Console.WriteLine("FATAL ERROR: Invalid urlmapping file at {0}", urlmappingPath);
						return 1;
					}
				}


				// Go through the profile and process every plug-in
				int nErrorCount = 0;
				int nPlugInsFailed = 0;
				Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(stValue);
				foreach (Guid plugInGuid in profile.GetEntries())
				{
					// This snapshot lets the loop count plug-ins with at least one failed topic,
					// not just individual errors.
					int nOldErrorCount = nErrorCount;

					string name = "";

					var constraint = profile.GetVersionConstraint(plugInGuid);
					var versions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid);
					Version version = constraint != null && versions != null ? constraint.FindVersionFast(versions) : null;

					// Entries with no resolved version, or whose assembly cannot be obtained, are
					// skipped silently and never count as failed.
					Assembly assembly = (version != null) ? LoadPlugIn(plugInGuid, version, out name) : null;
					if (assembly != null)
					{
						// PlugIn default OLH topic
						object[] attributes = assembly.GetCustomAttributes(typeof(AssociatedOnlineHelpDefaultTopicAttribute), false);
						// GetCustomAttributes returns an empty array when there are no attributes,
						// so ProcessOLHSubject prints nothing for assemblies without a default
						// topic.
						IEnumerable<string> urls = attributes != null ? attributes.Select(dt => ((AssociatedOnlineHelpDefaultTopicAttribute)dt).Url) : null;
						ProcessOLHSubject(knownUrls, urlmapping, urls, name + ": default topic", ref nErrorCount);

						// All OLH topics bound to classes
						try
						{
							// A GetTypes failure skips the remaining types of this plug-in only;
							// errors already counted for it still mark it as failed.
							Type[] types = assembly.GetTypes();
							foreach (Type type in types)
							{
								attributes = type.GetCustomAttributes(typeof(AssociatedOnlineHelpTopicAttribute), false);
								urls = attributes != null ? attributes.Select(t => ((AssociatedOnlineHelpTopicAttribute)t).Url) : null;
								ProcessOLHSubject(knownUrls, urlmapping, urls, name + ": " + type.FullName, ref nErrorCount);
							}
						}
						catch { }

						if (nErrorCount != nOldErrorCount)
						{
							nPlugInsFailed++;
						}
					}
				}

				Console.WriteLine();
				Console.WriteLine("{0} error(s) in {1} plug-in(s)", nErrorCount, nPlugInsFailed);

				return 0;
			}
			catch (Exception exc)
			{
				System.Console.WriteLine(exc.Message);
				return 1;
			}
		}

		/// <summary>
		/// Prints nothing when specifiedUrls is null or empty. Otherwise it tries the URLs in order
		/// until one matches, printing the header and then either OK or FAILED. On failure it
		/// increments errorCount and lists every candidate tried for every URL.
		/// </summary>
		static void ProcessOLHSubject(HashSet<string> knownUrls, Dictionary<string, List<string>> urlmapping, IEnumerable<string> specifiedUrls, string header, ref int errorCount)
		{
			if (specifiedUrls == null)
			{
				return;
			}

			bool urlSpecified = false;
			bool urlFound = false;
			List<Tuple<string, bool>> candidates = new List<Tuple<string, bool>>();
			foreach (string specifiedUrl in specifiedUrls)
			{
				urlSpecified = true;
				// CheckOLHUrl appends candidates only when no candidate matches, so after a full
				// miss the list holds the candidates of every specified URL.
				if (CheckOLHUrl(knownUrls, urlmapping, specifiedUrl, candidates))
				{
					urlFound = true;
					break;
				}
			}

			if (!urlSpecified)
			{
				return;
			}

			Console.WriteLine(header);
			if (urlFound)
			{
				Console.WriteLine("   OK");
			}
			else
			{
				errorCount++;
				Console.WriteLine("   FAILED. Topic could not be found. I checked these candidates:");
				foreach (Tuple<string, bool> candidate in candidates)
				{
					Console.WriteLine("      {0} (urlmapping={1})", candidate.Item1, candidate.Item2);
				}
			}
		}

		/// <summary>
		/// Lowercases the URL and builds candidates: the URL itself, its elrevia.chm form, each
		/// mapping target and each target's elrevia.chm form. The bool marks those that came from
		/// the mapping. Distinct compares tuples by value, so if "foo.chm::/x.htm" maps to
		/// "elrevia.chm::/x.htm", the duplicate pair is kept once.
		/// </summary>
		static bool CheckOLHUrl(HashSet<string> knownUrls, Dictionary<string, List<string>> urlmapping, string specifiedUrl, List<Tuple<string, bool>> candidateUrls)
		{
			specifiedUrl = specifiedUrl.ToLowerInvariant();

			List<Tuple<string, bool>> candidates = new List<Tuple<string, bool>>();
			candidates.Add(new Tuple<string, bool>(specifiedUrl, false));
			candidates.Add(new Tuple<string, bool>(GetAlternativeOLHUrl(specifiedUrl), false));

			List<string> targets;
			// The lookup key is the lowercased URL, which matches the lowercased From values read
			// in CheckOLH.
			urlmapping.TryGetValue(specifiedUrl, out targets);
			if (targets != null)
			{
				candidates.AddRange(targets.Select(u => new Tuple<string, bool>(u, true)));
				candidates.AddRange(targets.Select(u => new Tuple<string, bool>(GetAlternativeOLHUrl(u), true)));
			}

			IEnumerable<Tuple<string, bool>> distinctCandidates = candidates.Distinct();
			bool bFound = distinctCandidates.Any(t => knownUrls.Contains(t.Item1));
			if (!bFound)
			{
				candidateUrls.AddRange(distinctCandidates);
			}
			return bFound;
		}

		/// <summary>
		/// Only the first "::/" splits the URL; for "a.chm::/b::/c" the file part is "b::/c".
		/// </summary>
		static string GetAlternativeOLHUrl(string url)
		{
			int nPos = url.IndexOf("::/");
			if (nPos < 0)
			{
				return null;
			}

			string stFile = url.Substring(nPos + 3);

			// Rewrites any topic URL onto the same file inside elrevia.chm. For example,
			// "foo.chm::/a/b.htm" becomes "elrevia.chm::/a/b.htm". A URL without "::/" yields
			// null, which then sits in the candidate list and never matches a known URL.
			return "elrevia.chm::/" + stFile;
		}

		/// <summary>
		/// Presets name to "guid (version)", so the caller has a label even when loading fails; it
		/// becomes "title (version)" once the plug-in information is found. The assembly comes from
		/// the plug-in's first type, resolved at exactly this version; any exception returns null.
		/// </summary>
		static Assembly LoadPlugIn(Guid plugInGuid, Version version, out string name)
		{
			// Guid.ToString() uses the default "D" format without braces, unlike the "B" format
			// used elsewhere in this class.
			name = string.Format("{0} ({1})", plugInGuid.ToString(), version);
			try
			{
				PlugInName plugInName = new PlugInName(plugInGuid, version);
				PlugInInformation plugInInfo = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(plugInName);
				name = string.Format("{0} ({1})", plugInInfo.Title, version);

				IEnumerable<TypeInformation> typeInfos = plugInInfo != null ? plugInInfo.TypeInfosFast : null;
				TypeInformation typeInfo = typeInfos != null ? typeInfos.FirstOrDefault() : null;
				// A plug-in that declares no types gives a null type, so the method returns null
				// and CheckOLH skips the plug-in.
				Type type = typeInfo != null ? ComponentManager.Singleton.InstanceFactory.GetPlugInType(typeInfo.TypeGuid, new ExactVersionConstraint(version), false) : null;

				return type != null ? type.Assembly : null;
			}
			catch
			{
				return null;
			}
		}

        #endregion
    }
}

/*
 * Runs inside a custom AppDomain that is set up from the command line, loads one plug-in assembly
 * and writes an XML report about it. The report covers the plug-in's identity and descriptive
 * attributes, its tagged types with API checksums, its related files, the tokenless and
 * strong-named assemblies it depends on, the log entries and the failed dependencies.
 * InitializeNewDomain points the domain's probing at the plug-in's folder. The public
 * DumpPlugInInfo then hooks the load and resolve events, loads the plug-in and hands it to the
 * private overload, which walks the references in two passes. Assemblies loaded meanwhile are
 * cached by full name in a dictionary that the load handler fills and the nested resolver reads
 * first. Plug-in framework attributes are recognized by type-name strings and read through
 * reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Xml;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>
    /// As an AppDomainManager, its InitializeNewDomain override receives the domain setup, so the
    /// probing settings made there shape every later load in the domain, including the plug-in load
    /// and the reference walks.
    /// </summary>
    public class InstallerAppDomainManager : AppDomainManager
    {
        /// <summary>
        /// IsNoFrameworkKeyToken compares reference tokens against these three arrays. A reference
        /// whose token equals any of them is treated as a framework reference and is not walked.
        /// </summary>
        static readonly byte[] PUBLIC_KEY_TOKEN_1 = new byte[]
            {(byte) 183, (byte) 122, (byte) 92, (byte) 86, (byte) 25, (byte) 52, (byte) 224, (byte) 137};

        static readonly byte[] PUBLIC_KEY_TOKEN_2 = new byte[]
            {(byte) 176, (byte) 63, (byte) 95, (byte) 127, (byte) 17, (byte) 213, (byte) 10, (byte) 58};

        static readonly byte[] PUBLIC_KEY_TOKEN_3 = new byte[]
            {(byte) 49, (byte) 191, (byte) 56, (byte) 86, (byte) 173, (byte) 54, (byte) 78, (byte) 53};

        /// <summary>
        /// Maps full display names to the assemblies loaded into this domain once OnAssemblyLoad is
        /// subscribed. The same instance is handed to each resolver, so a request for a name that
        /// is already loaded is answered here without touching disk. Entries are kept across calls
        /// of DumpPlugInInfo.
        /// </summary>
        internal readonly Dictionary<string, Assembly> _loadedAssemblies = new Dictionary<string, Assembly>();

        /// <summary>
        /// Answers AssemblyResolve requests in three steps: the shared load cache, then the
        /// domain's private bin path, then the probing path list built around the plug-in. Because
        /// BaseAssembly stays null until the plug-in itself is loaded, requests raised while the
        /// plug-in loads only get the first two steps.
        /// </summary>
        private class AssemblyReferenceResolver
        {
            private readonly string[] _gacSearchPathes;
            private readonly Dictionary<string, Assembly> _loadedAssemblies;
            /// <summary>
            /// Set by DumpPlugInInfo right after LoadFrom returns. Its location anchors the probing
            /// paths of the third step.
            /// </summary>
            internal Assembly BaseAssembly;

            internal AssemblyReferenceResolver(string[] gacSearchPathes, Dictionary<string, Assembly> loadedAssemblies)
            {
                _gacSearchPathes = gacSearchPathes;
                _loadedAssemblies = loadedAssemblies;
            }

            /// <summary>
            /// Returning null tells the runtime that this handler could not supply the assembly, so
            /// the load fails with the usual binding exception.
            /// </summary>
            internal Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
            {
                Assembly already;
                _loadedAssemblies.TryGetValue(args.Name, out already);
                if (already != null)
                    return already;

                // Any failure in this step, such as an unset private bin path making Path.Combine
                // throw, is swallowed so that the probing step still runs.
                try
                {
                    string stPath = AppDomain.CurrentDomain.SetupInformation.PrivateBinPath;
                    // The simple name is the text before the first comma, so the example name
                    // above becomes "Foo.dll" under the private bin path. This step loads whatever
                    // file is found there without comparing its full name to the request.
                    string stAssemblyFile = args.Name.Split(',')[0] + ".dll";
                    string stFullAssemblyName = Path.Combine(stPath, stAssemblyFile);
                    if (File.Exists(stFullAssemblyName))
                        return Assembly.LoadFile(stFullAssemblyName);
                }
                catch
                {
                }

                if (BaseAssembly != null)
                {
                    // Intentionally outside of the try-catch:
                    // if the containing assembly could be loaded, the referencing assembly should also be found;
                    // if not, we really want an exception, because this is likely a fatal error (wrong referenced version).
                    IList<string> possiblePathes = CreateProbingPathes(BaseAssembly, new AssemblyName(args.Name),
                        _gacSearchPathes);

                    // Paths are tried in the order CreateProbingPathes returns them. Unlike the
                    // bin-path step, a file is accepted only when its full name equals the request
                    // exactly, so a different version at one path is passed over and the next path
                    // is tried.
                    foreach (string stPath in possiblePathes)
                    {
                        try
                        {
                            // Load errors are ignored per path, so later candidates still get
                            // their chance.
                            if (File.Exists(stPath))
                            {
                                Assembly result = Assembly.LoadFile(stPath);
                                if (result.FullName == args.Name)
                                    return result;
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                return null;
            }
        }

        public InstallerAppDomainManager()
        {
        }

        /// <summary>
        /// Reads the subjects from the process command line, and without at least one the process
        /// ends with exit code 1. Otherwise the folder of the first subject becomes both the
        /// application base and the only private bin path. App-base probing and binding redirects
        /// are switched off, and "excludeAppBase" keeps probing to the private path, so
        /// dependencies bind from the plug-in's own folder as named in the reference.
        /// </summary>
        public override void InitializeNewDomain(AppDomainSetup appDomainInfo)
        {
            CommandLine commandLine = new CommandLine();
            if (commandLine.Subjects == null || commandLine.Subjects.Length < 1)
            {
                Environment.Exit(1);
                return;
            }

            appDomainInfo.ApplicationBase = Path.GetDirectoryName(commandLine.Subjects[0]);
            appDomainInfo.DisallowApplicationBaseProbing = true;
            appDomainInfo.DisallowBindingRedirects = true;
            appDomainInfo.PrivateBinPath = Path.GetDirectoryName(commandLine.Subjects[0]);
            appDomainInfo.PrivateBinPathProbe = "excludeAppBase";
        }

        /// <summary>
        /// Returns true once the report is fully written to stOutputFile. On any exception it
        /// writes the flattened exception chain to stExceptionFile and returns false, and the
        /// output file may then hold a partial report. Each gacSearchPath entry is combined with
        /// the plug-in's folder during probing. Both handlers are detached in finally, so a later
        /// call starts with a fresh resolver, while _loadedAssemblies keeps its entries.
        /// </summary>
        public bool DumpPlugInInfo(string stPlugInPath, string stCommonFolder, string stOutputFile, string stExceptionFile, string[] gacSearchPath, bool bDisableReferenceChecks = false)
        {
            AssemblyReferenceResolver referenceResolver = new AssemblyReferenceResolver(gacSearchPath, _loadedAssemblies);
            try
            {
                // The handlers are subscribed before LoadFrom, so dependencies triggered by the
                // load are both cached and resolved by them.
                AppDomain.CurrentDomain.AssemblyResolve += referenceResolver.OnAssemblyResolve;
                AppDomain.CurrentDomain.AssemblyLoad += OnAssemblyLoad;

                Assembly assembly = Assembly.LoadFrom(stPlugInPath);
                // Setting this only after the load means that resolve requests from here on can
                // also probe the plug-in's folder and the gacSearchPath folders.
                referenceResolver.BaseAssembly = assembly;

                using (XmlTextWriter writer = new XmlTextWriter(stOutputFile, null))
                {
                    writer.Formatting = Formatting.Indented;
                    // The using block disposes the writer before returning true, which flushes and
                    // closes the output file.
                    DumpPlugInInfo(assembly, writer, gacSearchPath, bDisableReferenceChecks);
                }

                return true;
            }
            catch (Exception ex)
            {
                // The exception text replaces any earlier content of stExceptionFile.
                using (StreamWriter errorStream = new StreamWriter(stExceptionFile))
                    errorStream.Write(GetExceptionText(ex));
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= referenceResolver.OnAssemblyResolve;
                AppDomain.CurrentDomain.AssemblyLoad -= OnAssemblyLoad;
            }

            return false;
        }

        /// <summary>
        /// Flattens an exception chain into text with one message per line. Each nesting level gets
        /// two more dashes of indent than the one before, and the loader exceptions of a
        /// ReflectionTypeLoadException are listed with "-&gt;" after the current indent. Example:
        /// outer "A" wrapping a ReflectionTypeLoadException "B" that has loader exception "C" gives
        /// the lines "A", "--B" and "---&gt;C". Trailing line breaks are trimmed.
        /// </summary>
        private static string GetExceptionText(Exception ex)
        {
            LStringBuilder text = new LStringBuilder();
            string indent = "";
            do
            {
                text.Append(indent);
                text.AppendLine(ex.Message);
                var typeLoadException = ex as ReflectionTypeLoadException;
                if (typeLoadException != null)
                {
                    foreach (Exception innerex in typeLoadException.LoaderExceptions)
                    {
                        text.Append(indent);
                        text.Append("->");
                        text.AppendLine(innerex.Message);
                    }
                }
                ex = ex.InnerException;
                indent += "--";
            } while (ex != null);
            return text.ToString().TrimEnd();
        }

        /// <summary>
        /// Keyed by full name, so a later load with the same full name replaces the earlier entry.
        /// </summary>
        void OnAssemblyLoad(Object sender, AssemblyLoadEventArgs args)
        {
            _loadedAssemblies[args.LoadedAssembly.FullName] = args.LoadedAssembly;
        }

        /// <summary>
        /// Writes the whole report for the already loaded plug-in in this order: identity,
        /// descriptive attributes, plug-in types, related files, interface components, GAC
        /// components, log entries and failed dependencies. Problems are gathered in logentries and
        /// lstExceptions during both walks and are only written at the end, after every analysis
        /// step has run.
        /// </summary>
        private static void DumpPlugInInfo(Assembly assembly, XmlWriter writer, string[] gacSearchPath, bool bDisableReferenceChecks)
        {
            LogEntryList logentries = new LogEntryList(bDisableReferenceChecks);

            // Holds failure causes keyed by assembly full name. A later failure for the same name
            // overwrites the earlier cause, so each name appears once under FailedDependencies.
            LDictionary<string, string> lstExceptions = new LDictionary<string, string>();
            // Holds the full names that disk probing missed but Assembly.Load still found. It
            // feeds the FoundInGac flag.
            HashSet<string> hsFoundInGacAssemblies = new HashSet<string>();

            Debug.Assert(assembly != null);
            Debug.Assert(writer != null);

            writer.WriteStartElement("PlugInInformation");

            writer.WriteElementString("AssemblyName", assembly.FullName);
            writer.WriteElementString("CodeBase", assembly.Location);

            // Passing false reads only the attributes declared on the assembly itself.
            object[] attributes = assembly.GetCustomAttributes(false);
            if (attributes != null)
                foreach (var attribute in attributes)
                {
                    if (attribute is AssemblyCompanyAttribute)
                        writer.WriteElementString("Company", ((AssemblyCompanyAttribute)attribute).Company);
                    else if (attribute is AssemblyCopyrightAttribute)
                        writer.WriteElementString("Copyright", ((AssemblyCopyrightAttribute)attribute).Copyright);
                    else if (attribute is AssemblyDescriptionAttribute)
                        writer.WriteElementString("Description", ((AssemblyDescriptionAttribute)attribute).Description);
                    else if (attribute is AssemblyProductAttribute)
                        writer.WriteElementString("Product", ((AssemblyProductAttribute)attribute).Product);
                    else if (attribute is AssemblyTitleAttribute)
                        writer.WriteElementString("Title", ((AssemblyTitleAttribute)attribute).Title);
                    else if (attribute is AssemblyTrademarkAttribute)
                        writer.WriteElementString("Trademark", ((AssemblyTrademarkAttribute)attribute).Trademark);
                    else
                    {
                        // Plug-in framework attributes are matched by full type-name string and
                        // read through their public getters, so no compile-time reference to the
                        // defining assembly is needed. When a getter is missing, the element is
                        // silently left out.
                        switch (attribute.GetType().FullName)
                        {
                            case "PELTELOR.ElreVia.Core.Components.PlugInGuidAttribute":
                                PropertyInfo piGuid = attribute.GetType().GetProperty("Guid");
                                MethodInfo miGuid = piGuid != null
                                    ? piGuid.GetGetMethod()
                                    : null;
                                if (miGuid != null)
                                {
                                    writer.WriteStartElement("Name");
                                    writer.WriteElementString("Guid", ((Guid)miGuid.Invoke(attribute, null)).ToString());
                                    writer.WriteElementString("Version", assembly.GetName(false).Version.ToString());
                                    writer.WriteEndElement();
                                }
                                break;
                            case "PELTELOR.ElreVia.Core.Components.PlugInKeyAttribute":
                                PropertyInfo piKey = attribute.GetType().GetProperty("Key");
                                MethodInfo miKey = piKey != null
                                    ? piKey.GetGetMethod()
                                    : null;
                                PropertyInfo piFlags = attribute.GetType().GetProperty("Flags");
                                MethodInfo miFlags = piFlags != null
                                    ? piFlags.GetGetMethod()
                                    : null;
                                // Both the Key and the Flags getter must exist. PlugInKeyFlag is
                                // written only when Flags returns an array, joined with ';', so
                                // {"a","b"} becomes "a;b".
                                if (miKey != null && miFlags != null)
                                {
                                    writer.WriteElementString("PlugInKey", (string)miKey.Invoke(attribute, null));
                                    string[] flags = (string[]) miFlags.Invoke(attribute, null);
                                    if (flags != null)
                                        writer.WriteElementString("PlugInKeyFlag", string.Join(";", flags));
                                }
                                break;
                            case "PELTELOR.ElreVia.Core.Licensing.LicenseProtectionAttribute":
                                PropertyInfo piData = attribute.GetType().GetProperty("Data");
                                MethodInfo miData = piData != null
                                    ? piData.GetGetMethod()
                                    : null;
                                if (miData != null)
                                {
                                    // The LicenseProtectionData element is written even when Data
                                    // returns null, and it is then empty.
                                    writer.WriteStartElement("LicenseProtectionData");
                                    string[] data = (string[])miData.Invoke(attribute, null);
                                    if (data != null)
                                        foreach (string d in data)
                                            writer.WriteElementString("Data", d);
                                    writer.WriteEndElement();
                                }
                                break;
                            case "PELTELOR.ElreVia.Core.Components.LicenseAgreementResourceNameAttribute":
                                PropertyInfo piResName = attribute.GetType().GetProperty("ResourceName");
                                MethodInfo miResName = piResName != null
                                    ? piResName.GetGetMethod()
                                    : null;
                                if (miResName != null)
                                    writer.WriteElementString("LicenseAgreementResourceName", (string)miResName.Invoke(attribute, null));
                                break;
                        }
                    }
                }

            // For the plug-in itself, DumpTypeInfo runs with bInterfaceComponent false, so only
            // types tagged with a non-empty type Guid are written. If GetTypes fails, for example
            // with a ReflectionTypeLoadException, all plug-in types are dropped and an error is
            // logged, but the TypeInfos element is still closed.
            writer.WriteStartElement("TypeInfos");
            try
            {
                foreach (Type type in assembly.GetTypes())
                    DumpTypeInfo(type, false, writer);
            }
            catch (Exception ex)
            {
                logentries.AddError(string.Format("Exception while loading type information of assembly '{0}': {1}", assembly.FullName, GetExceptionText(ex)));
            }
            writer.WriteEndElement();

            // With bRelatedFiles true, the attribute-declared additional files are listed too. The
            // returned set of full paths lets both walks recognize assemblies that are only listed
            // files.
            HashSet<string> assemblyBasedFiles = PrintRelatedFiles(writer, assembly, logentries, true);

            // The walk starts at the plug-in's direct references.
            List<AssemblyName> assembliesToProcess = new List<AssemblyName>(assembly.GetReferencedAssemblies());

            // first resolve all interface components (first recurse all referenced assemblies)
            Dictionary<AssemblyName, Assembly> interfaceComponents = new Dictionary<AssemblyName, Assembly>(new AssemblyNameEqualityComparer());
            // Collects strong-named references whose token is not one of the three stored tokens.
            // They are not loaded here but probed on disk in the second walk, and duplicates are
            // filtered there.
            List<AssemblyName> knownInterfaceComponents = new List<AssemblyName>();

            // The list works as a FIFO queue: taking index 0 and appending at the end gives
            // breadth-first order. Names already in interfaceComponents are skipped, which stops
            // reference cycles.
            while (assembliesToProcess.Count > 0)
            {
                AssemblyName candidate = assembliesToProcess[0];
                assembliesToProcess.RemoveAt(0);
                if (interfaceComponents.ContainsKey(candidate))
                    continue;

                try
                {
                    byte[] pkt = candidate.GetPublicKeyToken();
                    if (pkt == null || pkt.Length == 0)
                    {
                        // might be an assembly of this plugin folder (or a graphic version)
                        // try to load it and look further
                        Assembly assemblyResolved = Assembly.Load(candidate);
                        if (assemblyBasedFiles.Contains(assemblyResolved.Location))
                        {
                            // was a graphical assembly -> do not process its references and do not store it as component
                            continue;
                        }
                        // Replaces the requested name with the loaded assembly's own name, so the
                        // dictionary key and the reported Name show the version that was actually
                        // loaded.
                        candidate = assemblyResolved.GetName();

                        // was a related file -> check it and append it
                        if (assemblyResolved.FullName == assembly.FullName)
                        {
                            // was the base assembly -> continue
                            continue;
                        }

                        // A tokenless reference that carries PlugInGuidAttribute is itself a
                        // plug-in. It is reported as a reference problem but still recorded and
                        // walked.
                        object[] plugInAttributes = assemblyResolved.GetCustomAttributes(false);
                        if (plugInAttributes != null)
                        {
                            foreach (object attribute in plugInAttributes)
                            {
                                if (attribute.GetType().FullName == "PELTELOR.ElreVia.Core.Components.PlugInGuidAttribute")
                                    logentries.AddReferenceCheckProblem(string.Format("Plug-in component '{0}' is directly referenced. This is not allowed!", assemblyResolved.FullName));
                            }
                        }

                        // CodeBase is set to the loaded file's location, so the stored name points
                        // at the file that was actually used.
                        candidate.CodeBase = assemblyResolved.Location;

                        interfaceComponents[candidate] = assemblyResolved;
                        // Every reference of the component is queued, framework ones included, and
                        // those are dropped silently when dequeued because their token matches a
                        // stored one. Strong-named non-framework references are flagged here and,
                        // once dequeued, land in knownInterfaceComponents.
                        foreach (AssemblyName inner in assemblyResolved.GetReferencedAssemblies())
                        {
                            byte[] pkti = inner.GetPublicKeyToken();
                            if (pkti != null && pkti.Length > 0 && IsNoFrameworkKeyToken(pkti))
                            {
                                logentries.AddReferenceCheckProblem(string.Format("Interface component '{0}' references strong named assembly '{1}'. This is not allowed!", candidate.FullName, inner.FullName));
                            }
                            assembliesToProcess.Add(inner);
                        }
                    }
                    else if (IsNoFrameworkKeyToken(pkt))
                    {
                        // Reaching this branch needs a non-empty token that matches none of the
                        // three stored tokens.
                        knownInterfaceComponents.Add(candidate);
                    }
                    // else => reference to .net framework assemblies -> skip
                }
                catch (FormatException)
                {
                    // Note: This is no problem, because all .NET Framework assemblies have a key token of length 32 that is not nibble encoded
                    //  In all known cases, the exception was just thrown because the key token was no hex value.
                    // Because of performance reasons, the FormatException is not rethrown 
                }
                catch (Exception ex)
                {
                    // Any other failure, such as a tokenless reference that cannot be loaded, is
                    // logged as a reference problem and recorded as a failed dependency. The walk
                    // then goes on with the next name.
                    string stError = GetExceptionText(ex);
                    logentries.AddReferenceCheckProblem(string.Format("Exception while loading assembly '{0}': '{1}'", candidate.FullName, stError));

                    lstExceptions[candidate.FullName] = stError;
                }
            }

            // now walk the building block recursion
            writer.WriteStartElement("InterfaceComponents");
            // Each interface component gets its name, its location, the runtime version it targets
            // (ImageRuntimeVersion, such as "v4.0.30319"), all its types with checksums, and its
            // related files.
            foreach (var pair in interfaceComponents)
            {
                writer.WriteStartElement("InterfaceComponent");

                writer.WriteElementString("Name", pair.Key.FullName);
                writer.WriteElementString("Codebase", pair.Value.Location);
                writer.WriteElementString("RuntimeVersion", pair.Value.ImageRuntimeVersion);

                writer.WriteStartElement("TypeInfos");
                try
                {
                    foreach (Type type in pair.Value.GetTypes())
                    {
                        // Each type has its own try, so one failing type only loses its own entry.
                        // Its message also becomes the component's failed-dependency cause.
                        try
                        {
                            DumpTypeInfo(type, true, writer);
                        }
                        catch (Exception ex)
                        {
                            logentries.AddError(string.Format("Exception while dumping type info of type '{0}': '{1}'", type.AssemblyQualifiedName, ex.Message));
                            lstExceptions[pair.Key.FullName] = ex.Message;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // This outer catch covers GetTypes itself failing, in which case no type of
                    // the component is listed.
                    string s = GetExceptionText(ex);
                    logentries.AddError(string.Format("Exception while dumping type info of assembly '{0}': '{1}'", pair.Key.FullName, s));
                    lstExceptions[pair.Key.FullName] = s;
                }
                writer.WriteEndElement();

                // With bRelatedFiles false, only module files, linked resources and satellite
                // assemblies are listed.
                PrintRelatedFiles(writer, pair.Value, logentries, false);

                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            // recurse GAC assemblies and resolve building blocks that the plugin knows as .net framework refs
            Dictionary<AssemblyName, Assembly> gacAssemblies = new Dictionary<AssemblyName, Assembly>(new AssemblyNameEqualityComparer());
            // The last element is taken first, so this walk is depth-first. Names already resolved
            // into gacAssemblies are skipped.
            while (knownInterfaceComponents.Count > 0)
            {
                AssemblyName candidate = knownInterfaceComponents[knownInterfaceComponents.Count - 1];
                knownInterfaceComponents.RemoveAt(knownInterfaceComponents.Count - 1);

                if (gacAssemblies.ContainsKey(candidate))
                    continue;

                // This is the same candidate list that the resolver's third step uses.
                IList<string> pathes = CreateProbingPathes(assembly, candidate, gacSearchPath);

                Assembly found = null;
                foreach (string alternative in pathes)
                {
                    if (File.Exists(alternative))
                    {
                        try
                        {
                            // ReflectionOnlyLoadFrom reads metadata without running code. A result
                            // counts only when its full name equals the candidate and its Location
                            // equals the probed path. A Location mismatch is logged as a warning
                            // and the next path is tried.
                            Assembly candidateAssembly = Assembly.ReflectionOnlyLoadFrom(alternative);
                            if (candidateAssembly.FullName == candidate.FullName)
                            {
                                if (alternative != candidateAssembly.Location)
                                {
                                    logentries.AddWarning(string.Format("Location mismatch {0} vs. {1} while probing for GAC assembly {2}", alternative, candidateAssembly.Location, candidate.FullName));
                                    continue;
                                }
                                found = candidateAssembly;
                                break;
                            }
                            else
                                logentries.AddWarning(string.Format("Skipped mismatching assembly {0} at location {1} while probing for GAC assembly {2}", candidateAssembly.FullName, alternative, candidate.FullName));
                        }
                        catch (Exception ex)
                        {
                            // An exception at one path is only a warning, and probing goes on with
                            // the remaining paths.
                            string stInfo = GetExceptionText(ex);
                            logentries.AddWarning(string.Format("Exception while probing assembly at {0} for GAC assembly {1}: {2}", alternative, candidate.FullName, stInfo));
                            found = null;
                        }
                    }
                }

                // When nothing on disk matched, normal binding by full name is tried, which
                // includes the Global Assembly Cache. Success gives a warning and FoundInGac True,
                // while failure gives a reference problem. Either way the name goes into
                // FailedDependencies and never into gacAssemblies, so its references are not
                // walked and it gets no GacComponent entry.
                if (found == null)
                {
                    string warning = string.Format("Did not find any matching assembly in the search path while searching for {0}.", candidate.FullName);
                    try
                    {
                        found = Assembly.Load(candidate.FullName);
                        warning += string.Format(" However, the Assembly was found in the Global Assembly Cache.");
                        hsFoundInGacAssemblies.Add(candidate.FullName);

                        logentries.AddWarning(warning);
                    }
                    catch
                    {
                        logentries.AddReferenceCheckProblem(warning);
                    }

                    lstExceptions[candidate.FullName] = warning;
                    continue;
                }

                // Assemblies that are files listed by the plug-in's additional references are
                // neither walked nor reported. For any other assembly, its strong-named
                // non-framework references are pushed for probing.
                if (!assemblyBasedFiles.Contains(found.Location))
                {
                    foreach (AssemblyName inner in found.GetReferencedAssemblies())
                    {
                        if (gacAssemblies.ContainsKey(inner))
                            continue;

                        byte[] pkt = inner.GetPublicKeyToken();
                        if (pkt != null && pkt.Length > 0 && IsNoFrameworkKeyToken(pkt))
                            knownInterfaceComponents.Add(inner);
                    }

                    // The assembly is recorded under the requested name, which probing has matched
                    // exactly.
                    gacAssemblies[candidate] = found;
                }
            }

            // Each GAC component gets its name, its probed location and its related files.
            writer.WriteStartElement("GacComponents");
            foreach (var pair in gacAssemblies)
            {
                writer.WriteStartElement("GacComponent");

                writer.WriteElementString("Name", pair.Key.FullName);
                writer.WriteElementString("Codebase", pair.Value.Location);

                PrintRelatedFiles(writer, pair.Value, logentries, false);

                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            // write out all the generated log entries
            writer.WriteStartElement("LogEntries");
            // Each entry becomes a LogEntry element, with the entry's type name as the type
            // attribute and its text as content.
            foreach (LogEntry le in logentries)
            {
                writer.WriteStartElement("LogEntry");
                writer.WriteAttributeString("type", le.Type.ToString());
                writer.WriteString(le.Text);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            // write out all the exceptions that may have occurred while analyzing stuff.
            writer.WriteStartElement("FailedDependencies");
            foreach (KeyValuePair<string, string> pair in lstExceptions)
            {
                writer.WriteStartElement("FailedDependency");

                writer.WriteElementString("Name", pair.Key);
                writer.WriteElementString("Cause", pair.Value);
                // bool.ToString writes "True" or "False".
                writer.WriteElementString("FoundInGac", hsFoundInGacAssemblies.Contains(pair.Key).ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one RelatedFiles element for the files beside the assembly that belong to it:
        /// attribute-declared additional files (only when bRelatedFiles is true), extra module
        /// files, linked resources and satellite assemblies. Names are written relative to the
        /// assembly's folder. Returns the full paths of the attribute-declared files, which is an
        /// empty set when bRelatedFiles is false. The set ignores case when comparing.
        /// </summary>
        private static HashSet<string> PrintRelatedFiles(XmlWriter writer, Assembly assembly, LogEntryList logentries, bool bRelatedFiles)
        {
            string fileBasePath = Path.GetDirectoryName(assembly.Location);

            writer.WriteStartElement("RelatedFiles");

            HashSet<string> writtenList = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            if (bRelatedFiles)
            {
                object[] attributes = assembly.GetCustomAttributes(false);
                foreach (var o in attributes)
                {
                    try
                    {
                        // The matching attribute is read through dynamic, so ReferencedFiles,
                        // UsePatternMatching and Optional are bound at run time. A missing
                        // property throws, and the outer catch for this attribute logs it.
                        if (o.GetType().FullName != "PELTELOR.ElreVia.Core.Components.AdditionalFileReferencesAttribute")
                            continue;
                        dynamic attribute = o;

                        IList<string> relatedFiles = attribute.ReferencedFiles;
                        bool useWildCards = attribute.UsePatternMatching;
                        bool optional = attribute.Optional;
                        foreach (string filename in relatedFiles)
                        {
                            try
                            {
                                // Listed names must resolve against the assembly's folder, so
                                // rooted names are logged as errors and skipped.
                                if (Path.IsPathRooted(filename))
                                {
                                    logentries.AddError(string.Format("While checking the additional references for Assembly {0}, the absolute path '{1}' was found, only relative pathes are allowed.", assembly.Location, filename));
                                    continue;
                                }
                                if (useWildCards)
                                {
                                    IList<string> found = GetFilesRecursively(fileBasePath, filename);

                                    foreach (string s in found)
                                    {
                                        writtenList.Add(s);

                                        string stRelatedFile = GetRelativePath(fileBasePath, s);
                                        writer.WriteElementString("LinkedResource", stRelatedFile);
                                    }

                                    // An empty match is an error only when the reference is not
                                    // optional.
                                    if (found.Count == 0 && !optional)
                                    {
                                        logentries.AddError(string.Format("While checking the additional references for Assembly {0}, the wildcard '{1}' did not match any files.", assembly.Location, filename));
                                    }
                                }
                                else
                                {
                                    string fullPath = Path.Combine(fileBasePath, filename);
                                    if (File.Exists(fullPath))
                                    {
                                        writtenList.Add(fullPath);

                                        // The name is written as given, while the set receives the
                                        // combined full path.
                                        writer.WriteElementString("LinkedResource", filename);
                                    }
                                    else if (!optional)
                                    {
                                        logentries.AddError(string.Format("While checking the additional references for Assembly {0}, the reference '{1}' was not found at '{2}'.", assembly.Location, filename, fullPath));
                                        continue;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                logentries.AddError(string.Format("Exception {0} while trying to check additional reference '{1}' of assembly '{2}'", ex.Message, filename, assembly.Location));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        logentries.AddError(string.Format("Exception {0} while trying to check additional references of {1}", ex.Message, assembly.Location));
                    }
                }
            }

            // GetModules(true) also returns resource modules. The manifest module, whose path
            // equals Location, and files that are already listed are skipped, and every other
            // module file is written relative to the folder.
            foreach (Module submodule in assembly.GetModules(true))
            {
                if (submodule.FullyQualifiedName == assembly.Location || writtenList.Contains(submodule.FullyQualifiedName))
                    continue;

                string stRelatedFile = GetRelativePath(fileBasePath, submodule.FullyQualifiedName);
                writer.WriteElementString("ModuleFile", stRelatedFile);
            }

            // Embedded resources live inside the assembly file and are skipped. The remaining
            // resources are linked files, written by their FileName unless they are already
            // listed.
            foreach (string stResource in assembly.GetManifestResourceNames())
            {
                ManifestResourceInfo info = assembly.GetManifestResourceInfo(stResource);
                if (info.ResourceLocation.HasFlag(ResourceLocation.Embedded) ||
                    writtenList.Contains(Path.Combine(fileBasePath, info.FileName)))
                    continue;

                string stRelatedFile = info.FileName;
                writer.WriteElementString("LinkedResource", stRelatedFile);
            }

            // For every known culture with a non-empty name (the invariant culture's name is
            // empty), checks <folder>\<culture>\<name>.resources.dll, so Plugin.dll is looked for
            // as "de\Plugin.resources.dll". A file is listed only when the reflection-only load
            // succeeds, and load failures become warnings.
            CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);
            string stSatelliteFileName = Path.ChangeExtension(Path.GetFileName(assembly.Location), ".resources.dll");
            foreach (CultureInfo culture in cultures)
            {
                if (string.IsNullOrEmpty(culture.Name))
                    continue;

                string stFile = Path.Combine(fileBasePath, culture.Name, stSatelliteFileName);
                if (File.Exists(stFile))
                {
                    try
                    {
                        Assembly resources = Assembly.ReflectionOnlyLoadFrom(stFile);
                        string stRelatedFile = GetRelativePath(fileBasePath, resources.Location);
                        writer.WriteElementString("SatelliteAssembly", stRelatedFile);
                    }
                    catch (Exception ex)
                    {
                        logentries.AddWarning(string.Format("Exception {0} while trying to load satellite assembly {1}", ex.Message, stFile));
                    }
                }
            }

            writer.WriteEndElement();

            return writtenList;
        }

        private static IList<string> GetFilesRecursively(string stBaseDir, string referencedFile)
        {
            string[] patternParts = referencedFile.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (patternParts.Length == 0)
                return new string[0];

            LList<string> result = new LList<string>();
            GetFilesRecursively(stBaseDir, patternParts, 0, result);
            return result;
        }

        /// <summary>
        /// level indexes the pattern part for stBaseDir. The last part selects files, and any
        /// earlier part selects folders to recurse into with the next part. For "**", each matched
        /// folder is also searched again with the same part, so "**" spans one or more folder
        /// levels.
        /// </summary>
        private static void GetFilesRecursively(string stBaseDir, string[] patternParts, int level, LList<string> result)
        {
            int checkLevel = level + 1;
            string pattern = patternParts[level];
            if (checkLevel == patternParts.Length)
            {
                string[] files = Directory.GetFiles(stBaseDir, pattern, SearchOption.TopDirectoryOnly);
                result.AddRange(files);
            }
            else
            {
                string[] dirs = Directory.GetDirectories(stBaseDir, pattern, SearchOption.TopDirectoryOnly);
                foreach (string dir in dirs)
                {
                    string subDir = Path.Combine(stBaseDir, dir);
                    GetFilesRecursively(subDir, patternParts, checkLevel, result);
                    if (pattern == "**")
                        GetFilesRecursively(subDir, patternParts, level, result);
                }
            }
        }

        /// <summary>
        /// Builds the candidate file paths in the order they are tried: the plug-in folder, a
        /// Name\Version subfolder there, a fixed "GAC Binaries" folder four levels up, then the
        /// plain and the versioned layout under each gacSearchPath entry. GetFullPath normalizes
        /// every entry so it can be compared to Assembly.Location as a string.
        /// </summary>
        private static IList<string> CreateProbingPathes(Assembly baseAssembly, AssemblyName candidate, string[] gacSearchPath)
        {
            // generate a list of places, where the candidate should be, in order of decreasing probability
            List<string> result = new List<string>(3 /* fixed probing pathes */ 
                + 2 * /* *.dll and *.exe */ (gacSearchPath == null ? 0 : gacSearchPath.Length));
            string basePath = Path.GetDirectoryName(baseAssembly.Location);
            string file = candidate.Name + ".dll";
            string gacFile = Path.Combine(candidate.Name, candidate.Version.ToString(), file);
            // add the probing pathes for all file extensions
            result.Add(Path.GetFullPath(Path.Combine(basePath, file)));
            result.Add(Path.GetFullPath(Path.Combine(basePath, gacFile)));
            // hardcoded fixed probing path as fall back in case finding the assembly fails
            result.Add(Path.GetFullPath(Path.Combine(basePath, @"..\..\..\..\GAC Binaries\", gacFile)));
            if (gacSearchPath != null)
            {
                foreach (string searchPath in gacSearchPath)
                {
                    result.Add(Path.GetFullPath(Path.Combine(basePath, searchPath, file)));
                    result.Add(Path.GetFullPath(Path.Combine(basePath, searchPath, gacFile)));
                }
            }

            return result;
        }

        /// <summary>
        /// Example: root C:\p and full path C:\p\res\x.png give "res\x.png", where the +1 drops the
        /// separator. A full path that does not start with the root throws
        /// InvalidOperationException, which callers catch and log.
        /// </summary>
        private static string GetRelativePath(string stRootPath, string stFullPath)
        {
            if (!stFullPath.StartsWith(stRootPath))
                throw new InvalidOperationException(string.Format("Relative path calculation: {0} is no subpath of {1}", stFullPath, stRootPath));
            else
                return stFullPath.Substring(stRootPath.Length + 1);
        }

        /// <summary>
        /// Returns true when the token equals none of the three stored tokens.
        /// </summary>
        private static bool IsNoFrameworkKeyToken(byte[] pkt)
        {
            return
                !ArrayHelper.Equals(pkt, PUBLIC_KEY_TOKEN_1) &&
                !ArrayHelper.Equals(pkt, PUBLIC_KEY_TOKEN_2) &&
                !ArrayHelper.Equals(pkt, PUBLIC_KEY_TOKEN_3);
        }

        /// <summary>
        /// Writes one TypeInformation element. The type Guid and the system interface name are read
        /// from attributes matched by type-name string. For plug-in types, untagged types are
        /// skipped. Interface-component types are always written, with Guid.Empty when untagged,
        /// plus a kind-specific checksum or the released enum members, and then ItfTypes lists
        /// every interface reachable from the type.
        /// </summary>
        private static void DumpTypeInfo(Type type, bool bInterfaceComponent, XmlWriter writer)
        {
            Debug.Assert(type != null);
            Debug.Assert(writer != null);

            Guid typeGuid = Guid.Empty;
            string stSystemItf = null;

            object[] attributes = type.GetCustomAttributes(false);
            if (attributes != null)
                foreach (var attribute in attributes)
                {
                    switch (attribute.GetType().FullName)
                    {
                        case "PELTELOR.ElreVia.Core.Components.TypeGuidAttribute":
                            PropertyInfo piGuid = attribute.GetType().GetProperty("Guid");
                            MethodInfo miGuid = piGuid != null
                                ? piGuid.GetGetMethod()
                                : null;
                            if (miGuid != null)
                                typeGuid = (Guid)miGuid.Invoke(attribute, null);
                            break;
                        case "PELTELOR.ElreVia.Core.Components.SystemInterfaceAttribute":
                            PropertyInfo piItf = attribute.GetType().GetProperty("SystemItf");
                            MethodInfo miItf = piItf != null
                                ? piItf.GetGetMethod()
                                : null;
                            if (miItf != null)
                                stSystemItf = (string)miItf.Invoke(attribute, null);
                            break;
                        // For an unrelated attribute, continue has the same effect as break.
                        default:
                            continue;
                    }
                }

            if (typeGuid == Guid.Empty &&
                !bInterfaceComponent)
                // do not store type if it is not guid tagged and not a inteface component
                return;

            writer.WriteStartElement("TypeInformation");
            writer.WriteElementString("TypeGuid", typeGuid.ToString());
            writer.WriteElementString("TypeName", type.FullName);
            if (stSystemItf != null)
                writer.WriteElementString("SystemItf", stSystemItf);

            // The branches run in this order: interface, delegate, class or struct, enum. Enums
            // fail both IsClass and IsStruct, so they reach the last branch.
            if (bInterfaceComponent)
            {
                if (type.IsInterface)
                {
                    try
                    {
                        int? itfChecksum = CalculateItfChecksum(type);
                        if (itfChecksum != null)
                        {
                            writer.WriteStartElement("Checksum");
                            writer.WriteAttributeString("kind", "Interface");
                            writer.WriteString(itfChecksum.Value.ToString(CultureInfo.InvariantCulture));
                            writer.WriteEndElement();
                        }
                    }
                    catch
                    {
                        // Closing TypeInformation before the rethrow keeps the XML nesting
                        // balanced when the caller's per-type catch swallows the error and goes on
                        // with the next type.
                        writer.WriteEndElement();
                        throw;
                    }
                }
                else if (typeof(Delegate).IsAssignableFrom(type))
                {
                    try
                    {
                        int? delegateChecksum = CalculateDelegateChecksum(type);
                        if (delegateChecksum != null)
                        {
                            writer.WriteStartElement("Checksum");
                            writer.WriteAttributeString("kind", "Delegate");
                            writer.WriteString(delegateChecksum.Value.ToString(CultureInfo.InvariantCulture));
                            writer.WriteEndElement();
                        }
                    }
                    catch
                    {
                        writer.WriteEndElement();
                        throw;
                    }
                }
                else if (type.IsClass || IsStruct(type))
                {
                    try
                    {
                        string[] classChecksums = CalculateClassChecksum(type);
                        if (classChecksums != null)
                        {
                            writer.WriteStartElement("Checksum");
                            writer.WriteAttributeString("kind", "Class");
                            writer.WriteString(string.Join(";", classChecksums));
                            writer.WriteEndElement();
                        }
                    }
                    catch
                    {
                        writer.WriteEndElement();
                        throw;
                    }
                }
                else if (type.IsEnum)
                {
                    // Only members tagged with ReleasedEnumMemberAttribute are listed. Value is
                    // the raw underlying constant, so a member declared as 3 is written as "3".
                    writer.WriteStartElement("ReleasedEnumMembers");

                    string[] enumMembers = type.GetEnumNames();
                    foreach (var member in enumMembers)
                    {
                        FieldInfo member1 = type.GetField(member);
                        if (IsEnumMemberReleased(member1))
                        {
                            object memberValue = member1.GetRawConstantValue();
                            writer.WriteStartElement("EnumMember");
                            writer.WriteAttributeString("Name", member);
                            writer.WriteAttributeString("Value", memberValue.ToString());
                            writer.WriteEndElement();
                        }
                    }

                    writer.WriteEndElement();
                }
            }


            // A depth-first walk over the base-class chain and every interface found along it. ifs
            // serves as a set, so each interface is pushed and written only once.
            writer.WriteStartElement("ItfTypes");
            Dictionary<string, object> ifs = new Dictionary<string, object>();
            Stack<Type> todo = new Stack<Type>();
            todo.Push(type);
            while (todo.Count > 0)
            {
                Type visit = todo.Pop();
                if (visit.BaseType != null)
                    todo.Push(visit.BaseType);
                Type[] interfaces;
                interfaces = visit.GetInterfaces();
                foreach (Type i in interfaces)
                {
                    // FullName can be null, for example for generic types built from open type
                    // parameters, hence the namespace-and-name fallback.
                    string fullName = i.FullName ?? string.Format("{0}.{1}", i.Namespace, i.Name);
                    if (ifs.ContainsKey(fullName))
                        continue;
                    ifs[fullName] = null;
                    todo.Push(i);
                }
            }

            foreach (var itf in ifs.Keys)
            {
                writer.WriteElementString("ItfType", itf);
            }

            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// Hashes the shape of a released interface. Each inherited interface and each public
        /// member is rendered as one line, the lines are sorted and joined, and the text is hashed
        /// with string.GetHashCode. Sorting makes the result independent of reflection order, while
        /// adding, removing or renaming a member or parameter changes the text. Returns null for a
        /// type that is not an interface or not tagged as released, and no Checksum element is then
        /// written.
        /// </summary>
        private static int? CalculateItfChecksum(Type type)
        {
            Debug.Assert(type != null);

            if (!type.IsInterface)
                return null;

            if (!IsItfReleased(type))
                return null;

            List<string> list = new List<string>();
            Type[] itfTypes = type.GetInterfaces();
            MemberInfo[] memberInfos = type.GetMembers();

            if (itfTypes != null)
            {
                foreach (Type t in itfTypes)
                    list.Add(string.Format("interface: {0}", t.ToString()));
            }

            if (memberInfos != null)
            {
                foreach (MemberInfo t in memberInfos)
                    list.Add(string.Format("member: {0}", GetMemberString(t)));
            }

            list.Sort();
            StringBuilder sb = new StringBuilder();
            foreach (string s in list)
                sb.AppendLine(s);

            return sb.ToString().GetHashCode();
        }

        private static int? CalculateDelegateChecksum(Type type)
        {
            Debug.Assert(type != null);

            if (!typeof(Delegate).IsAssignableFrom(type))
                return null;

            if (!IsDelegateReleased(type))
                return null;

            // Only the Invoke signature counts. Its ToString includes the return and parameter
            // types, and GetMemberString adds the parameter names.
            MethodInfo invokeInfo = type.GetMethod("Invoke");
            string stInfo = GetMemberString(invokeInfo);

            return stInfo.GetHashCode();
        }

        /// <summary>
        /// Returns one line per public member, gathered from the type and from every base type up
        /// to System.Object. The set drops the duplicates that arise because GetMembers already
        /// includes inherited public members. The caller joins the lines with ';'. Returns null
        /// when the type is neither class nor struct, or is not tagged as released.
        /// </summary>
        private static string[] CalculateClassChecksum(Type type)
        {
            Debug.Assert(type != null);

            if (!type.IsClass && !IsStruct(type))
            {
                return null;
            }

            if (!IsClassReleased(type))
                return null;

            LHashSet<string> result = new LHashSet<string>();
            for (Type current = type; current != null; current = current.BaseType)
            {
                MemberInfo[] memberInfos = current.GetMembers();
                if (memberInfos != null)
                {
                    foreach (MemberInfo t in memberInfos)
                        result.Add(string.Format("member: {0}", GetMemberString(t)));
                }
            }

            string[] final = new string[result.Count];
            result.CopyTo(final);
            return final;
        }

        /// <summary>
        /// Examples: DateTime gives true, Int32 is primitive and gives false, and any enum gives
        /// false.
        /// </summary>
        private static bool IsStruct(Type type)
        {
            return type.IsValueType && !type.IsEnum && !type.IsPrimitive;
        }

        /// <summary>
        /// Appends each parameter's name, plus its optional and default-value markers, to
        /// member.ToString(). Example: a method printed as "Void Foo(Int32)" with parameter x
        /// becomes "Void Foo(Int32), x". Parameter names therefore take part in every checksum
        /// built from this text.
        /// </summary>
        private static string GetMemberString(MemberInfo member)
        {
            ParameterInfo[] args;
            if (member is ConstructorInfo)
                args = ((ConstructorInfo)member).GetParameters();
            else if (member is MethodInfo)
                args = ((MethodInfo)member).GetParameters();
            else if (member is PropertyInfo)
                args = ((PropertyInfo)member).GetIndexParameters();
            else
                args = null;

            StringBuilder resultList = new StringBuilder(member.ToString());
            if (args != null && args.Length > 0)
            {
                foreach (ParameterInfo info in args)
                {
                    resultList.Append(", ");
                    resultList.Append(info.Name);

                    // The marker is added only when reflection reports an OptionalAttribute on the
                    // parameter.
                    object[] attribs = info.GetCustomAttributes(typeof(OptionalAttribute), false);
                    bool isOptional = attribs != null && attribs.Length > 0;
                    if (isOptional)
                        resultList.Append(" [Optional]");

                    attribs = info.GetCustomAttributes(typeof(DefaultParameterValueAttribute), false);
                    var defValAttrib = attribs != null && attribs.Length > 0
                        ? attribs[0] as DefaultParameterValueAttribute
                        : null;
                    if (defValAttrib != null)
                    {
                        resultList.Append(" [DefaultParameterValue=");
                        // A null default is written as the text "null".
                        resultList.Append(defValAttrib.Value != null ? defValAttrib.Value.ToString() : "null");
                        resultList.Append("]");
                    }
                }
            }

            return resultList.ToString();
        }

        /// <summary>
        /// This check and the other three Released checks accept only an attribute declared on the
        /// member itself, matched by full type-name string. Passing false means that a base class's
        /// tag does not count.
        /// </summary>
        private static bool IsItfReleased(Type type)
        {
            Debug.Assert(type != null);

            object[] attributes = type.GetCustomAttributes(false);
            if (attributes != null)
                foreach (var attribute in attributes)
                {
                    if (attribute.GetType().FullName == "PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute")
                        return true;
                }

            return false;
        }

        private static bool IsDelegateReleased(Type type)
        {
            Debug.Assert(type != null);

            object[] attributes = type.GetCustomAttributes(false);
            if (attributes != null)
                foreach (var attribute in attributes)
                {
                    if (attribute.GetType().FullName == "PELTELOR.ElreVia.Core.Components.ReleasedDelegateAttribute")
                        return true;
                }

            return false;
        }

        private static bool IsClassReleased(Type type)
        {
            Debug.Assert(type != null);

            object[] attributes = type.GetCustomAttributes(false);
            if (attributes != null)
                foreach (var attribute in attributes)
                {
                    if (attribute.GetType().FullName == "PELTELOR.ElreVia.Core.Components.ReleasedClassAttribute")
                        return true;
                }

            return false;
        }

        /// <summary>
        /// This check runs on the enum field, so each member must be tagged on its own.
        /// </summary>
        private static bool IsEnumMemberReleased(FieldInfo fieldInfo)
        {
            Debug.Assert(fieldInfo != null);

            object[] attributes = fieldInfo.GetCustomAttributes(false);
            if (attributes != null)
                foreach (var attribute in attributes)
                {
                    if (attribute.GetType().FullName == "PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute")
                        return true;
                }

            return false;
        }
    }
}

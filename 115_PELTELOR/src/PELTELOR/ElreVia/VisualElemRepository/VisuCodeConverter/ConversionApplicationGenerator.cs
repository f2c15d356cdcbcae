/*
 * Turns a set of installable visual elements into generated Java and/or C# output by building a
 * temporary object tree in the primary project and running the conversion service on it. Generate
 * drives the flow. CreateObjectTree adds a converter device with an application, loads or copies
 * libraries, and writes an implicit PLC_PRG program whose variables and published-function checks
 * come from the elements. Then one Execute call runs per requested language, results are
 * optionally copied into the profile folder through the undo manager, and converter messages are
 * summarized. The dictionaries filled while building the tree feed each ConversionConfiguration,
 * so the tree must exist before any conversion runs. CreatePublicElementInterface is a separate
 * entry that only produces element interface text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.IO.Compression;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.POUImage;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.IECCodeConverter;
using PELTELOR.ElreVia.RepositoryElementsResolver;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.TextDocument;


namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter
{
    /// <summary>
    /// Holds per-run state: _flags is assigned at the start of Generate and read through
    /// GenerateExtension by the tree-building helpers; before that assignment it is zero and
    /// GenerateExtension reads false.
    /// </summary>
    internal sealed class ConversionApplicationGenerator
    {
        /// <summary>
        /// Used both as the name of the implicit program POU created in the conversion application
        /// and as the program name passed to every Execute call, so both uses stay in step.
        /// </summary>
        private static readonly string PROGRAM_NAME = "PLC_PRG";

        // Flags for engineering features:
        private PELTELOR.ElreVia.IECCodeConverter.ConversionFlags _flags; // See CreateObjectTree and ConversionApplicationGenerator.Generate.

        /// <summary>
        /// True when the GenerateExtension bit is set in _flags. This switches the tree builder to
        /// extension mode, where element-specific assemblies, input variables and the dummy
        /// declarations are skipped and the program body becomes ";".
        /// </summary>
        private bool GenerateExtension { get { return (_flags & PELTELOR.ElreVia.IECCodeConverter.ConversionFlags.GenerateExtension) != 0; } }

        /// <summary>
        /// When true, Generate forces extra conversion flags, places the temporary output under the
        /// system temp folder, and skips temp folder deletion so the intermediate files remain on
        /// disk.
        /// </summary>
        private static bool s_bDebug = false;
        /// <summary>
        /// Undo manager for file operations on the profile folder; a non-null manager given to the
        /// constructor replaces this default instance. Object-tree changes use the project's own
        /// undo manager instead.
        /// </summary>
        private UndoManager _undoMan = new UndoManager();

        public ConversionApplicationGenerator(UndoManager undoMan)
        {
            // A null argument keeps the default manager, so _undoMan is never null afterwards.
            if (undoMan != null)
            {
                _undoMan = undoMan;
            }
        }

        /// <summary>
        /// Builds element interface text from two configurations that differ only in flags. config
        /// omits GenerateVisualElementInterface and ExpandLibraryFunctionCalls, while config2 adds
        /// GenerateVisualElementInterface and EliminatePaintCommands on top of it. Both target Java
        /// with an empty temp path and no elements.
        /// </summary>
        internal string CreatePublicElementInterface(string stVisuElemBaseLibrary, 
                                                     string stPrevVisuElemBaseLibrary, 
                                                     bool bOnlyComment)
        {
            // CreateConversionService throws ConversionException when no service is available, so
            // converter is non-null past this point.
            IConversionService converter = this.CreateConversionService();
            Debug.Assert(null != converter);
            ConversionFlags flags = ConversionFlags.EliminateStringFunctions
                                  | ConversionFlags.ExpandLibraryFunctionCallsInPous
                                  | ConversionFlags.GenerateVisualElementInterface
                                  | ConversionFlags.IecFp
                                  | ConversionFlags.RemoveTargetSystemFunctions
                                  ;
            flags |= ConversionFlags.GenerateCSharp;
            flags |= ConversionFlags.PublishUtilities;
            flags |= ConversionFlags.RemoveThisPointerFromVisualElemInterfaces;
            flags |= ConversionFlags.GenerateAdditionalReferences;
            // Clearing GenerateVisualElementInterface undoes the bit set in the initial mask;
            // because the enum is passed by value, the bits added again below reach only config2.
            flags &= ~ConversionFlags.GenerateVisualElementInterface;
            flags &= ~ConversionFlags.ExpandLibraryFunctionCalls;
            ConversionConfiguration config = new ConversionConfiguration(converter.Options, TargetLanguage.Java, string.Empty, flags, null, null, null, null, null);
            
            // Create interface
            flags |= ConversionFlags.GenerateVisualElementInterface;
            flags |= ConversionFlags.EliminatePaintCommands;
            ConversionConfiguration config2 = new ConversionConfiguration(converter.Options, TargetLanguage.Java, String.Empty, flags, null, null, null, null, null);

            List<string> tempFolders = new List<string>();
            List<string> visuSignatureFolders = new List<string>();
            // The explicit cast throws InvalidCastException if the service does not implement
            // IConversionService3.
            string stElementInterface = VisualElementInterfaceUtilities.CreateVisualElementInterface(stVisuElemBaseLibrary,
                                                                                                     stPrevVisuElemBaseLibrary,
                                                                                                     (IConversionService3)converter, 
                                                                                                     config, config2, 
                                                                                                     ref tempFolders, 
                                                                                                     ref visuSignatureFolders,
                                                                                                     bOnlyComment);

            return stElementInterface;
        }
        internal void Generate (
            InstallableVisualElement[] visualElements,
            IVisualElementInputInformation[] inputs,
            string stProfileRootPath,
            string stExtension,
            string stProfilePathToLink,
            PercentageLongRunningCallback callback,
            bool bConvertToCSharp,
            bool bConvertToJava,
            ConversionFlags flags,
            bool bCopyResult,
            bool bShowErrorMessages,
            bool bCommand,
            out Guid gdDevice, 
            out string stInterfaceVersion
            )
        {
            Debug.Assert(null != callback); // Must not be null!
            stInterfaceVersion = "0.0"; // Minimal version is 3.3.1.0 that is "0.0"
            // Marks a save point on _undoMan before any profile-folder file copy is recorded, so
            // the copies made by this run come after it.
            _undoMan.CreateSavePoint();
            List<string> tempFolders = new List<string>();
            List<IConverterMessage> convertMessages = null;
            // Stored before CreateObjectTree so GenerateExtension reflects the caller's flags; the
            // debug-mode changes to the local flags below do not reach _flags.
            _flags = flags;
            IConversionService converter = this.CreateConversionService();
            Debug.Assert(null != converter);
            try
            {
                string   stSourcePath = null;
                IVisualElementInterface visualElementInterface = null;
    
                Dictionary<string, object>                 additionalInterfaceAssemblies = new Dictionary<string, object>();
                Dictionary<FullyQualifiedInterface, object> additionalPublicObjectFactoryInterfaces = new Dictionary<FullyQualifiedInterface, object>();
                Dictionary<RequiredIdentifier, object>   additionalRequiredIdentifiers = new Dictionary<RequiredIdentifier, object>();

                bool bVisuElemsGE3_5_2_0found = false;

                // Fills the three dictionaries with assemblies, factory interfaces and required
                // identifiers collected from the elements; they are passed into both language
                // configurations. stSourcePath receives the newline-joined installation libraries
                // from CreateVersionInfo.
                Guid newApplication = this.CreateObjectTree(visualElements, additionalInterfaceAssemblies, additionalPublicObjectFactoryInterfaces, additionalRequiredIdentifiers, converter, bCommand, out stSourcePath, out gdDevice, out bVisuElemsGE3_5_2_0found);

                // Only the Java run is suppressed; a requested C# run still happens.
                if ( bVisuElemsGE3_5_2_0found )
                {
                    // VisuElems >= 3.5.2.0 is not supported for Java, 
                    // i.e. there is no Java version available for these VisuElems.
                    bConvertToJava = false;
                }

                string stTempPath = null;
                if ( s_bDebug )
                {
                    flags |= ConversionFlags.GenerateCSharp;
                    flags |= ConversionFlags.PublishUtilities;
                    flags |= ConversionFlags.RemoveThisPointerFromVisualElemInterfaces;
                    flags |= ConversionFlags.GenerateAdditionalReferences;
                    flags &= ~ConversionFlags.GenerateVisualElementInterface;
                    flags &= ~ConversionFlags.ExpandLibraryFunctionCalls;
                    // Example: a profile root whose last folder is "P" gives
                    // <temp>\VisuConversion\P. Outside debug mode stTempPath stays null for both
                    // configurations.
                    stTempPath = Path.Combine(Path.Combine(Path.GetTempPath(), "VisuConversion"), Path.GetFileName(stProfileRootPath));
                }
                // The argument tells whether GenerateVisualElementInterface is set in the possibly
                // debug-adjusted flags; a null result aborts the whole run with
                // ConversionException.
                visualElementInterface = VisualElementInterfaceUtilities.CreateElementInterface((flags & ConversionFlags.GenerateVisualElementInterface) != 0);
                if ( null == visualElementInterface )
                {
                    throw new ConversionException(Strings.VisualElementInterfaceNotAvailable_Error);
                }

                stInterfaceVersion = visualElementInterface.InterfaceVersion;

                if ( bConvertToJava )
                {
                    ConversionConfiguration configuration = new ConversionConfiguration(converter.Options, TargetLanguage.Java, stTempPath, flags, visualElements, inputs, additionalInterfaceAssemblies, additionalPublicObjectFactoryInterfaces, additionalRequiredIdentifiers);
                    // Recorded right away so the finally block can remove the folder even if
                    // Execute throws.
                    tempFolders.Add(configuration.TempFolder);
                    callback(30);
                    string stGeneratedFileName = null;
                    // Picks the richest Execute overload available. An IConversionService2 in
                    // extension mode gets the link path with ".jar" appended and the sanitized
                    // extension name, an IConversionService2 otherwise gets empty strings for
                    // both, and any other service gets the base overload without the element
                    // interface.
                    if( this.GenerateExtension && converter is IConversionService2)
                    {
                        // Reassigning stExtension means the C# branch sanitizes it again, which
                        // leaves it unchanged; for example "_2ndext" loses the underscore, starts
                        // with a digit, and gets the underscore back.
                        stExtension = SanitizeExtension(stExtension);
                        ((IConversionService2)converter).Execute(newApplication, PROGRAM_NAME, configuration, stSourcePath, ref convertMessages, ref stGeneratedFileName, stProfilePathToLink + ".jar", stExtension, visualElementInterface);
                    }
                    else if ( converter is IConversionService2)
                    {
                        ((IConversionService2)converter).Execute(newApplication, PROGRAM_NAME, configuration, stSourcePath, ref convertMessages, ref stGeneratedFileName, string.Empty, string.Empty, visualElementInterface);
                    }
                    else
                    {
                        converter.Execute(newApplication, PROGRAM_NAME, configuration, stSourcePath, ref convertMessages, ref stGeneratedFileName);
                    }
                    // stGeneratedFileName is whatever Execute set; when it stays null
                    // CopyFileUndoable does nothing.
                    if (bCopyResult)
                    {
                        this.CopyFileUndoable(stGeneratedFileName, stProfileRootPath);
                    }
                }
                if (bConvertToCSharp)
                {
                    // Same steps as the Java branch with TargetLanguage.CSharp; when both
                    // languages run, they share convertMessages and the temp path.
                    ConversionConfiguration configuration = new ConversionConfiguration(converter.Options, TargetLanguage.CSharp, stTempPath, flags, visualElements, inputs, additionalInterfaceAssemblies, additionalPublicObjectFactoryInterfaces, additionalRequiredIdentifiers);
                    tempFolders.Add(configuration.TempFolder);
                    callback(60);
                    string stGeneratedFileName = null;
                    // In extension mode the link path gets ".dll" instead of ".jar".
                    if ( this.GenerateExtension && converter is IConversionService2)
                    {
                        stExtension = SanitizeExtension(stExtension);
                        ((IConversionService2)converter).Execute(newApplication, PROGRAM_NAME, configuration, stSourcePath, ref convertMessages, ref stGeneratedFileName, stProfilePathToLink + ".dll", stExtension, visualElementInterface);
                    }
                    else if ( converter is IConversionService2)
                    {
                        ((IConversionService2)converter).Execute(newApplication, PROGRAM_NAME, configuration, stSourcePath, ref convertMessages, ref stGeneratedFileName, string.Empty, string.Empty, visualElementInterface);
                    }
                    else
                    {
                        converter.Execute(newApplication, PROGRAM_NAME, configuration, stSourcePath, ref convertMessages, ref stGeneratedFileName);
                    }
                    if (bCopyResult)
                    {
                        this.CopyFileUndoable(stGeneratedFileName, stProfileRootPath);
                    }
                }
                callback(98);

                // Messages are shown here only on success; on a ConversionException they are
                // folded into the rethrown exception instead.
                if (bShowErrorMessages)
                {
                    ShowMessages(convertMessages);
                }
            }
            catch (ConversionException)
            {
                // Without converter messages the original exception and its stack trace propagate
                // unchanged.
                if (null == convertMessages)
                {
                    throw;
                }
                // The start value is overwritten by RetrieveMessages; when no message is Warning
                // or more important, the new exception carries an empty text.
                Severity mostImportantSeverity = Severity.Text; // Any value above Error
                throw new ConversionException(RetrieveMessages(convertMessages, out mostImportantSeverity));
            }
            catch (System.Exception ex)
            {
                // Any other failure is only written to debug output and rethrown as is.
                Debug.WriteLine(ex.Message);
                throw;
            }
            finally
            {
                // Runs on success and on every exception; in debug mode the folders are kept.
                if(!s_bDebug)
                {
                    SafeDeleteTempFolders(tempFolders);
                }
            }
        }

        private IConversionService CreateConversionService()
        {
            // The single place that obtains the service; both entry points rely on it throwing
            // instead of returning null.
            IConversionService converter = APEnvironment.TryCreateConversionService();
            if ( null == converter )
            {
                throw new ConversionException(Strings.ConverterNotAvailable_Error);
            }
            return converter;
        }

        /// <summary>
        /// Keeps only letters and digits and prefixes "_" when the result starts with a digit, e.g.
        /// "my-ext 2" becomes "myext2" and "2nd.ext" becomes "_2ndext". An empty or fully stripped
        /// input yields an empty string, and a null input throws. char.IsLetter accepts any Unicode
        /// letter, not only ASCII.
        /// </summary>
        private static string SanitizeExtension(string stExtension)
        {
            StringBuilder extensionBuilder = new StringBuilder(32);
            foreach (char c in stExtension)
            {
                if (char.IsLetter(c) || char.IsDigit(c))
                {
                    extensionBuilder.Append(c);
                }
            }
            string stResult = extensionBuilder.ToString();
            if (0 < stResult.Length && Char.IsDigit(stResult[0]))
            {
                stResult = "_" + stResult;
            }
            return stResult;
        }

        /// <summary>
        /// Copies the generated file into the profile folder through the undo manager, under its
        /// file name.
        /// </summary>
        private void CopyFileUndoable(string stSourceFilePath, string stProfileRootPath)
        {
            // Null means the conversion reported no file name; nothing is deleted or copied then.
            if(stSourceFilePath != null)
            {
                string stFileName = Path.GetFileName(stSourceFilePath);
                string stTargetFileName = System.IO.Path.Combine(stProfileRootPath,stFileName);
                // An existing target is deleted through a separate action recorded in _undoMan
                // before the copy action, so both steps go through the undo manager in that order.
                if (AuthFile.Exists(stTargetFileName))
                {
                    DeleteFileAction deleteAct = new DeleteFileAction(stTargetFileName);
                    _undoMan.DoAction(deleteAct);
                }
                FileCopyAction copyAct = new FileCopyAction(stSourceFilePath, stTargetFileName);
                _undoMan.DoAction(copyAct);
            }
        }

        /// <summary>
        /// For each existing folder, calls Utilities.DeleteDirectory and then Directory.Delete,
        /// which removes the folder only if it is empty by then. Missing folders are skipped. Any
        /// exception ends the loop silently, leaving the remaining folders in place.
        /// </summary>
        private void SafeDeleteTempFolders(ICollection<string> tempFolders)
        {
            try
            {
                foreach (string tempFolder in tempFolders)
                {
                    if (Directory.Exists(tempFolder))
                    {
                        Utilities.DeleteDirectory(tempFolder);
                        Directory.Delete(tempFolder);
                    }
                }
            }
            catch
            {
                // Temporary exception suppressed.
            }
        }

        /// <summary>
        /// Builds the conversion project content within two compound undo actions on the project's
        /// undo manager: the first covers the device, application and libraries, the second the
        /// generated program. It returns the application GUID; stVersionInfo, gdDevice and the
        /// VisuElems flag are outputs used by Generate. Elements are processed in array order, and
        /// variable numbering is shared across all element-related declarations.
        /// </summary>
        private Guid CreateObjectTree(
            InstallableVisualElement[] elements, 
            Dictionary<string /*InterfaceAssembly*/, object> additionalInterfaceAssemblies, 
            Dictionary<FullyQualifiedInterface, object> additionalPublicObjectFactoryInterfaces,
            Dictionary<RequiredIdentifier, object> htRequiredIdentifiers,
            IConversionService converter, 
            bool bCommand, 
            out string stVersionInfo, 
            out Guid gdDevice,  
            out bool bVisuElemsGE3_5_2_0found)
        {
            Guid newApplication = Guid.Empty;
            stVersionInfo = string.Empty;
            bVisuElemsGE3_5_2_0found = false;

            // This is the project's undo manager, not _undoMan; every object added below is
            // grouped under its compound actions.
            IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(APEnvironment.Engine.Projects.PrimaryProject.Handle);
            undoManager.BeginCompoundAction("AddingImplicitObjects");

            // A fresh GUID on each call, so every run adds a new device object at the top level of
            // the primary project.
            gdDevice = Guid.NewGuid(); // Main ConverterDevice object folder     in the conversion project
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IObjectFactory objectFactory = null;
            IDeviceObject objDevice = CreateDeviceObject(out objectFactory);
            APEnvironment.ObjectMgr.AddObject(nProjectHandle, System.Guid.Empty, gdDevice, objDevice, "InternalConversionDevice", -1);
            // The factory is notified after AddObject with the project handle and the new GUID;
            // FindOrCreateApplication, called next, asserts that the device already has child
            // objects.
            objectFactory.ObjectCreated(nProjectHandle, gdDevice);
            Debug.Assert(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdDevice) != null);

            newApplication = FindOrCreateApplication(nProjectHandle, gdDevice);
            if (Guid.Empty != newApplication)
            {
                // In command mode the application gets a clone of the project's top-level library
                // manager. Otherwise only the libraries named by the elements are loaded, and only
                // this path can set the VisuElems flag.
                if (bCommand)
                {
                    CopyPoolLibManToApplication(nProjectHandle, newApplication);
                }
                else
                {
                    // Add libraries used by Visu Elements
                    LoadNecessaryLibraries(elements, nProjectHandle, newApplication, out bVisuElemsGE3_5_2_0found);
                }

                undoManager.EndCompoundAction();
                undoManager.BeginCompoundAction("AddingImplicitObjects2");


                // write variable declarations
                int i = 0;
                // i counts the var<n> declarations emitted for additional POUs, element instances,
                // factory-type inputs and element interface types, so every generated name is
                // unique, e.g. var0, var1, var2.
                StringBuilder decls = new StringBuilder();
                if (null != elements && 0 < elements.Length)
                {                    
                    // Check if there are any collisions in required identifiers (only library callers must use required identifiers).
                    // Stop code conversion in case of collision.
                    Dictionary<RequiredIdentifier, RequiredIdentifier> htRequiredIdentifierConflicts = new Dictionary<RequiredIdentifier, RequiredIdentifier>();
                    for (int j = 0; j < elements.Length; j++)
                    {
                        // Separates each element's block with a blank line once any variable has
                        // been written; the first element gets none.
                        if (0 < i)
                        {
                            decls.AppendLine();
                        }
                       
                        if (elements[j].NeedsRequiredIdentifiers)
                        {
                            foreach (RequiredIdentifier identifier in elements[j].RequiredIdentifiers)
                            {
                                // Identifiers already in the shared dictionary are skipped, so a
                                // repeated identical identifier does not count as a conflict.
                                if(!htRequiredIdentifiers.ContainsKey(identifier))
                                {
                                    // The conflict key copies the identifier and using element
                                    // with the third argument false. If an equal key was already
                                    // recorded from an earlier entry, conversion stops with an
                                    // error naming both using elements and identifiers.
                                    RequiredIdentifier requiredIdentifier = new RequiredIdentifier(identifier.Identifier, identifier.UsingElement, false);
                                    RequiredIdentifier saveConflict = null;
                                    if( htRequiredIdentifierConflicts.TryGetValue(requiredIdentifier, out saveConflict))
                                    {
                                        // Identifier with same ValueStringId was inserted before i.e. conflict
                                        throw new ConversionException(
                                            string.Format( Strings.RequiredIdentifierConflict_Error, 
                                                     new object[] { "visucodeconversion_predefinedidentifiers",
                                                                    requiredIdentifier.UsingElement, 
                                                                    requiredIdentifier.Identifier, 
                                                                    saveConflict.UsingElement, 
                                                                    saveConflict.Identifier })
                                        );
                                    }
                                    htRequiredIdentifiers.Add(identifier, null);
                                    htRequiredIdentifierConflicts.Add(requiredIdentifier, requiredIdentifier);
                                }
                            }
                        }

                        // Additional POUs are declared before the element instance, so with two
                        // extra POUs and i at 0 they become var0 and var1 and the element becomes
                        // var2.
                        this.AddAdditionalPous(elements[j], decls, ref i, GenerateExtension);

                        if (!GenerateExtension)
                        {
                            this.CollectInterfaceAssembly(elements[j], additionalInterfaceAssemblies);
                            this.CollectPublicObjectFactoryInterface(elements[j], additionalPublicObjectFactoryInterfaces);
                        }
                        else
                        {
                            // In extension mode no element-specific assembly or factory interface
                            // is collected; only VisuInterfaceExtensions.dll from the common
                            // folder is added, once.
                            string stInterfaceExtension = string.Format(@"{0}\VisuInterfaceExtensions.dll", ComponentManager.Singleton.CommonFolder);
                            if (!additionalInterfaceAssemblies.ContainsKey(stInterfaceExtension))
                            {
                                additionalInterfaceAssemblies.Add(stInterfaceExtension, null);
                            }
                        }

                        decls.AppendLine(String.Format("\tvar{0} : {1};", i, elements[j].TypeName));   
                        i++;

                        // Factory-type input variables are declared only outside extension mode
                        // and follow the element instance in numbering.
                        if (!GenerateExtension)
                        {
                            this.ProcessInputs(elements[j], decls, ref i);
                        }
                    }
                }

                List<string> declsElementInterface = new List<string>();
                List<string> implsElementInterface = new List<string>();
                // Outside extension mode the program also declares dummy variables, including
                // bDummyBool, which every published-function line in the body assigns to.
                if (!this.GenerateExtension) 
                {
                    // Add additional converted PROGRAM_NAME variables
                    decls.AppendLine("\tdummyDialogResult : VisuElemBase.Visu_DialogResult;");
                    decls.AppendLine("\tdummyDialogManager : VisuElemBase.Visu_FbDialogManagerConverted;");
                    decls.AppendLine("\tdummyEditboxInputBorders : VisuElemBase.Visu_EditboxInputBordersConverted;");
                    decls.AppendLine("\tdummyEditboxInput : VisuElemBase.Visu_EditboxInputConverted;");
                    decls.AppendLine("\tbDummyBool : BOOL;");

                    // Called with empty library names and null configurations; only the two lists
                    // are used here: declarations for the program variables and method names for
                    // the body.
                    VisualElementInterfaceUtilities.CreateVisualElementInterface(string.Empty, string.Empty, (IConversionService3)converter, 
                                                                                 null, null, 
                                                                                 ref declsElementInterface, 
                                                                                 ref implsElementInterface,
                                                                                 false);
                    AddAdditionalPousElementInterface(declsElementInterface, decls, ref i);

                }

                string stPouItf = string.Format("\r\n" +
                    "{{implicit}}\r\n" +
                    "{{attribute '{0}' := '{1}'}}\r\n" +
                    "PROGRAM {3}\r\n" +
                    "VAR\r\n" +
                    "  {2}\r\n" +
                    "END_VAR"
                    , CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG
                    , 1073741824L
                    , decls.ToString()
                    , PROGRAM_NAME);

                // write methods
                String stPouBody = this.GetProgramImplementation(additionalInterfaceAssemblies, converter, newApplication);

                // Element interface checks are appended after the base body; implsElementInterface
                // is filled only outside extension mode and stays empty otherwise.
                stPouBody += this.GetProgramImplementationElementInterface(implsElementInterface);

                // Generation of extensions never use Interface version infos
                if( this.GenerateExtension)
                {
                    // The bodies built above are discarded; a lone empty statement leaves nothing
                    // referring to bDummyBool, which extension mode does not declare.
                    stPouBody = ";";
                }

                // Created directly under the application, with the name that Generate passes to
                // Execute.
                CreatePou(nProjectHandle, newApplication, PROGRAM_NAME, stPouItf, stPouBody);

                // Joined installation libraries; Generate hands this string to Execute as the
                // source path.
                stVersionInfo = this.CreateVersionInfo(elements, nProjectHandle, newApplication);

                undoManager.EndCompoundAction();
            }
            return newApplication;
        }

        /// <summary>
        /// Replaces the application's first library manager child with a clone of the first
        /// top-level library manager found in the project, then resolves all libraries for the
        /// application. If either search finds nothing, that step is skipped.
        /// </summary>
        private static void CopyPoolLibManToApplication(int nProjectHandle, Guid gdAppl)
        {
            // delete default LibMan object
            foreach (Guid subId in APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdAppl).SubObjectGuids)
            {
                IMetaObjectStub subStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, subId);
                if (typeof(ILibManObject).IsAssignableFrom(subStub.ObjectType))
                {
                    // The break keeps the removal to one object and stops iterating the child list
                    // just changed.
                    APEnvironment.ObjectMgr.RemoveObject(nProjectHandle, subId);
                    break;
                }
            }
            // insert a copy of the LibMan object
            foreach (Guid id in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, id);
                if (stub.ParentObjectGuid == Guid.Empty && typeof(ILibManObject).IsAssignableFrom(stub.ObjectType))
                {
                    // The stored object must implement ICloneable for this cast; the clone is
                    // attached under the application with a new GUID.
                    ILibManObject libMan = (ILibManObject)((ICloneable)APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object).Clone();
                    APEnvironment.ObjectMgr.AddObject(nProjectHandle, gdAppl, Guid.NewGuid(), libMan, "LibMan", -1);
                    APEnvironment.LibraryLoader.ResolveAllLibraries(nProjectHandle, gdAppl);
                    break;
                }
            }
            /*
             * Watch out: Do not call PrepareCompilation at this time!
             * PrepareCompilation might change references to VisuElems that are available
             * at this time into references to Standard (depending on some rules).
             */
        }

        /// <summary>
        /// Declares each interface type under VisuElemBase and continues the shared numbering, e.g.
        /// j at 3 and declList {"A","B"} give var3 : VisuElemBase.A and var4 : VisuElemBase.B.
        /// </summary>
        private void AddAdditionalPousElementInterface(List<string> declList, StringBuilder sb, ref int j)
        {
            foreach (string decl in declList)
            {
                sb.AppendLine(String.Format("\tvar{0} : VisuElemBase.{1};", j, decl));
                j++;
            }
        }

        /// <summary>
        /// For each method name, emits the publish marker and a line taking its address, e.g. "Foo"
        /// gives the marker line and then "bDummyBool := ADR(VisuElemBase.Foo) &lt;&gt;
        /// VisuElemBase.NULL;". Names here always get the VisuElemBase prefix, unlike in
        /// GetProgramImplementation.
        /// </summary>
        private string GetProgramImplementationElementInterface(List<string> implList)
        {            
            string convMarkerPublish = "{ieccodeconversion_publish_function}";
            StringBuilder stBuilder = new StringBuilder();
            foreach (string methodName in implList)
            {
                stBuilder.AppendLine(convMarkerPublish); // The next line must be published 
                stBuilder.AppendLine(String.Format("bDummyBool := ADR(VisuElemBase.{0}) <> VisuElemBase.NULL;", methodName));
            }
            return stBuilder.ToString();
        }

        /// <summary>
        /// Declares one variable per ";"-separated POU type and skips empty entries. In extension
        /// mode, types starting with "VisuElemBase." (case-insensitive) are left out, e.g.
        /// "VisuElemBase.A;Lib.B" declares only Lib.B; otherwise both are declared.
        /// </summary>
        private void AddAdditionalPous(InstallableVisualElement element, StringBuilder sb, ref int j, bool bGenerateExtension)
        {
            if (element.NeedsAdditionalPous)
            {
                string stAddtionalPous = element.AdditionalPous;
                if (!string.IsNullOrEmpty(stAddtionalPous))
                {
                    string[] pous = stAddtionalPous.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string pou in pous)
                    {
                        bool bPointerGeneration = true;
                        if (bGenerateExtension)
                        {
                            bPointerGeneration = !pou.StartsWith("VisuElemBase.", StringComparison.OrdinalIgnoreCase);
                        }

                        if (bPointerGeneration)
                        {
                            sb.AppendLine(String.Format("\tvar{0} : {1};", j, pou));
                            j++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records the element's interface assembly once; duplicates across elements are ignored.
        /// </summary>
        private void CollectInterfaceAssembly(InstallableVisualElement element, Dictionary<string /*InterfaceAssembly*/, object> additionalInterfaceAssemblies)
        {
            if (element.NeedsInterfaceAssembly)
            {
                string stInterface = element.InterfaceAssembly;
                if (!additionalInterfaceAssemblies.ContainsKey(stInterface))
                {
                    additionalInterfaceAssemblies.Add(stInterface, null);
                }
            }
        }

        /// <summary>
        /// Splits the interface name at its last dot into name and namespace, e.g. "A.B.IFoo" gives
        /// IFoo in namespace A.B, while "IFoo" gives an empty namespace. Each pair is added only
        /// once.
        /// </summary>
        private void CollectPublicObjectFactoryInterface(InstallableVisualElement element, 
                                                         Dictionary<FullyQualifiedInterface, 
                                                         object> additionalPublicObjectFactoryInterfaces)
        {
            if (element.NeedsPublicObjectFactoryInterface)
            {
                string stInterface = element.PublicObjectFactoryInterface;

                string stNameSpace = string.Empty;
                string[] splitned = stInterface.Split('.');
                if (splitned.Length > 1)
                {
                    string[]  namespaceArr = new string[splitned.Length - 1];
                    Array.Copy(splitned,namespaceArr,(splitned.Length - 1));
                    stInterface = splitned[splitned.Length-1];
                    stNameSpace = string.Join(".",namespaceArr);
                }

                FullyQualifiedInterface fullyQualifiedInterface = new FullyQualifiedInterface(stInterface, stNameSpace);
                if (!additionalPublicObjectFactoryInterfaces.ContainsKey(fullyQualifiedInterface))
                {
                    additionalPublicObjectFactoryInterfaces.Add(fullyQualifiedInterface, null);
                }
            }
        }

        /// <summary>
        /// Only inputs that implement IVisualElementInputInformation4 and carry the factory-type
        /// attribute get a variable, typed by the attribute value; other inputs add nothing and do
        /// not advance j.
        /// </summary>
        private void ProcessInputs(InstallableVisualElement element, StringBuilder sb, ref int j)
        {
            if (null != element.AvailableInputs && 0 < element.AvailableInputs.Length)
            {
                for (int i = 0; i < element.AvailableInputs.Length; i++)
                {
                    if(element.AvailableInputs[i] is IVisualElementInputInformation4)
                    {
                        IVisualElementInputInformation4 input = (IVisualElementInputInformation4)element.AvailableInputs[i];

                        if (input.HasAttribute("ieccodeconversion_usetypeforfactory"))
                        {
                            string stFactoryType = input.GetAttributeValue("ieccodeconversion_usetypeforfactory");
                            sb.AppendLine(string.Format("\tvar{0} : {1};", j, stFactoryType));
                            j++;
                        }
                    }
                }
            }
        }

        internal static bool IsVisuElems_GE_3_5_2_0(string stLib)
        {
            bool isGE = false;

            char[] delimiters = new char[] { ' ' };
            Version verCompare = new Version("3.5.2.0");

            string[] tokens = stLib.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
            if ( null != tokens && 
                 3 == tokens.Length &&
                 "VisuElems,".Equals(tokens[0]) &&
                 "(System)".Equals(tokens[2]) )
            {
                try
                {
                    Version verLib = new Version(tokens[1]);
                    isGE = verLib >= verCompare;
                }
                catch
                {
                }
            }

            return isGE;
        }

        /// <summary>
        /// Loads each distinct non-empty library named by any element once, in first-seen order.
        /// The flag is sticky: once a library matches, later ones are not checked.
        /// </summary>
        private void LoadNecessaryLibraries(InstallableVisualElement[] elements, int nProjectHandle, Guid gdAppl, out bool bVisuElemsGE3_5_2_0found)
        {
            bVisuElemsGE3_5_2_0found = false;

            Dictionary<string /*libraryKey*/, object> librariesToLoad = new Dictionary<string, object>();
            // collect and load all libraries from elements
            foreach (InstallableVisualElement element in elements)
            {
                foreach (string stNecessaryLibrary in element.NecessaryLibraries)
                {
                    if (!string.IsNullOrEmpty(stNecessaryLibrary) && !librariesToLoad.ContainsKey(stNecessaryLibrary))
                    {
                        if(!bVisuElemsGE3_5_2_0found)
                        {
                            bVisuElemsGE3_5_2_0found = IsVisuElems_GE_3_5_2_0(stNecessaryLibrary);
                        }
                        APEnvironment.LibraryLoader.LoadLibrary(stNecessaryLibrary, nProjectHandle, gdAppl, false);
                        librariesToLoad.Add(stNecessaryLibrary, null);
                    }
                }
            }
        }

        /// <summary>
        /// Joins the non-empty installation libraries with line breaks, e.g. "A", "" and "B" give
        /// "A", a newline, then "B"; an empty array gives an empty string.
        /// </summary>
        private string CreateVersionInfo(InstallableVisualElement[] elements, int nProjectHandle, Guid gdAppl)
        {
            StringBuilder stVersionInfo = new StringBuilder();
            for (int i = 0; i < elements.Length; i++)
            {
                if( !string.IsNullOrEmpty(elements[i].InstallationLibrary) )
                {
                    if (0 < stVersionInfo.Length)
                    {
                        stVersionInfo.AppendLine();
                    }

                    stVersionInfo.Append(elements[i].InstallationLibrary);
                }
            }
            return stVersionInfo.ToString();
        }

        /// <summary>
        /// The body begins with two calls and three fixed published checks, then asks the converter
        /// which functions the interface assemblies publish. The assembly array always starts with
        /// VisuGenerated.dll from the common folder, followed by the collected keys, so two
        /// collected assemblies give three entries. An IConversionService4 also receives the
        /// application GUID.
        /// </summary>
        private string GetProgramImplementation(Dictionary<string, object> additionalInterfaceAssemblies, IConversionService converter, Guid gdAppl)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("VisuElemBase.Visu_Prg();");

            string convMarkerPublish = "{ieccodeconversion_publish_function}";

            sb.AppendLine(convMarkerPublish);   // The next line must be published 
            sb.AppendLine("bDummyBool := ADR(VisuElemBase.VisuFctDrawElementErrorState) <> VisuElemBase.NULL;");

            sb.AppendLine(convMarkerPublish);   // The next line must be published 
            sb.AppendLine("bDummyBool := ADR(VisuElemBase.Visu_FctGetElementTooltipConverted) <> VisuElemBase.NULL;");

            sb.AppendLine(convMarkerPublish);   // The next line must be published 
            sb.AppendLine("bDummyBool := ADR(VisuElemBase.Visu_FctGetErrorTextConverted) <> VisuElemBase.NULL;");
  
            sb.AppendLine("Visu_FctDeriveMaximalAdditionalClientDataSizeInAllVisus();");
            string[] stInterfaceAssemblies = new string[1 + additionalInterfaceAssemblies.Count];
            stInterfaceAssemblies[0] = string.Format(@"{0}\VisuGenerated.dll", ComponentManager.Singleton.CommonFolder);
            additionalInterfaceAssemblies.Keys.CopyTo(stInterfaceAssemblies, 1);

            string[] elementInterfaceMethods;
            IConversionService4 conv4 = converter as IConversionService4;
            if (null != conv4)
            {
                elementInterfaceMethods = conv4.DeterminePublishedFunctions(stInterfaceAssemblies, gdAppl);
            }
            else
            {
                elementInterfaceMethods = converter.DeterminePublishedFunctions(stInterfaceAssemblies);
            }
            // A null result from the converter adds no lines.
            if (null != elementInterfaceMethods)
            {
                for (int i = 0; i < elementInterfaceMethods.Length; i++)
                {
                    sb.AppendLine(convMarkerPublish);   // The next line must be published 
                    string namespcae = string.Empty;
                    // Names lacking the prefix (checked case-insensitively) get "VisuElemBase.",
                    // so "Foo" and "VisuElemBase.Foo" produce the same ADR target.
                    if(!elementInterfaceMethods[i].StartsWith("VisuElemBase.", StringComparison.OrdinalIgnoreCase))
                    {
                        namespcae = "VisuElemBase.";
                    }
                    sb.AppendLine(string.Format("bDummyBool := ADR({0}{1}) <> VisuElemBase.NULL;", namespcae, elementInterfaceMethods[i]));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Asks the device resolver for the ConverterDevice identification; when the resolver or
        /// the identification is missing, a fixed version array is used instead. Both arrays have
        /// the same five-entry shape: type, id, version, an empty entry and "6".
        /// </summary>
        private IDeviceObject CreateDeviceObject(out IObjectFactory objFact)
        {
            objFact = APEnvironment.CreateDeviceObjectFactory();
            string[] version;
            IDeviceResolver resolver = ResolverInstances.DeviceResolver;
            IDeviceIdentification ident = null;
            if (null != resolver)
            {
                ident = resolver.GetDeviceIdentification(typeof(ConverterDevice).FullName);
            }
            if (null == ident)
            {
                version = new string[] { "4097", "0000 0004", "3.3.2.0", "", "6" };
            }
            else
            {
                version = new string[] { ident.Type.ToString(), ident.Id, ident.Version, "", "6" };
            }
            return (IDeviceObject)objFact.Create(version);
        }


        /// <summary>
        /// Returns the first application under the device's first PLC logic child, or creates one
        /// named "Application" there. Order follows SubObjectGuids.
        /// </summary>
        private Guid FindOrCreateApplication(int projectHandle, Guid deviceGuid)
        {
            IMetaObjectStub deviceStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, deviceGuid);
            Debug.Assert(deviceStub.SubObjectGuids.Length > 0);

            IMetaObjectStub plcLogicStub = null;
            foreach (Guid subGuid in deviceStub.SubObjectGuids)
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, subGuid);
                if (typeof(IPlcLogicObject).IsAssignableFrom(stub.ObjectType))
                {
                    plcLogicStub = stub;
                    break;
                }
            }
            Debug.Assert(null != plcLogicStub, "Device has no PLCLogic child object");

            // Fetches the PLC logic stub again by GUID to read its current children.
            IMetaObjectStub plcLogicChild = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, plcLogicStub.ObjectGuid);
            if (null != plcLogicChild)
            {
                foreach (Guid subGuid in plcLogicChild.SubObjectGuids)
                {
                    IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, subGuid);
                    if ((null != stub) && (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType)))
                    {
                        return subGuid;
                    }
                }
            }
            IApplicationObject appl = APEnvironment.CreateApplicationObject();
            Guid newApplication = System.Guid.NewGuid();
            APEnvironment.ObjectMgr.AddObject(projectHandle, plcLogicStub.ObjectGuid, newApplication, appl, "Application", -1);
            return newApplication;
        }

        /// <summary>
        /// Depth-first search returning the first application at or below gdSearch, or Guid.Empty
        /// when there is none; the loop stops as soon as a child subtree yields a GUID.
        /// </summary>
        private Guid FindApplicationGuid(int nProjectHandle, Guid gdSearch)
        {
            Guid newAppGuid = Guid.Empty;
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdSearch);
            if(typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType))
            {
                newAppGuid = stub.ObjectGuid; // Application found: Return it!
            }
            else if(null != stub.SubObjectGuids)
            {
                for(int i = 0;i < stub.SubObjectGuids.Length && Guid.Empty == newAppGuid; i++)
                {
                    newAppGuid = FindApplicationGuid(nProjectHandle, stub.SubObjectGuids[i]);
                }                
            }
            return newAppGuid;
        }

        /// <summary>
        /// Puts the body into a new ST implementation and the declaration text into the POU's
        /// interface, then adds the POU under gdParent with a new GUID and returns what AddObject
        /// returns. The cast requires the interface object to be a text declaration object.
        /// </summary>
        private Guid CreatePou(int hNewProject, Guid gdParent, string stPou, string stPouItf, string stPouBody)
        {
            IPOUObject pou = APEnvironment.CreatePOUObject();
            ISTImplementationObject objImpl = APEnvironment.CreateSTImplementationObject();

            pou.Implementation = objImpl;

            objImpl.TextDocument.Text = stPouBody;
            ((ITextVarDeclObject)pou.Interface).TextDocument.Text = stPouItf;
            
            return APEnvironment.ObjectMgr.AddObject(hNewProject, gdParent, System.Guid.NewGuid(), pou, stPou, -1);
        }

        /// <summary>
        /// Summarizes up to ten messages as bullet lines and reports the most important severity,
        /// where a smaller Severity value counts as more important. It returns an empty string when
        /// no message reaches Warning, and otherwise prefixes the error or warning headline. A null
        /// list gives an empty string and leaves the severity at Text.
        /// </summary>
        private string RetrieveMessages(List<IConverterMessage> messages, out Severity mostImportantSeverity)
        {
            StringBuilder stMessages = new StringBuilder();
            mostImportantSeverity = Severity.Text; // Any value above Error
            if (null != messages)
            {
                stMessages.Append(Environment.NewLine);
                stMessages.Append(Environment.NewLine);
                // With ten or fewer messages, all of them are listed in their given order.
                if (messages.Count <= 10)
                {
                    for (int i = 0; i < messages.Count; i++)
                    {
                        if (mostImportantSeverity > messages[i].Severity)
                        {
                            mostImportantSeverity = messages[i].Severity;
                        }
                        stMessages.Append(@"• ");
                        stMessages.Append(messages[i].Text);
                        stMessages.Append(Environment.NewLine);
                    }
                }
                else
                {
                    // With more than ten, errors are listed first, up to ten; for example, 15
                    // messages with 3 errors show those 3, then the first 7 non-errors, then
                    // "<...>".
                    int counter = 0; 
                    for (int i = 0; i < messages.Count; i++)
                    {
                        if (mostImportantSeverity > messages[i].Severity)
                        {
                            mostImportantSeverity = messages[i].Severity;
                        }

                        if ((Severity.Error == messages[i].Severity) && (counter < 10))
                        {
                            stMessages.Append(@"• ");
                            stMessages.Append(messages[i].Text);
                            stMessages.Append(Environment.NewLine);
                            counter++;
                        }
                    }
                    // if 10 Errors where not reached --> fill with warnings or infos
                    if (counter < 10)
                    {
                        for (int i = 0; i < messages.Count; i++)
                        {
                            if (mostImportantSeverity > messages[i].Severity)
                            {
                                mostImportantSeverity = messages[i].Severity;
                            }

                            if ((Severity.Error != messages[i].Severity) && (counter < 10))
                            {
                                stMessages.Append(@"• ");
                                stMessages.Append(messages[i].Text);
                                stMessages.Append(Environment.NewLine);
                                counter++;
                            }
                        }
                    }
                }
                // Returns empty even though lines were built, so callers show nothing and
                // ConversionException texts stay empty for info-only results.
                if (mostImportantSeverity > Severity.Warning)
                {
                    return string.Empty;
                }
                if (messages.Count > 10)
                {
                    stMessages.Append(@"<...>");
                    stMessages.Append(Environment.NewLine);
                }
                // Fatal also gets the error headline, which is inserted before the two leading
                // line breaks.
                if (Severity.Error == mostImportantSeverity || Severity.Fatal == mostImportantSeverity)
                {
                    stMessages.Insert(0, Strings.Conversion_Error);
                }
                else if (Severity.Warning == mostImportantSeverity)
                {
                    stMessages.Insert(0, Strings.Conversion_Warning);
                }
            }
            return stMessages.ToString();
        }

        /// <summary>
        /// Shows the summary in an error or warning dialog according to the most important
        /// severity; an empty summary shows nothing.
        /// </summary>
        private void ShowMessages(List<IConverterMessage> messages)
        {
            Severity mostImportantSeverity = Severity.Text; // Any value above Error
            string stMostImportantMessages = RetrieveMessages(messages, out mostImportantSeverity);
            if (!string.IsNullOrEmpty(stMostImportantMessages))
            {
                if (Severity.Error == mostImportantSeverity || Severity.Fatal == mostImportantSeverity)
                {
                    APEnvironment.MessageService.Error(stMostImportantMessages, "VisualElemRepository_Conversion_Errors");
                }
                else if (Severity.Warning == mostImportantSeverity)
                {
                    APEnvironment.MessageService.Warning(stMostImportantMessages, "VisualElemRepository_Conversion_Warnings");
                }
            }
        }


    }
}

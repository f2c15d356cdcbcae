using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Globalization;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System.IO;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Resources;

namespace PELTELOR.ElreVia.LibManEditor
{
	abstract internal class Common
	{
        #region Feature Settings
        /// <summary>
        /// Whether to hide advanced features in the library manager.
        /// </summary>
        public static bool EnableSimplifiedLibraryHandling
        {
            get
            {
                IFeatureSettingsManager fs = APEnvironment.FeatureSettingsMgrOrNull;
                return fs != null && fs.GetFeatureSettingValue("library-management", "enable-simplified-library-handling", false);
            }
        }

        /// <summary>
        /// Whether to hide system libraries in the library manager.
        /// </summary>
        public static bool HideSystemLibraries
        {
            get
            {
                IFeatureSettingsManager fs = APEnvironment.FeatureSettingsMgrOrNull;
                return fs != null && fs.GetFeatureSettingValue("library-management", "hide-system-libraries", false);
            }
        }

        /// <summary>
        /// Whether the repository dialog (repository view) shall be used.
        /// </summary>
        public static bool EnableRepositoryDialog
        {
            get
            {
                IFeatureSettingsManager fs = APEnvironment.FeatureSettingsMgrOrNull;
                // Unlike the other two settings, a missing feature settings manager turns this one
                // on.
                return fs == null || fs.GetFeatureSettingValue("library-management", "enable-repository-dialog", false);
            }
        }
        #endregion
		/// <summary>
		///  The library profile manager.
		/// </summary>
		public static ILibraryProfileManager LibraryProfileMgr
		{
			get { return ((IManagedLibraryManager5)APEnvironment.ManagedLibraryMgr).LibraryProfileMgr; }
		}
		
		/// <summary>
		///  The documentation provider.
		/// </summary>
		public static ILibraryDocumentationProvider LibraryDocumentationProvider
		{
			get { return ((IManagedLibraryManager10)APEnvironment.ManagedLibraryMgr).DocumentationProvider; }
		}
		
		/// <summary>
		///  Returns a documentation provider property for the object with the specified Guid.
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="objectGuid">The object Guid.</param>
		/// <param name="stObjectName">Returns the name of the object</param>
		/// <param name="bIsFolder">True if the object is a folder object</param>
		/// <returns>A documentation provider property. Null if the object has no porperty.
		/// 
		/// Exceptions: No.
		/// </returns>
		public static IDocumentationProperty GetDocumentationProperty(int nProjectHandle, Guid objectGuid, out string stObjectName, out bool bIsFolder)
		{
		
			// Get the meta object ...
			if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
			{
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
				stObjectName = mo.Name;
				bIsFolder = mo.Object is IFolderObject;

				// ... and become the documentation property
				return mo.GetProperty(GUID_DOCUMENTATIONPROPERTY) as IDocumentationProperty;
			}
			
			stObjectName = string.Empty;
			bIsFolder = false;
			return null;
		}

		/// <summary>
		///  Returns a documentation provider property for the object with the specified Guid.
		/// </summary>
		/// <param name="mosObject">An IMetaObjectStub.</param>
		/// <returns>A documentation provider property. Null if the object has no porperty.
		/// 
		/// Exceptions: No.
		/// </returns>
		public static IDocumentationProperty GetDocumentationProperty(IMetaObjectStub mosObject)
		{
			// Get the property and return documentation property access if it is presented
			return mosObject.GetProperty(GUID_DOCUMENTATIONPROPERTY) as IDocumentationProperty;
		}

        /// <summary>
        /// Gets pre compile information about the specified signature in a library.
        /// </summary>
        /// <param name="item">The library (a managed or placeholder item).</param>
        /// <param name="objectGuid">The object guid.</param>
        /// <param name="parentObjectGuid">The parent object guid.</param>
        /// <returns>Information about the signature.</returns>
        /// <remarks>
        /// For properties, both the ids of the property, the getter, and the setter must be passed.
        /// </remarks>
        public static SignatureOrPropertyInfo GetSignatureOrPropertyInfo(ILibManItem item, Guid objectGuid, Guid parentObjectGuid)
        {
            Debug.Assert(item != null);

            IPreCompileContext[] preCompileContexts = APEnvironment.LanguageModelMgr.LibraryContexts;
            if (preCompileContexts == null)
                return null;

            // find the right precompile context (library)
            IPreCompileContext context = null;
            foreach (IPreCompileContext testContext in preCompileContexts)
            {
                string stLibraryPath;

                // The library path is recomputed on every iteration but depends only on item. A
                // placeholder item is compared by the display name of its effective resolution,
                // not by its own name.
                if (item is IManagedLibManItem)
                    stLibraryPath = ((IManagedLibManItem)item).ManagedLibrary.DisplayName;
                else if (item is IPlaceholderLibManItem)
                    stLibraryPath = ((IPlaceholderLibManItem)item).EffectiveResolution.DisplayName;
                else
                    stLibraryPath = item.Name;

                // The first context whose path matches, ignoring case, wins.
                if (string.Compare(testContext.LibraryPath, stLibraryPath, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    context = testContext;
                    break;
                }
            }
            if (context == null)
                return null;

            // try to get (pre compile) info about the signature ...
            ISignature sig = context.GetSignature(objectGuid);
            if (sig != null)
            {
                // For signatures with delayed language model provision, the model is pushed for
                // the object first and the signature is fetched again. That second fetch returns
                // the now-populated signature, and the first result is discarded.
                if (sig.HasAttribute("delayed_languagemodel_provision"))
                {
                    IProject project = VisibilityUtil.GetProject(sig);
                    if (project != null)
                    {
                        IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, objectGuid);
                        // GetObjectToRead is called without checking ExistsObject. This relies on
                        // a signature with this Guid existing in a project.
                        if (mo.Object is ILanguageModelProvider)
                        {
                            APEnvironment.LanguageModelMgr.PutLanguageModel((ILanguageModelProvider)mo.Object, false, true);
                            sig = context.GetSignature(objectGuid);
                        }
                    }
                }
                return new SignatureOrPropertyInfo(sig);
            }

            // ... try search a property of a container:
            sig = context.GetSignature(parentObjectGuid);
            if (sig != null && sig.All != null)
            {
                // if function block, search documentation info in attribute list:
                foreach (IVariable attrib in sig.All)
                {
                    if (attrib.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) && attrib.HasAttribute(CompileAttributes.ATTRIBUTE_MESSAGE_GUID))
                    {
                        // A malformed message-guid attribute makes new Guid throw. That attribute
                        // is skipped and the search continues with the next one.
                        try
                        {
                            if (new Guid(attrib.GetAttributeValue(CompileAttributes.ATTRIBUTE_MESSAGE_GUID)) == objectGuid)
                            {
                                ISignature propGetterInfo = null, propSetterInfo = null;
                                foreach (ISignature subsig in context.GetSubSignatures(parentObjectGuid))
                                {
                                    // The getter and setter are sub-signatures named "__get" and
                                    // "__set" followed by the property name. Either one may be
                                    // absent, in which case it stays null.
                                    if (subsig.OrgName == "__get" + attrib.OrgName)
                                        propGetterInfo = subsig;
                                    else if (subsig.OrgName == "__set" + attrib.OrgName)
                                        propSetterInfo = subsig;
                                }

                                return new SignatureOrPropertyInfo(new PropertyInfo(attrib, propGetterInfo, propSetterInfo));
                            }
                        }
                        catch
                        {
                            // ignore calls to Variable.GetAttributeValue / new Guid that might fail
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Serializes an array of library manager (library or container) items to a byte array.
        /// </summary>
        /// <param name="items">The array of library manager items.</param>
        /// <returns>The array as a byte array.</returns>
        /// <remarks>
        /// The returned array is compatible with the new drag &amp; drop format in <see cref="LibManTreeNode"/>
        /// (besides displayed file path / display name / file name).
        /// </remarks>
        public static byte[] LibManItemsToByteArray(ILibManItem[] items)
        {
            // The stream is closed before ToArray is called. The data must therefore stay readable
            // after Close.
            ChunkedMemoryStream stream = new ChunkedMemoryStream();
            LibManItemCollection col = new LibManItemCollection(items);

            // save to memory
            IArchiveWriter writer = APEnvironment.CreateBinaryArchiveWriter();
            Debug.Assert(writer != null);
            writer.Initialize(stream, System.Text.Encoding.Unicode);
            writer.Save(col);
            stream.Close();

            // return data
            return stream.ToArray();
        }
        
        /// <summary>
        /// Deserializes an array of library manager (library or container) items from a byte array.
        /// </summary>
        /// <param name="data">The array of library manager items (as byte array).</param>
        /// <returns>The array as a array of library manager items.</returns>
        /// <remarks>
        /// The data must be as created in <see cref="LibManItemsToByteArray"/> or be compatible with the 
        /// new drag &amp; drop format in <see cref="LibManTreeNode"/> (besides displayed file path / display name / file name).
        /// </remarks>
        public static ILibManItem[] ByteArrayToLibManItems(byte[] data)
        {
            ChunkedMemoryStream stream = new ChunkedMemoryStream(data);

            // load the item collection from the stream
            IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
            Debug.Assert(reader != null);
            reader.Initialize(stream);
            LibManItemCollection col = reader.Load() as LibManItemCollection;
            stream.Close();
            // Data that does not load as a LibManItemCollection gives null rather than an
            // exception.
            if (col == null)
                return null;

            // return the items
            return col.Items;
        }

        /// <summary>
        /// Returns the normalized version of a given path.
        /// If the path is not valid or not convertible, the input string is returned.
        /// </summary>
        /// <param name="stPath">the path (local path or URL)</param>
        /// <returns>the normalized path, i.e. a local on-disk path</returns>
        public static string NormalizePath(string stPath)
        {
            bool bDummy;
            return NormalizePath(stPath, out bDummy);
        }

        /// <summary>
        /// Returns the normalized version of a given path.
        /// If the path is not valid or not convertible, the input string is returned.
        /// </summary>
        /// <param name="stPath">the path (local path or URL)</param>
        /// <param name="bIsValid">Out parameter, indicates if the path is valid</param>
        /// <returns>the normalized path, i.e. a local on-disk path</returns>
        public static string NormalizePath(string stPath, out bool bIsValid)
        {
            try
            {
                bIsValid = true;
                // The Uri constructor throws for relative paths and non-URI text. In that case
                // bIsValid is false and the input is returned unchanged.
                Uri uri = new Uri(stPath);
                return uri.IsFile ? uri.LocalPath : stPath;
            }
            catch
            {
                bIsValid = false;
                return stPath;
            }
        }

        /// <summary>
        /// Extracts the title, version and company name from a given display name.
        /// </summary>
        /// <param name="stDisplayName">the library display name, typically in format title, version (company)</param>
        /// <param name="stTitle">out parameter which returns the title</param>
        /// <param name="version">out parameter which returns the version</param>
        /// <param name="stCompany">out parameter which returns the company name</param>
        /// <returns>true on success, otherwise false (the out parameters are set to null on failure)</returns>
        public static bool ParseDisplayName(string stDisplayName, out string stTitle, out AbstractVersion version, out string stCompany)
        {
            //try extracting title, version and company from displayname
            Debug.Assert(stDisplayName != null);

            int i = 0;
            LStringBuilder sbTitle = new LStringBuilder();
            LStringBuilder sbVersion = new LStringBuilder();
            LStringBuilder sbCompany = new LStringBuilder();

            // Everything up to the first ',' is the title. The comma itself is consumed and
            // belongs to no part.
            while (i < stDisplayName.Length)
            {
                if (stDisplayName[i] == ',')
                {
                    i++;
                    break;
                }
                else
                    sbTitle.Append(stDisplayName[i]);
                i++;
            }

            // Everything from the comma up to '(' is the version, including any surrounding
            // spaces. AbstractVersion.Parse must accept that padding.
            while (i < stDisplayName.Length)
            {
                if (stDisplayName[i] == '(')
                {
                    i++;
                    break;
                }
                else
                    sbVersion.Append(stDisplayName[i]);
                i++;
            }

            // Everything up to ')' is the company, and any text after ')' is ignored. For "Foo,
            // 1.0 (Acme)" this gives title "Foo", version " 1.0 " and company "Acme".
            while (i < stDisplayName.Length)
            {
                if (stDisplayName[i] == ')')
                {
                    i++;
                    break;
                }
                else
                    sbCompany.Append(stDisplayName[i]);
                i++;
            }

            // if version is empty, return false
            if (string.IsNullOrWhiteSpace(sbVersion.ToString()))
            {
                stTitle = null;
                version = null;
                stCompany = null;
                return false;
            }

            // otherwise try to extract the elements
            try
            {
                stTitle = sbTitle.ToString();
                version = AbstractVersion.Parse(sbVersion.ToString());
                stCompany = sbCompany.ToString();
                // When the title is blank but the version parses, the out parameters are still
                // set, yet the method returns false.
                return stTitle.Trim().Length ==0?false:true;
            }
            catch
            {
                stTitle = null;
                version = null;
                stCompany = null;
                return false;
            }
        }

        /// <summary>
        /// Parses a placeholder specification.
        /// </summary>
        /// <param name="stPlaceholderSpec">The placeholder specification.
        /// The placeholder specification must be of the form '#placeholder#defaultresolution'</param>
        /// <param name="stPlaceholderName">Out parameter which returns the placeholder name.</param>
        /// <param name="stDefaultResolution">Out parameter which returns the default resolution.</param>
        /// <returns>True on success, otherwise false (the out parameters are then set to null).</returns>
        public static bool ParsePlaceholderSpec(string stPlaceholderSpec, out string stPlaceholderName, out string stDefaultResolution)
        {
            Debug.Assert(stPlaceholderSpec != null);

            stPlaceholderName = null;
            stDefaultResolution = null;

            if (!stPlaceholderSpec.StartsWith("#"))
                return false;

            // After the leading '#' is removed, exactly one more '#' must remain. "#Name#Lib, 1.0
            // (Co)" gives ("Name", "Lib, 1.0 (Co)"), while an extra '#' anywhere fails. An empty
            // name or resolution is still accepted.
            string[] parts = stPlaceholderSpec.Substring(1).Split('#');
            Debug.Assert(parts != null);

            if (parts.Length == 2)
            {
                stPlaceholderName = parts[0];
                stDefaultResolution = parts[1];
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the full path of the specified category.
        /// </summary>
        /// <param name="categoryId">The category id.</param>
        /// <returns>The concatenated category names separated by | if no display name exists.</returns>
        /// <exception cref="System.ArgumentException">categoryId is an invalid category id.</exception>
        /// <seealso cref="ILibraryCategory.Name">ILibraryCategory.Name</seealso>
        /// <seealso cref="ILibraryCategory.UniqueName">ILibraryCategory.UniqueName</seealso>
        public static string GetCategoryDisplayName(Guid categoryId)
        {
            LStringBuilder nameBuilder = new LStringBuilder();
            
            ILibraryCategory category = ((IManagedLibraryManager2)APEnvironment.ManagedLibraryMgr).GetLibraryCategory(categoryId);
            // The walk goes up the parent chain, inserting each name at the front, so the result
            // reads root|...|leaf. An id that is not found yields an empty string instead of an
            // exception.
            while (category != null)
            {
                if (nameBuilder.Length > 0)
                    nameBuilder.Insert(0, "|");
                nameBuilder.Insert(0, category.GetLocalizedName(CultureInfo.CurrentUICulture, true));

                // Guid.Empty marks the root. The loop has no cycle check, so a parent cycle among
                // categories would never end.
                if (category.ParentCategoryId == Guid.Empty)
                    break;
                category = ((IManagedLibraryManager2)APEnvironment.ManagedLibraryMgr).GetLibraryCategory(category.ParentCategoryId);
            }

            return nameBuilder.ToString();
        }

        /// <summary>
        /// Gets all the full category names of the specified library.
        /// </summary>
        /// <param name="library">The library.</param>
        /// <returns>The list of the full category path of all categories associated with the given library</returns>
        /// <exception cref="System.ArgumentNullException">library is null.</exception>
        public static ICollection<string> GetCategories(IManagedLibrary2 library)
        {
            if (library == null)
                throw new ArgumentNullException("library");

            LList<string> availableCategories = new LList<string>();

            if (library.CategoryIds != null)
            {
                foreach (Guid categoryGuid in library.CategoryIds)
                    availableCategories.Add(GetCategoryDisplayName(categoryGuid));
            }

            return availableCategories;
        }
        
        /// <summary>
        /// Extracts variables from a signature.
        /// </summary>
        /// <param name="signature">The signature.</param>
        /// <param name="inputList">Returns the list of input variables.</param>
        /// <param name="inOutList">Returns the list of in-out variables.</param>
        /// <param name="outputList">Returns the list of output variables.</param>
        /// <param name="allList">Returns the list of all variables (including any inherited variables).</param>
        public static void GetAllVariables(ISignature signature, out IList<VariableInfo> inputList, out IList<VariableInfo> inOutList, out IList<VariableInfo> outputList, out IList<VariableInfo> allList)
        {
            if (signature == null)
                throw new ArgumentNullException("signature");

            inputList = new LList<VariableInfo>();
            inOutList = new LList<VariableInfo>();
            outputList = new LList<VariableInfo>();
            allList = new LList<VariableInfo>();

            // With ISignature2, the variables come from the whole inheritance chain, base first.
            // Without it, only the signature's own groups are read, and statics are picked out of
            // All.
            if (signature is ISignature2)
            {
                // get lists of all variables
                LList<VariableInfo> variables = new LList<VariableInfo>();
                GetAllVariables((ISignature2)signature, variables, null);
                foreach (VariableInfo var in variables)
                {
                    if (var.Variable.GetFlag(VarFlag.INPUT))
                    {
                        inputList.Add(var);
                        allList.Add(var);
                    }
                    else if (var.Variable.GetFlag(VarFlag.INOUT))
                    {
                        inOutList.Add(var);
                        allList.Add(var);
                    }
                    else if (var.Variable.GetFlag(VarFlag.OUTPUT))
                    {
                        outputList.Add(var);
                        allList.Add(var);
                    }
                    else if (var.Variable.GetFlag(VarFlag.LOCAL) || var.Variable.GetFlag(VarFlag.STATIC))
                    {
                        allList.Add(var);
                    }
                }
            }
            else
            {
                // get lists of variables
                foreach (IVariable var in signature.Inputs)
                {
                    VariableInfo varl = new VariableInfo(var, null);
                    inputList.Add(varl);
                    allList.Add(varl);
                }
                foreach (IVariable var in signature.InOuts)
                {
                    VariableInfo varl = new VariableInfo(var, null);
                    inOutList.Add(varl);
                    allList.Add(varl);
                }
                foreach (IVariable var in signature.Outputs)
                {
                    VariableInfo varl = new VariableInfo(var, null);
                    outputList.Add(varl);
                    allList.Add(varl);
                }
                foreach (IVariable var in signature.Locals)
                {
                    VariableInfo varl = new VariableInfo(var, null);
                    allList.Add(varl);
                }
                foreach (IVariable var in signature.All)
                {
                    if (var.GetFlag(VarFlag.STATIC))
                    {
                        VariableInfo varl = new VariableInfo(var, null);
                        allList.Add(varl);
                    }
                }
            }
        }

        /// <summary>
        /// Recursive method for getting variables in a signature tree.
        /// </summary>
        /// <param name="signature">The signature.</param>
        /// <param name="listToFill">The list to be filled with variables.</param>
        /// <param name="stInheritedFrom">The name of the original signature where a variable was inherited from, or null.</param>
        private static void GetAllVariables(ISignature2 signature, IList<VariableInfo> listToFill, string stInheritedFrom)
        {
            // try to find and evaluate the base expression
            ISignature2 baseSignature = GetBaseSignature(signature);
            // The recursion runs on the base signature before this one's own variables are added,
            // so inherited variables appear first. Each is tagged with the name of the base
            // signature it came from.
            if (baseSignature != null)
                GetAllVariables(baseSignature, listToFill, baseSignature.OrgName);

            // get the variables of this signature
            foreach (IVariable var in signature.All)
                listToFill.Add(new VariableInfo(var, stInheritedFrom));
        }

        private static ISignature2 GetBaseSignature(ISignature2 signature)
        {
            if (signature == null)
                return null;

            if (signature.BaseExpression == null)
                return null;

            // try to find the context which the signature belongs to
            IPreCompileContext2 context = GetPrecompileContextOfSignature(signature);
            if (context == null)
                return null;

            // create a precompile scope
            IPrecompileScope2 precompileScope = context.CreatePrecompileScope(Guid.Empty) as IPrecompileScope2;

            // CreatePrecompileScope is cast with 'as', and the result is used without a null
            // check.
            return precompileScope.FindSignatureGlobal(signature.BaseExpression) as ISignature2;
        }

        private static IPreCompileContext2 GetPrecompileContextOfSignature(ISignature signature)
        {
            if (signature == null)
                return null;

            // A signature that carries a library path is only looked up among the library
            // contexts. Finding no match there gives null, without falling back to the global
            // search.
            if (!string.IsNullOrEmpty(signature.LibraryPath))
            {
                // if the signature knows the path of the library, return the library context:
                foreach (IPreCompileContext2 context in APEnvironment.LanguageModelMgr.LibraryContexts)
                {
                    if (string.Equals(signature.LibraryPath, context.LibraryPath, StringComparison.OrdinalIgnoreCase))
                        return context;
                }
                return null;
            }
            else
            {
                // Try to find the context containing the signature:
                IPreCompileContext currentContext;
                APEnvironment.LanguageModelMgr.FindSignature(signature.ObjectGuid, out currentContext);

                return currentContext as IPreCompileContext2;
            }
        }

        internal static IPreCompileContext GetLibraryContext(string stLibraryPath)
        {
            foreach (IPreCompileContext context in APEnvironment.LanguageModelMgr.LibraryContexts)
            {
                // Contexts that are empty are skipped, even when the path matches.
                if (string.Equals(context.LibraryPath, stLibraryPath, StringComparison.OrdinalIgnoreCase) && !context.IsEmpty())
                    return context;
            }
            return null;
        }

        /// <summary>
        /// Checks whether a library item matches an existing placeholder resolution,
        /// and if so, returns the placeholder and the resolution.
        /// </summary>
        /// <param name="targetSettings">The target settings.</param>
        /// <param name="stDisplayName">The display name of the library.</param>
        /// <param name="stPlaceholderName">The name of the placeholder.</param>
        /// <param name="stResolution">The resolution that matches.</param>
        /// <param name="stDefaultNamespace">The default namespace of the resolution.</param>
        /// <returns>True if a match is found, otherwise false.</returns>
        internal static bool FindPlaceholderForLibrary(ITargetSettings targetSettings, string stDisplayName,
            out string stPlaceholderName, out string stResolution, out string stDefaultNamespace)
        {
            stPlaceholderName = null;
            stResolution = null;
            stDefaultNamespace = null;

            // try to parse the given display name
            string stTitle;
            AbstractVersion version;
            string stCompany;
            if (!ParseDisplayName(stDisplayName, out stTitle, out version, out stCompany))
                return false;

            string stResolutionNamespace = null;
            // try to match it against every placeholder resolution defined and in the project
            foreach (string stPlaceholder in APEnvironment.PlaceholderResolution.GetPlaceholderNames(targetSettings))
            {
                try
                {
                    // Only FormatException thrown by the resolution is swallowed. Any other
                    // exception ends the whole search.
                    string stDisplayNameResolution = APEnvironment.PlaceholderResolution.ResolvePlaceholder(targetSettings,
                        stPlaceholder, string.Empty, out stResolutionNamespace);
                    if (string.IsNullOrEmpty(stDisplayNameResolution))
                        continue;

                    string stTitle2;
                    AbstractVersion version2;
                    string stCompany2;
                    if (!ParseDisplayName(stDisplayNameResolution, out stTitle2, out version2, out stCompany2))
                        continue;

                    // Only title and company are compared. The version is ignored, so any version
                    // of the same library matches the placeholder's resolution.
                    if (stTitle == stTitle2 && stCompany == stCompany2)
                    {
                        stPlaceholderName = stPlaceholder;
                        stResolution = stDisplayNameResolution;
                        stDefaultNamespace = stResolutionNamespace;
                        return true;
                    }
                }
                catch (FormatException)
                {
                }
            }

            return false;
		}

		/// <summary>
		///  Shows an open file dialog for the user to select one or more libraries
		///  in the file system.
		/// </summary>
		/// <param name="parentWindow">A parent window (or null) for the dialog.</param>
		/// <param name="converterFactoryGuid">The GUID of the converter factory
		///  associated with the selected libraries. Empty if not matching a project converter factory.</param>
		/// <returns>An array with the library file paths if the user made a selection,
		/// otherwise null.</returns>
        internal static string[] SelectLibrariesToInstall(IWin32Window parentWindow, out Guid converterFactoryGuid)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = @"compiled-library";
            openFileDialog.Multiselect = true;
            string sFilter = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileOpenFilter1") + "|";
            sFilter += APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileOpenFilter2") + "|";

            IProjectConverterFactory[] converterFactories = APEnvironment.ObjectMgr.ProjectConverterFactoryManager.Factories;
            Debug.Assert(converterFactories != null);

            LList<Guid> converterFactoryGuidsFilter = new LList<Guid>();
            // Use Guid.Empty as a placeholder for multiple file format filters, 
            // they need not be distinguished in the code following the dialog anyway.
            converterFactoryGuidsFilter.Add(Guid.Empty); // for .compiled-library
            // There is one Guid.Empty for each of the two fixed filters (FileOpenFilter1 and
            // FileOpenFilter2) added above. Removing either one shifts every later FilterIndex
            // onto the wrong factory.
            converterFactoryGuidsFilter.Add(Guid.Empty); // for .compiled-library-ge33

            // If a factory throws partway through, its filter may already be in sFilter without
            // its Guids in the list. Because of that, a throw must come before the append for the
            // mapping to stay aligned.
            for (int i = 0; i < converterFactories.Length; i++)
            {
                try
                {
                    IProjectConverterFactory fact = converterFactories[i];

                    if (fact.ProjectType == ProjectType.Library)
                    {
                        sFilter += fact.FileFilter + "|";
                        // converterFactoryGuid is assigned here only so the out parameter can be
                        // reused as a temporary. Both return paths overwrite it after the dialog
                        // closes.
                        converterFactoryGuid = TypeGuidAttribute.FromObject(fact).Guid;
                        // A filter string holds description|pattern pairs, so half the number of
                        // '|'-separated parts is the number of filters this factory contributes.
                        // For example, "Lib A|*.a|Lib B|*.b" splits into 4 parts, which gives 2
                        // filters and adds 2 copies of the Guid.
                        int nRealFilterCount = fact.FileFilter.Split('|').Length / 2;
                        for (int j = 0; j < nRealFilterCount; j++)
                            converterFactoryGuidsFilter.Add(converterFactoryGuid);
                    }
                }
                catch
                {
                    // ignore exceptions of converter factories (should not occur at all!)
                }
            }

            // add the "All Compatible Files..." filter last, because a file with extension nnn.compiled-library is interpreted as read only!
            sFilter += APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileOpenFilter3");
            // This entry pairs with FileOpenFilter3, which must stay the last filter so that this
            // last list entry lines up with it.
            converterFactoryGuidsFilter.Add(Guid.Empty); // for "All Compatiable Files"-filter

            openFileDialog.Filter = sFilter;
            openFileDialog.Title = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileOpenTitle");

            Guid dialogStateGuid = new Guid("{BCEC2D31-EAE7-49a4-BF92-9D6D816DFA25}");
            FileDialogHelper.RestoreState(openFileDialog, dialogStateGuid);
            if (openFileDialog.ShowDialog(parentWindow) == DialogResult.OK)
            {
                FileDialogHelper.StoreState(openFileDialog, dialogStateGuid);
                // FilterIndex is 1-based, so entry N of the filter string maps to element N-1 of
                // this list. The list must therefore hold exactly one Guid per filter pair, in the
                // same order as the pairs were appended to sFilter.
                converterFactoryGuid = converterFactoryGuidsFilter[openFileDialog.FilterIndex - 1];
                return openFileDialog.FileNames;
            }

            converterFactoryGuid = Guid.Empty;
            return null;
        }

        /// <summary>
        /// Gets the POU type string for a signature;
        /// e.g. PROGRAM, FUNCTION_BLOCK, FUNCTION, ACTION, TRANSITION, VAR_GLOBAL, INTERFACE, STRUCT, or TYPE.
        /// </summary>
        /// <param name="signature">The signature.</param>
        /// <returns>String representing the POU type, or string.Empty if it does not exist.</returns>
        internal static string GetPOUTypeString(ISignature signature)
        {
            if (signature == null)
                return string.Empty;

            if (signature.POUType == Operator.TYPE)
            {
                if (signature.GetFlag(SignatureFlag.UNION))
                    return "UNION";
                if (signature.GetFlag(SignatureFlag.STRUCT))
                    return "STRUCT";
                if (signature.GetFlag(SignatureFlag.ALIAS))
                    return "ALIAS";
                return "TYPE";
            }
            if (signature.POUType == Operator.GLOBAL)
            {
                if (signature.GetFlag(SignatureFlag.ENUM))
                    return "ENUM";

                // add further variable attributes
                LStringBuilder sbResult = new LStringBuilder();
                sbResult.Append("VAR_GLOBAL");
                // Only the first variable's CONSTANT, RETAIN and PERSISTENT flags are reported, so
                // they are taken as representative of the whole global variable list.
                if (signature.All.Length > 0)
                {
                    IVariable var = signature.All[0];
                    if (var.GetFlag(VarFlag.CONSTANT))
                        sbResult.Append(" CONSTANT");
                    if (var.GetFlag(VarFlag.RETAIN))
                        sbResult.Append(" RETAIN");
                    if (var.GetFlag(VarFlag.PERSISTENT))
                        sbResult.Append(" PERSISTENT");
                }
                return sbResult.ToString();
            }

            LStringBuilder sb = new LStringBuilder();

            // add scanner string:
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(string.Empty, false, false, false, false);
            Debug.Assert(scanner != null);
            // POU types other than TYPE and GLOBAL get their text from the scanner's keyword for
            // that operator.
            sb.Append(scanner.GetOperatorText(signature.POUType, true));

            return sb.ToString();
        }

        internal static SignatureFlag ExtractVisibilityFlags(ISignature signature)
        {
            SignatureFlag flags = 0;
            
            if (signature != null)
            {
                if (signature.GetFlag(SignatureFlag.FINAL))
                    flags |= SignatureFlag.FINAL;
                if (signature.GetFlag(SignatureFlag.INTERNAL))
                    flags |= SignatureFlag.INTERNAL;
                if (signature.GetFlag(SignatureFlag.PRIVATE))
                    flags |= SignatureFlag.PRIVATE;
                if (signature.GetFlag(SignatureFlag.PROTECTED))
                    flags |= SignatureFlag.PROTECTED;
            }

            return flags;
        }

        internal static string GetVisibilityString(ISignature signature)
        {
            return GetVisibilityString(ExtractVisibilityFlags(signature));
        }

        internal static string GetVisibilityString(SignatureFlag signatureFlag)
        {
            string stVisibility = string.Empty;
            if ((signatureFlag & SignatureFlag.FINAL) != 0)
                stVisibility += " FINAL";
            if ((signatureFlag & SignatureFlag.INTERNAL) != 0)
                stVisibility += " INTERNAL";
            if ((signatureFlag & SignatureFlag.PRIVATE) != 0)
                stVisibility += " PRIVATE";
            if ((signatureFlag & SignatureFlag.PROTECTED) != 0)
                stVisibility += " PROTECTED";
            // Each flag adds a leading space, and Trim removes the first one, so FINAL together
            // with PROTECTED gives "FINAL PROTECTED".
            return stVisibility.Trim();
        }

        /// <summary>
        /// Gets a meta object stub's the parent object guid.
        /// </summary>
        /// <param name="nProjectHandle">The project handle.</param>
        /// <param name="objectGuid">The object guid.</param>
        /// <returns>The parent object guid, or Guid.Empty if it was not found.</returns>
        internal static Guid GetParentObjectGuid(int nProjectHandle, Guid objectGuid)
        {
            if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                return mos.ParentObjectGuid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Gets all available full display names of unmanaged libraries with the specified placeholder.
        /// Therefore the version specification is set to wildcard and the newest version number available is set at the end.
        /// </summary>
        /// <param name="placeholder">The name of the placeholder.</param>
        /// <returns>All the specified full display names of unmanaged libraries.</returns>
        public static string[] FindNewestCandidatesForPlaceholder(string placeholder)
        {
            Dictionary<string, System.Version> candidates = new Dictionary<string, System.Version>();

            foreach (IManagedLibrary ml in APEnvironment.ManagedLibraryMgr.GetAllLibraries(true))
            {
                try
                {
                    IProjectInfoObject prInfoObject = ml.ProjectInfo;
                    // Check if this library has a placeholder ...
                    object value = prInfoObject == null ? null : prInfoObject.GetValue("Placeholder");
                    // Only libraries whose "Placeholder" project info value is a string equal to
                    // the requested name qualify. Libraries whose version is not exact, such as a
                    // wildcard, are skipped.
                    if (value != null && value is string && ((string)value) == placeholder
                        && Common.ParseDisplayName(ml.DisplayName, out string stTitle, out AbstractVersion version, out string compNote)
                        && version is ExactVersion)
                    {
                        // The version is replaced by '*' so that every version of the same title
                        // and company shares one key. The key then keeps the highest ExactVersion
                        // seen, and the '*' is swapped back for that version afterwards.
                        string fullDisplayName = $"{stTitle}, * ({compNote})";
                        candidates.TryGetValue(fullDisplayName, out var newestVersion);
                        // A missing key leaves newestVersion null, and that case always stores the
                        // current version.
                        if (newestVersion == null || newestVersion < ((ExactVersion)version).ToVersion())
                        {
                            candidates[fullDisplayName] = ((ExactVersion)version).ToVersion();
                        }
                    }
                }
                catch
                {
                    // ignore exceptions of projectInfo/Version:
                    // in case of a missing file this would otherwise crash the dialog
                }
            }

            List<string> names = new List<string>();
            foreach (KeyValuePair<string, Version> pair in candidates)
            {
                var nameTemplate = pair.Key;
                var version = pair.Value;
                // Replace swaps every '*' in the key, so a '*' inside the title or company would
                // be replaced by the version too.
                var name = nameTemplate.Replace("*", version.ToString());
                names.Add(name);
            }


            // The dictionary has no defined order, so the result is sorted to give callers a
            // stable, ordinal-by-culture sorted list.
            names.Sort();
            return names.ToArray();
        }

        /// <summary>
        /// Gets display name from project.
        /// </summary>
        /// <param name="projectHandle">The handle of a project.</param>
        /// <returns>The display name of the specified project.</returns>
        public static string GetDisplayName(int projectHandle)
        {
            IMetaObject prInfoMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, GUID_PROJECTINFOOBJECT);
            Debug.Assert(prInfoMetaObject != null);
            IProjectInfoObject prInfoObject = prInfoMetaObject.Object as IProjectInfoObject;
            if (prInfoObject == null)
                return string.Empty;

            string stTitle = prInfoObject.GetValue("Title") as string;
            IVersion version = prInfoObject.GetValue("Version") as IVersion;
            string stCompany = prInfoObject.GetValue("Company") as string;
            // Missing values format as empty, for example "Foo,  ()". The null version prints as
            // nothing.
            return string.Format("{0}, {1} ({2})", stTitle, version, stCompany);
        }

        /// <summary>
        /// Get whether the specified string is a compiled library based on its file path.
        /// </summary>
        /// <param name="stPath">The file path.</param>
        /// <returns>True if it is a compiled library based on its file path.</returns>
        public static bool IsCompiledLibrary(string stPath)
        {
            // Both compiled extensions are matched ignoring case. Any other extension, including a
            // missing one, gives false.
            return (string.Equals(Path.GetExtension(stPath), ".compiled-library", StringComparison.OrdinalIgnoreCase) || 
                string.Equals(Path.GetExtension(stPath), ".compiled-library-ge33", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Gets the list of the display names of libraries that are blacklisted in the Device Descriotion (DD) file as obtained from the target settings containing the relevant information.
        /// </summary>
        /// <param name="lmo">The library manager object. Not the device object!</param>
        /// <returns>The list of the blacklisted libraries as string.</returns>
        internal static IList<string> GetBlacklistedLibrariesForLibManObject(ILibManObject lmo)
        {
            IList<string> bannedLibraryDisplayNames = null;

            if (lmo != null && lmo.MetaObject != null)
            {
                IDeviceIdentification deviceIdentification = GetDeviceIdentification(GetParentDeviceObject(lmo.MetaObject.ProjectHandle, lmo.MetaObject.ObjectGuid));

                if (deviceIdentification != null)
                {
                    ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification);

                    // Sections["library-management"] is checked here and checked again in the
                    // called method. The result stays null when any step is missing, so callers
                    // must handle null as well as a list.
                    if (targetSettings != null && targetSettings.Sections != null
                        && targetSettings.Sections["library-management"] != null && targetSettings.Sections["library-management"].SubSections != null)
                    {
                        bannedLibraryDisplayNames = GetBlacklistedLibrariesFromDeviceDescr(targetSettings);
                    }
                }
            }

            return bannedLibraryDisplayNames;
        }

        /// <summary>
        /// Assistant method that gets the list of the display names of the libraries that are blacklisted in the Device Description (DD) file as obtained from the target settings containing the relevant information.
        /// This method can be used directly for batch export and similar scenarios.
        /// </summary>
        /// <param name="targetSettings">The target settings for the device target.</param>
        /// <returns>The list of the blacklisted libraries as string.</returns>
        internal static IList<string> GetBlacklistedLibrariesFromDeviceDescr(ITargetSettings targetSettings)
        {
            IList<string> bannedLibraryDisplayNames = null;

            if (targetSettings != null
                && targetSettings.Sections["library-management"] != null
                && targetSettings.Sections["library-management"].SubSections["blacklisted-libraries"] != null
                && targetSettings.Sections["library-management"].SubSections["blacklisted-libraries"].Settings != null)
            {
                foreach (ITargetSetting bannedLibrarySetting in targetSettings.Sections["library-management"].SubSections["blacklisted-libraries"].Settings)
                {
                    if (bannedLibrarySetting.DefaultValue is string)
                    {
                        string bannedLibraryDisplayName = bannedLibrarySetting.DefaultValue.ToString();

                        // Only wildcard-version entries of the form "Title, * (Company)" are kept.
                        // An entry with a concrete version is dropped here and can never block a
                        // library.
                        if (bannedLibraryDisplayName.Contains(", * ("))
                        {
                            // The list is created lazily, so this method returns null, never an
                            // empty list, when no wildcard entry exists.
                            if (bannedLibraryDisplayNames == null)
                            {
                                bannedLibraryDisplayNames = new LList<string>();
                            }
                            bannedLibraryDisplayNames.Add(bannedLibraryDisplayName);
                        }
                    }
                }
            }

            return bannedLibraryDisplayNames;
        }

        /// <summary>
        /// Checks if a library is blacklisted in the device description (DD file).
        /// </summary>
        /// <param name="stDisplayName">The display name of the library.</param>
        /// <param name="blacklistedLibraries">The list of blacklisted libraries.</param>
        /// <returns>True if library is blacklisted, False otherwise.</returns>
        internal static bool IsLibraryBlacklistedInDeviceDescr(string stDisplayName, IList<string> blacklistedLibraries)
        {
            // Check if a library in AllLibraries list equals the display name of a blacklisted library or an element of the blacklisted libraries list but with any possible lib version
            if (blacklistedLibraries == null || blacklistedLibraries.Count == 0 || string.IsNullOrEmpty(stDisplayName))
            {
                return false;
            }

            // An exact match is checked first. The wildcard form is tried only after that.
            if (blacklistedLibraries.Contains(stDisplayName))
            {
                return true;
            }

            string[] stDisplayNameParts = stDisplayName.Split(',', '(');

            // Any extra comma or '(' in the title or company gives more than three parts. Such
            // names only match when the blacklist contains the exact display name.
            if (stDisplayNameParts.Length == 3 && !string.IsNullOrEmpty(stDisplayNameParts[0]) && !string.IsNullOrEmpty(stDisplayNameParts[2]))
            {
                return blacklistedLibraries.Contains(stDisplayNameParts[0] + ", * (" + stDisplayNameParts[2]);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the surrounding device object (which is an ancestor of the specified object).
        /// </summary>
        /// <param name="nProjectHandle">The project holding the specified object.</param>
        /// <param name="objectGuid">The object whose ancestors to search.</param>
        /// <returns>The surrounding device objects, or null if it was not found.</returns>
        internal static IMetaObjectStub GetParentDeviceObject(int nProjectHandle, Guid objectGuid)
        {
            // The walk starts at the object itself, so a device object returns itself. Guid.Empty
            // as a parent ends the walk with null.
            while (objectGuid != Guid.Empty)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                Debug.Assert(mos != null);
                // The type is tested on the stub, so no object is loaded during the walk.
                if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
                   return mos;
                objectGuid = mos.ParentObjectGuid;
            }
            return null;
        }

        /// <summary>
        /// Gets the device identification, if there is one stored in the meta object.
        /// </summary>
        /// <param name="mos">The meta object.</param>
        /// <returns>The device identification, or null if it was not found.</returns>
        internal static IDeviceIdentification GetDeviceIdentification(IMetaObjectStub mos)
        {
            if (mos == null)
                return null;

            // directly search in properties ...
            foreach (IObjectProperty property in mos.Properties)
            {
                if (property is IDeviceProperty)
                    return ((IDeviceProperty)property).DeviceIdentification;
            }

            // ... or load object
            IMetaObject objProj = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
            if (objProj.Object is IDeviceObject5)
                return ((IDeviceObject5)objProj.Object).DeviceIdentificationNoSimulation;
            if (objProj.Object is IDeviceObject)
                return ((IDeviceObject)objProj.Object).DeviceIdentification;

            return null;
        }

        #region Nested Child classes
        [Core.Components.TypeGuidAttribute("{55EF1583-AFDC-4af3-8996-263C58C2FB97}")]
        [Core.StorageVersionAttribute("3.3.0.0")]
        public class LibManItemCollection : Core.Objects.GenericObject2
        {
            [Core.Objects.DefaultSerializationAttribute("Items")]
            [Core.StorageVersionAttribute("3.3.0.0")]
            [Core.StorageSaveAsNonGenericCollectionAttribute("3.3.0.0-3.5.0.255")]
            public LList<ILibManItem> _itemList = new LList<ILibManItem>();

            /// <summary>
            /// Initializes a new instance of the <see cref="LibManItemCollection"/> class.
            /// </summary>
            public LibManItemCollection()
            {
            }

            public LibManItemCollection(ILibManItem[] items)
            {
                // AddRange throws on a null array, so callers must pass an array, which may be
                // empty.
                _itemList.AddRange(items);
            }

            public ILibManItem[] Items
            {
                get { return _itemList.ToArray(); }
            }
        }
        #endregion


        static readonly Guid GUID_DOCUMENTATIONPROPERTY = new Guid("{613C3058-08E8-47fc-A572-4B88D0C9FFC8}");

		/// <summary>
		/// The Guid for the ProjectInformationObject where some information is stored (like version, ...)
		/// </summary>
		public static readonly Guid GUID_PROJECTINFOOBJECT = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");

        /// <summary>
        /// The null version; it is equal to the version string '0.0.0.0'.
        /// This version is used when a version is missing entirely, or is expected to be missing.
        /// </summary>
        public static readonly System.Version NULL_VERSION = new System.Version(0,0,0,0);
    }
}

/*
 * Static helpers for the documentation view that work with libraries, signatures and placeholders.
 * Library items go to and from byte arrays by wrapping them in a LibManItemCollection and running
 * it through a binary archive writer or reader. Display names of the form "Title, Version
 * (Company)" are split by ParseDisplayName, and both placeholder lookups depend on it. Variable
 * lists follow base signatures through the precompile context that owns each signature, so
 * inherited variables are included. Service objects are fetched on first access and cached in
 * private static fields that every caller shares.
 */
#region using
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

using Microsoft.Win32;

using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;
#endregion

namespace EvreZo.Inverter.BrilaVia.Model.DocumentationView;

/// <summary>
/// Common methods and fields for documentation view
/// </summary>
internal abstract class Common
{
    #region Static Methods

    /// <summary>
    /// Recreates library items from a byte array created by
    /// LibManItemsToByteArray.
    /// </summary>
    /// <param name="data">Byte array holding the serialized items.</param>
    /// <returns>Library items or null.</returns>
    public static ILibManItem[] ByteArrayToLibManItems(byte[] data)
    {
        // Wraps the given bytes in a stream. The reader is created from its component GUID and
        // must be initialized with that stream before Load is called.
        ChunkedMemoryStream stream = new ChunkedMemoryStream(data);
        IArchiveReader reader = ComponentManager.Singleton.CreateInstance<IArchiveReader>(GUID_BINARYARCHIVEREADER);
        reader.Initialize(stream);
        // Load returns a plain object. The as-cast gives null when the archive holds anything
        // other than a LibManItemCollection, and the method then returns null instead of throwing.
        LibManItemCollection? collection = reader.Load() as LibManItemCollection;
        // The stream is closed once Load has returned, before the result is checked, so only the
        // loaded collection is used after this point.
        stream.Close();
        if (collection == null)
        {
            return null;
        }
        else
        {
            // Items builds a new array from the collection's internal list, so the caller gets its
            // own array.
            return collection.Items;
        }
    }

    /// <summary>
    /// Adds literal output for known flags. Useful to get visibility flags for a signature.
    /// </summary>
    /// <param name="signature">Signature containing the flags.</param>
    /// <returns>SignatureFlags containing all known flags.</returns>
    internal static SignatureFlag ExtractVisibilityFlags(ISignature? signature)
    {
        // Starts with no flags set. A null signature therefore yields zero, which
        // GetVisibilityString turns into an empty string.
        SignatureFlag signatureFlag = 0;
        if (signature != null)
        {
            // Only Final, Internal, Protected and Private are copied. Every other flag on the
            // signature is dropped, so the result holds visibility information only.
            if (signature.GetFlag(SignatureFlag.Final))
            {
                signatureFlag |= SignatureFlag.Final;
            }
            if (signature.GetFlag(SignatureFlag.Internal))
            {
                signatureFlag |= SignatureFlag.Internal;
            }
            if (signature.GetFlag(SignatureFlag.Protected))
            {
                signatureFlag |= SignatureFlag.Protected;
            }
            if (signature.GetFlag(SignatureFlag.Private))
            {
                signatureFlag |= SignatureFlag.Private;
            }
        }
        return signatureFlag;
    }

    public static string[] FindNewestCandidatesForPlaceholder(string placeholder)
    {
        Dictionary<string, Version> versionTable = new Dictionary<string, Version>();

        foreach (IManagedLibrary libraryCandidate in Common.ManagedLibraryMgr.GetAllLibraries(true))
        {
            // Any exception while reading one library, such as an unparsable version, skips only
            // that library. The loop then continues with the next one.
            try
            {
                // All three conditions must hold: the placeholder matches exactly (case-sensitive
                // ==), the display name parses, and the parsed version is an ExactVersion.
                // Libraries with any other kind of version are not counted.
                if (libraryCandidate.ProjectInfo?.GetValue("Placeholder") is string libPlaceholder && libPlaceholder == placeholder
                    && ParseDisplayName(libraryCandidate.DisplayName, out string title, out AbstractVersion? version, out string company)
                    && version is ExactVersion guessedExactVersion)
                {
                    versionTable.TryGetValue(string.Format("{0}, * ({1})", title, company), out Version? currentTableVersion);
                    // An entry is replaced only when it is missing or holds a strictly smaller
                    // version. When two libraries report the same version, the one enumerated
                    // first stays.
                    if (currentTableVersion == null || currentTableVersion < guessedExactVersion.ToVersion())
                    {
                        versionTable[string.Format("{0}, * ({1})", title, company)] = guessedExactVersion.ToVersion();
                    }
                }
            }
            catch
            {
                // Ignore libraries with unknown version forms.
            }
        }

        List<string> stringList = new List<string>();
        foreach (KeyValuePair<string, Version> kvp in versionTable)
        {
            string listEntry = kvp.Key.Replace("*", kvp.Value.ToString());
            stringList.Add(listEntry);
        }

        // This is an ordinary string sort of the finished entries, so titles come out
        // alphabetically and are not ordered by version number.
        stringList.Sort();
        return stringList.ToArray();
    }

    /// <summary>
    /// Find the placeholder name that is resovled to the library with the given display name.
    /// </summary>
    /// <param name="stDisplayName">Display name of a library</param>
    /// <param name="stPlaceholderName">Out: Placeholder name used to resolve the library.</param>
    internal static bool FindPlaceholderForLibrary(ITargetSettings targetSettings, string stDisplayName, out string stPlaceholderName, out string stResolution, out string stDefaultNamespace)
    {
        // All outputs are set to null first, so every false return leaves them null.
        stPlaceholderName = null;
        stResolution = null;
        stDefaultNamespace = null;

        // The resolution service is created once and cached in a static field. If creation throws,
        // the method returns false and the field stays null, so the next call tries again.
        if (s_placeholderResolution == null)
        {
            try
            {
                s_placeholderResolution = ComponentManager.Singleton.CreateInstance<ILibraryPlaceholderResolution>(GUID_PLACEHOLDERRESOLUTION);
            }
            catch
            {
                return false;
            }
        }

        // Lookups need ILibraryPlaceholderResolution2. If the service lacks it, nothing is
        // searched and the method returns false.
        ILibraryPlaceholderResolution2? placeholderRes = s_placeholderResolution as ILibraryPlaceholderResolution2;
        if (placeholderRes != null)
        {
            string targetName, targetCompany;
            AbstractVersion targetVersion;
            // The display name to match must parse into title, version and company, otherwise
            // there is nothing to compare against.
            if (!ParseDisplayName(stDisplayName, out targetName, out targetVersion, out targetCompany))
            {
                return false;
            }

            foreach (string ph in placeholderRes.GetPlaceholderNames(targetSettings))
            {
                string phTargetName;
                AbstractVersion phTargetVersion;
                string phTargetCompany;

                // Resolves every placeholder known for the target settings, passing an empty
                // string as the second argument. The default namespace comes back through the out
                // parameter.
                string phResolution = placeholderRes.ResolvePlaceholder(targetSettings, ph, string.Empty, out string defaultNamespace);
                // Compares only title and company and ignores the version. A placeholder that
                // resolves to another version of the same library still matches, and the first
                // matching placeholder in enumeration order wins.
                if (!string.IsNullOrEmpty(phResolution) && ParseDisplayName(phResolution, out phTargetName, out phTargetVersion, out phTargetCompany) && targetName == phTargetName && targetCompany == phTargetCompany)
                {
                    // Found resolution with matching title and company
                    stPlaceholderName = ph;
                    stResolution = phResolution;
                    stDefaultNamespace = defaultNamespace;
                    return true;
                }
            }
        }

        // Not found
        return false;
    }

    /// <summary>
    /// Inheritance recursive function to fill variable list
    /// </summary>
    /// <param name="signature">Signature from which and its base signatures the variables should be listed</param>
    /// <param name="listToFill">List receiving the variables.</param>
    /// <param name="stInheritedFrom">Name of the signature the variables are inherited from, or null.</param>
    private static void GetAllVariables(ISignature2 signature, IList<VariableInfo> listToFill, string? stInheritedFrom)
    {
        // Recurses into the base before adding the signature's own variables, so inherited
        // variables come first. For example, with C extending B extending A, calling with C and
        // null lists A's variables tagged "A", then B's tagged "B", then C's untagged.
        ISignature2 baseSignature = GetBaseSignature(signature);
        if (baseSignature != null)
        {
            // Each level passes the base's OrgName as the inherited-from label. The recursion ends
            // when GetBaseSignature returns null.
            GetAllVariables(baseSignature, listToFill, baseSignature.OrgName);
        }

        foreach (IVariable v in signature.All)
        {
            listToFill.Add(new VariableInfo(v, stInheritedFrom));
        }
    }

    /// <summary>
    /// Gets all variables of all categories of a signature.
    /// </summary>
    /// <param name="signature">Signature to read variables.</param>
    /// <param name="inputList">Out: List of input variables.</param>
    /// <param name="inOutList">Out: List of inout variables.</param>
    /// <param name="outputList">Out: List of output variables.</param>
    public static void GetAllVariables(ISignature signature, out IList<VariableInfo> inputList, out IList<VariableInfo> inOutList, out IList<VariableInfo> outputList, out IList<VariableInfo> allList)
    {
        // A null signature throws instead of producing empty lists.
        if (signature == null)
        {
            throw new ArgumentNullException(nameof(signature));
        }

        // All four lists are created before either branch runs, so callers always get non-null
        // lists even when they stay empty.
        inputList = new LList<VariableInfo>();
        inOutList = new LList<VariableInfo>();
        outputList = new LList<VariableInfo>();
        allList = new LList<VariableInfo>();

        // The inheritance-aware path needs both ISignature2 and ILanguageModelManager4. Otherwise
        // the fallback below lists only the signature's own variables, all with a null
        // inherited-from label.
        if (signature is ISignature2 && SystemInstances.LanguageModelMgr is ILanguageModelManager4)
        {
            LList<VariableInfo> list = new LList<VariableInfo>();

            GetAllVariables((ISignature2)signature, list, null);

            foreach (VariableInfo varInfo in list)
            {
                // The first matching flag decides the category, checked in the order Input, InOut,
                // Output, Local/Internal. A variable with none of these flags goes into no list,
                // not even allList.
                if (varInfo.Variable.GetFlag(VarFlag.Input))
                {
                    inputList.Add(varInfo);
                    allList.Add(varInfo);
                }
                else if (varInfo.Variable.GetFlag(VarFlag.InOut))
                {
                    inOutList.Add(varInfo);
                    allList.Add(varInfo);
                }
                else if (varInfo.Variable.GetFlag(VarFlag.Output))
                {
                    outputList.Add(varInfo);
                    allList.Add(varInfo);
                }
                else if (varInfo.Variable.GetFlag(VarFlag.Local) || varInfo.Variable.GetFlag(VarFlag.Internal))
                {
                    allList.Add(varInfo);
                }
            }
        }
        else
        {
            // In the fallback, allList is filled in this order: inputs, in-outs, outputs, locals,
            // and then the internal variables found below.
            foreach (IVariable input in signature.Inputs)
            {
                VariableInfo info = new VariableInfo(input, null);
                inputList.Add(info);
                allList.Add(info);
            }
            foreach (IVariable input in signature.InOuts)
            {
                VariableInfo info = new VariableInfo(input, null);
                inOutList.Add(info);
                allList.Add(info);
            }
            foreach (IVariable output in signature.Outputs)
            {
                VariableInfo info = new VariableInfo(output, null);
                outputList.Add(info);
                allList.Add(info);
            }
            foreach (IVariable local in signature.Locals)
            {
                VariableInfo info = new VariableInfo(local, null);
                allList.Add(info);
            }

            // Internal variables are taken from All by their flag and appended after the locals.
            foreach (IVariable variable in signature.All)
            {
                if (variable.GetFlag(VarFlag.Internal))
                {
                    VariableInfo info = new VariableInfo(variable, null);
                    allList.Add(info);
                }
            }
        }
    }

    /// <summary>
    /// Returns the base signature of a signature if it exists.
    /// </summary>
    /// <param name="signature">Signature to retrieve the base signature from.</param>
    /// <returns>Base signature or null.</returns>
    private static ISignature2 GetBaseSignature(ISignature2 signature)
    {
        // Returns null for a null signature or for one without a base expression, which ends the
        // recursion in GetAllVariables.
        if (signature == null)
        {
            return null;
        }
        else if (signature.BaseExpression == null)
        {
            return null;
        }
        else
        {
            // The base name is resolved in the precompile context that owns the signature. Without
            // such a context the base cannot be found and null is returned.
            IPreCompileContext2 preContext = GetPrecompileContextOfSignature(signature);
            if (preContext == null)
                return null;
            // Creates a scope from the context with Guid.Empty and looks up the base expression
            // globally. A result that is not an ISignature2 becomes null.
            IPrecompileScope2 scope = preContext.CreatePrecompileScope(Guid.Empty) as IPrecompileScope2;
            return scope.FindSignatureGlobal(signature.BaseExpression) as ISignature2;
        }
    }

    /// <summary>
    /// Gets the <see cref="ILibraryCategory.DisplayName"/> from a <see cref="IManagedLibrary.CategoryIds"/>.
    /// </summary>
    /// <param name="library"><see cref="IManagedLibrary.CategoryIds"/> contaning the IDs of the categories.</param>
    /// <returns>Collection of category display names.</returns>
    public static ICollection<string> GetCategories(IManagedLibrary2 library)
    {
        // A null library throws instead of returning an empty collection.
        if (library == null)
        {
            throw new ArgumentNullException(nameof(library));
        }

        LList<string> categoryList = new LList<string>();
        // A null CategoryIds gives an empty collection. Otherwise there is one display name per
        // ID, in ID order, and duplicates are kept.
        if (library.CategoryIds != null)
        {
            foreach (Guid categoryId in library.CategoryIds)
            {
                categoryList.Add(GetCategoryDisplayName(categoryId));
            }
        }

        return categoryList;
    }

    /// <summary>
    /// Gets the display name of a category.
    /// </summary>
    /// <param name="categoryId">ID of the category.</param>
    /// <returns>Display name including its parent categories, separated by '|'.</returns>
    public static string GetCategoryDisplayName(Guid categoryId)
    {
        // Without IManagedLibraryManager2 no categories can be looked up, so the result is an
        // empty string.
        if (!(ManagedLibraryMgr is IManagedLibraryManager2))
        {
            return string.Empty;
        }
        LStringBuilder categoryDisplayName = new LStringBuilder();
        // Walks from the category up through its parents and puts each localized name in front, so
        // the root comes first. For example, "Timers" under "Util" gives "Util|Timers". The walk
        // stops when a lookup returns null.
        for (ILibraryCategory category = ((IManagedLibraryManager2)ManagedLibraryMgr).GetLibraryCategory(categoryId); category != null; category = ((IManagedLibraryManager2)ManagedLibraryMgr).GetLibraryCategory(category.ParentCategoryId))
        {
            if (categoryDisplayName.Length > 0)
            {
                // The separator goes in before the next name is put in front, so the result never
                // starts or ends with '|'.
                categoryDisplayName.Insert(0, "|");
            }
            categoryDisplayName.Insert(0, category.GetLocalizedName(CultureInfo.CurrentUICulture, true));
            // Stops at a root category so that no lookup is made for Guid.Empty.
            if (category.ParentCategoryId == Guid.Empty)
            {
                break;
            }
        }
        return categoryDisplayName.ToString();
    }

    /// <summary>
    /// Gets a documentation property from an object if it exists.
    /// </summary>
    /// <param name="nProjectHandle">Object's project.</param>
    /// <param name="objectGuid">Object's guid.</param>
    /// <param name="stObjectName">Out: Object's name.</param>
    /// <param name="bIsFolder">Out: Indicates whether the object is a folder.</param>
    /// <returns>Object's documentation property or null.</returns>
    public static IDocumentationProperty GetDocumentationProperty(int nProjectHandle, Guid objectGuid, out string stObjectName, out bool bIsFolder)
    {
        // The object's existence is checked first. A missing object yields an empty name, false
        // and null.
        if (SystemInstances.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
        {
            IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
            stObjectName = metaObject.Name;
            bIsFolder = metaObject.Object is IFolderObject;
            // The documentation property is looked up by its fixed GUID. The as-cast gives null
            // when the object has no such property or it has another type.
            return metaObject.GetProperty(GUID_DOCUMENTATIONPROPERTY) as IDocumentationProperty;
        }
        else
        {
            stObjectName = string.Empty;
            bIsFolder = false;
            return null;
        }
    }

    /// <summary>
    /// Gets the library context from a library path.
    /// </summary>
    /// <param name="stLibraryPath">Project-relative path to the library or full file path.</param>
    /// <returns>Matching library context or null.</returns>
    internal static IPreCompileContext GetLibraryContext(string stLibraryPath)
    {
        // Returns the first library context whose LibraryPath equals the argument, ignoring case,
        // or null if none does. The argument is compared as given and is not normalized here.
        ILanguageModelManager6 lmm6 = SystemInstances.LanguageModelMgr as ILanguageModelManager6;
        foreach (IPreCompileContext contextCandidate in lmm6.LibraryContexts)
        {
            if (string.Equals(contextCandidate.LibraryPath, stLibraryPath, StringComparison.OrdinalIgnoreCase))
            {
                return contextCandidate;
            }
        }
        return null;
    }

    /// <summary>
    /// Gets the parent guid of an object.
    /// </summary>
    /// <param name="nProjectHandle">Object's project.</param>
    /// <param name="objectGuid">Object's guid.</param>
    /// <returns>Parent guid or Guid.Empty.</returns>
    internal static Guid GetParentObjectGuid(int nProjectHandle, Guid objectGuid)
    {
        if (SystemInstances.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
        {
            // The object's stub is read only to get its parent GUID. Missing objects give
            // Guid.Empty.
            return SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid).ParentObjectGuid;
        }
        return Guid.Empty;
    }

    /// <summary>
    /// Human-readable representation of the signature's operator type.
    /// </summary>
    /// <param name="signature">Signature to get the operator text from.</param>
    internal static string GetPOUTypeString(ISignature signature)
    {
        // Returns an empty string for null. For data types the flags are checked in the order
        // Union, Struct, TypeDef, and "TYPE" is the fallback.
        if (signature == null)
        {
            return string.Empty;
        }
        else if (signature.POUType == Operator.Any_Data_Type)
        {
            if (signature.GetFlag(SignatureFlag.Union))
            {
                return "UNION";
            }
            else if (signature.GetFlag(SignatureFlag.Struct))
            {
                return "STRUCT";
            }
            else if (signature.GetFlag(SignatureFlag.TypeDef))
            {
                return "ALIAS";
            }
            else
            {
                return "TYPE";
            }
        }
        else if (signature.POUType == Operator.Declaration)
        {
            // Declarations are either enumerations or global variable lists.
            if (signature.GetFlag(SignatureFlag.Enumeration))
            {
                return "ENUM";
            }
            else
            {
                LStringBuilder sb = new LStringBuilder();
                sb.Append("VAR_GLOBAL");
                // Qualifiers are read from the first variable only. For example, a first variable
                // that is Constant and Retain gives "VAR_GLOBAL CONSTANT RETAIN", and an empty
                // list gives plain "VAR_GLOBAL".
                if (signature.All.Length > 0)
                {
                    IVariable variable = signature.All[0];
                    if (variable.GetFlag(VarFlag.Constant))
                    {
                        sb.Append(" CONSTANT");
                    }
                    if (variable.GetFlag(VarFlag.Retain))
                    {
                        sb.Append(" RETAIN");
                    }
                    if (variable.GetFlag(VarFlag.Persistent))
                    {
                        sb.Append(" PERSISTENT");
                    }
                }

                return sb.ToString();
            }
        }

        LStringBuilder sBuilder = new LStringBuilder();
        // For every other POU type, a scanner is created on an empty source only to turn the
        // operator into its keyword text.
        IScanner scanner = SystemInstances.LanguageModelMgr.CreateScanner(string.Empty, false, false, false, false);
        sBuilder.Append(scanner.GetOperatorText(signature.POUType, true));
        return sBuilder.ToString();
    }

    /// <summary>
    /// Gets the compiler context from a signature.
    /// </summary>
    /// <param name="signature">Signature to get the compiler context from.</param>
    private static IPreCompileContext2 GetPrecompileContextOfSignature(ISignature signature)
    {
        // Handles three cases. A null signature gives null. A library signature is matched against
        // the library contexts by path, ignoring case. A project signature gets its context from
        // FindSignature through the out parameter.
        IPreCompileContext preContext = null;
        if (signature == null)
        {
            return null;
        }
        else if (!string.IsNullOrEmpty(signature.LibraryPath))
        {
            IPreCompileContext[] contextList = SystemInstances.LanguageModelMgr.LibraryContexts;
            foreach (IPreCompileContext contextCandidate in contextList)
            {
                if (string.Equals(signature.LibraryPath, contextCandidate.LibraryPath, StringComparison.OrdinalIgnoreCase))
                {
                    // The direct cast expects the matching library context to implement
                    // IPreCompileContext2. In the project branch below, the as-cast gives null
                    // instead.
                    return (IPreCompileContext2)contextCandidate;
                }
            }
            return null;
        }
        else
        {
            SystemInstances.LanguageModelMgr.FindSignature(signature.ObjectGuid, out preContext);
            return preContext as IPreCompileContext2;
        }
    }

    /// <summary>
    /// Gets a signature or property info from an object inside an ILibManItem structure.
    /// </summary>
    /// <param name="item">Library item containing the object.</param>
    /// <returns>Signature or property info, or null.</returns>
    public static SignatureOrPropertyInfo? GetSignatureOrPropertyInfo(ILibManItem item, Guid objectGuid, Guid parentObjectGuid)
    {
        // Finds the library context for the item, then looks the object up as a signature. If that
        // fails, it treats the object as a property declared in the parent signature. Returns null
        // whenever no context or match is found.
        IPreCompileContext[] contextList = SystemInstances.LanguageModelMgr.LibraryContexts;
        if (contextList != null)
        {
            IPreCompileContext targetContext = null;
            foreach (IPreCompileContext contextCandidate in contextList)
            {
                string itemName;
                // The name matched against LibraryPath depends on the item type. A managed library
                // uses its display name, a placeholder uses the display name of its effective
                // resolution, and any other item uses Name.
                if (item is IManagedLibManItem)
                {
                    itemName = ((IManagedLibManItem)item).ManagedLibrary.DisplayName;
                }
                else if (item is IPlaceholderLibManItem)
                {
                    itemName = ((IPlaceholderLibManItem)item).EffectiveResolution.DisplayName;
                }
                else
                {
                    itemName = item.Name;
                }

                if (string.Compare(contextCandidate.LibraryPath, itemName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    targetContext = contextCandidate;
                    break;
                }
            }
            if (targetContext != null)
            {
                // A signature with the object's GUID is the direct hit.
                ISignature targetSignature = targetContext.GetSignature(objectGuid);
                if (targetSignature != null)
                {
                    return new SignatureOrPropertyInfo(targetSignature);
                }

                // Maybe it's a property
                targetSignature = targetContext.GetSignature(parentObjectGuid);
                // Searches the parent signature for a variable that carries both the property
                // attribute and the message GUID attribute, and whose GUID equals the object GUID.
                if (targetSignature != null && targetSignature.All != null)
                {
                    foreach (IVariable varCandidate in targetSignature.All)
                    {
                        if (varCandidate.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) && varCandidate.HasAttribute(CompileAttributes.ATTRIBUTE_MESSAGE_GUID))
                        {
                            try
                            {
                                // The attribute text is parsed as a Guid. A malformed value
                                // throws, and the empty catch below skips just that variable.
                                Guid propGuid = new Guid(varCandidate.GetAttributeValue(CompileAttributes.ATTRIBUTE_MESSAGE_GUID));
                                if (propGuid == objectGuid)
                                {
                                    // Found it!
                                    // Get separate accessor method info;
                                    ISignature getSig = null;
                                    ISignature setSig = null;
                                    // Accessors are found among the parent's sub-signatures by
                                    // exact name. For example, property "Speed" pairs with
                                    // "__getSpeed" and "__setSpeed", and either may stay null when
                                    // no such accessor exists.
                                    foreach (ISignature subSig in targetContext.GetSubSignatures(parentObjectGuid))
                                    {
                                        if (subSig.OrgName == "__get" + varCandidate.OrgName)
                                        {
                                            getSig = subSig;
                                        }
                                        else if (subSig.OrgName == "__set" + varCandidate.OrgName)
                                        {
                                            setSig = subSig;
                                        }
                                    }
                                    return new SignatureOrPropertyInfo(new PropertyInfo(varCandidate, getSig, setSig));
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Human-readable representation of the signature's visibility.
    /// </summary>
    /// <param name="signature">Signature to evaluate</param>
    internal static string GetVisibilityString(ISignature signature)
    {
        // Combines flag extraction and formatting. A null signature yields an empty string.
        return GetVisibilityString(ExtractVisibilityFlags(signature));
    }

    /// <summary>
    /// Human-readable representation of the visibility flags.
    /// </summary>
    /// <param name="signatureFlag">Flags to evaluate</param>
    internal static string GetVisibilityString(SignatureFlag signatureFlag)
    {
        // Keywords always appear in the order FINAL, INTERNAL, PRIVATE, PROTECTED, whatever order
        // the flags were set in. Each is added with a leading space and the result is trimmed, so
        // Final|Protected gives "FINAL PROTECTED" and no flags give an empty string.
        string visibilityString = string.Empty;
        if ((signatureFlag & SignatureFlag.Final) != 0)
        {
            visibilityString += " FINAL";
        }
        if ((signatureFlag & SignatureFlag.Internal) != 0)
        {
            visibilityString += " INTERNAL";
        }
        if ((signatureFlag & SignatureFlag.Private) != 0)
        {
            visibilityString += " PRIVATE";
        }
        if ((signatureFlag & SignatureFlag.Protected) != 0)
        {
            visibilityString += " PROTECTED";
        }
        return visibilityString.Trim();
    }

    /// <summary>
    /// Helper function to store <see cref="ILibManItem"/>s as a byte array.
    /// This byte array can be used in clipboard operations.
    /// </summary>
    /// <param name="items">Library items to store.</param>
    public static byte[] LibManItemsToByteArray(ILibManItem[] items)
    {
        // Reverse of ByteArrayToLibManItems. The writer comes from its component GUID and writes
        // with Unicode encoding into an in-memory stream.
        ChunkedMemoryStream stream = new ChunkedMemoryStream();
        // The items are wrapped in a single container so that the reader can load them back as one
        // LibManItemCollection.
        LibManItemCollection container = new LibManItemCollection(items);
        IArchiveWriter writer = ComponentManager.Singleton.CreateInstance<IArchiveWriter>(GUID_BINARYARCHIVEWRITER);
        writer.Initialize(stream, Encoding.Unicode);
        writer.Save(container);
        stream.Close();
        return stream.ToArray();
    }

    /// <summary>
    /// Returns a normalized representation of the given path.
    /// </summary>
    public static string NormalizePath(string stPath)
    {
        bool bIsValid;
        // Same as the overload below, but the validity result is discarded.
        return NormalizePath(stPath, out bIsValid);
    }

    /// <summary>
    /// Returns a normalized representation of the given path.
    /// </summary>
    public static string NormalizePath(string stPath, out bool bIsValid)
    {
        try
        {
            // Set before parsing so that it is true on every path that does not throw.
            bIsValid = true;
            Uri newUri = new Uri(stPath);
            return newUri.IsFile ? newUri.LocalPath : stPath;
        }
        catch
        {
            // Don't throw exception on invalid path
            bIsValid = false;
            return stPath;
        }
    }

    /// <summary>
    /// Parse title, version, and company from the display name column form of a managed library.
    /// </summary>
    /// <param name="stDisplayName">Display name of the library.</param>
    /// <param name="stTitle">Out: Title.</param>
    /// <param name="version">Out: Version.</param>
    /// <param name="stCompany">Out: Company.</param>
    public static bool ParseDisplayName(string stDisplayName, out string stTitle, out AbstractVersion version, out string stCompany)
    {
        int nPos = 0;
        LStringBuilder sbTitle = new LStringBuilder();
        LStringBuilder sbVersion = new LStringBuilder();
        LStringBuilder sbCompany = new LStringBuilder();
        while (nPos < stDisplayName.Length)
        {
            if (stDisplayName[nPos] == ',')
            {
                ++nPos;
                break;
            }
            sbTitle.Append(stDisplayName[nPos]);
            ++nPos;
        }
        while (nPos < stDisplayName.Length)
        {
            if (stDisplayName[nPos] == '(')
            {
                ++nPos;
                break;
            }
            sbVersion.Append(stDisplayName[nPos]);
            ++nPos;
        }
        while (nPos < stDisplayName.Length)
        {
            if (stDisplayName[nPos] == ')')
            {
                ++nPos;
                break;
            }
            sbCompany.Append(stDisplayName[nPos]);
            ++nPos;
        }

        // If AbstractVersion.Parse throws, all outputs are set to null and the method returns
        // false.
        try
        {
            stTitle = sbTitle.ToString();
            version = AbstractVersion.Parse(sbVersion.ToString());
            stCompany = sbCompany.ToString();
            // Success also needs a title that is not blank. In that case the outputs keep their
            // parsed values even when false is returned.
            return stTitle.Trim().Length > 0;
        }
        catch
        {
            stTitle = null;
            version = null;
            stCompany = null;
            return false; ;
        }
    }

    /// <summary>
    /// Accepts string of kind '#MyPlaceholder#SomeResolution#' and returns two strings containing 'MyPlaceholder' and 'SomeResolution'
    /// </summary>
    public static bool ParsePlaceholderSpec(string stPlaceholderSpec, out string stPlaceholderName, out string stDefaultResolution)
    {
        // Both outputs stay null unless the spec is accepted.
        stPlaceholderName = null;
        stDefaultResolution = null;

        if (stPlaceholderSpec.StartsWith("#"))
        {
            // After the leading '#' is removed, the rest must split on '#' into exactly two
            // tokens. For example, "#Ph#Res" gives "Ph" and "Res".
            string[] stTokens = stPlaceholderSpec.Substring(1).Split('#');
            if (stTokens.Length == 2)
            {
                stPlaceholderName = stTokens[0];
                stDefaultResolution = stTokens[1];
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Opens an open file dialog with support for elrevia library file extensions
    /// and lets the user choose multiple files.
    /// </summary>
    /// <param name="parentWindow">Parent window of the dialog.</param>
    /// <param name="converterFactoryGuid">Out: Project converter factory belonging to the selected file filter, or Guid.Empty.</param>
    /// <returns>Array with full path of files. null if user cancelled.</returns>
    internal static string[] SelectLibrariesToInstall(IWin32Window parentWindow, out Guid converterFactoryGuid)
    {
        System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
        dlg.DefaultExt = "compiled-library";
        dlg.Multiselect = true;

        // converterList runs parallel to the filter pairs, with one GUID per pair, so the dialog's
        // filter index can be mapped back to a converter. The first two built-in entries need no
        // converter.
        string filter = "Compiled library files|*.compiled-library|Library files|*.library|";
        IProjectConverterFactory[] converterFactories = SystemInstances.ObjectMgr.ProjectConverterFactoryManager.Factories;
        LList<Guid> converterList = new LList<Guid>();
        converterList.Add(Guid.Empty); // For Compiled library files
        converterList.Add(Guid.Empty); // for Library files
        for (int i = 0; i < converterFactories.Length; ++i)
        {
            try
            {
                IProjectConverterFactory converterFactory = converterFactories[i];
                // Only exchange-type converter factories add filters. Any exception from a factory
                // skips that factory.
                if (converterFactory.ProjectType == ProjectType.Exchange)
                {
                    filter += $"{converterFactory.FileFilter}|";
                    // The out value set here is overwritten before the method returns on either
                    // path.
                    converterFactoryGuid = TypeGuidAttribute.FromObject(converterFactory).Guid;
                    // Each "description|pattern" pair counts as one format. For example,
                    // "A|*.a|B|*.b" splits into 4 parts, which gives 2 entries for this
                    // converter's GUID.
                    int iSupportedFormatCount = converterFactory.FileFilter.Split('|').Length / 2;
                    for (int f = 0; f < iSupportedFormatCount; ++f)
                    {
                        converterList.Add(converterFactoryGuid);
                    }
                }
            }
            catch
            {
                // Ignore faulty or obsolete converters
            }
        }
        // The last filter, "All files", gets Guid.Empty so the list stays aligned with the filter.
        filter += $"All files|*.*";
        converterList.Add(Guid.Empty); // for All files

        dlg.Filter = filter;
        dlg.Title = "Select Library";

        // A fixed ID keys the saved dialog state. The state is restored before the dialog is shown
        // and stored only when the user confirms.
        Guid REGISTRY_ID = new Guid("{BCEC2D31-EAE7-49a4-BF92-9D6D816DFA25}");
        FileDialogHelper.RestoreState(dlg, REGISTRY_ID);

        if (dlg.ShowDialog(parentWindow) == DialogResult.OK)
        {
            FileDialogHelper.StoreState(dlg, REGISTRY_ID);
            // FilterIndex is 1-based, hence the -1. For example, choosing "Library files" gives
            // index 2, which maps to converterList[1], Guid.Empty. The first format of the first
            // exchange converter gives index 3, which maps to that converter's GUID.
            converterFactoryGuid = converterList[dlg.FilterIndex - 1];
            return dlg.FileNames;
        }

        // On cancel the method returns null and Guid.Empty.
        converterFactoryGuid = Guid.Empty;
        return null;
    }

    #endregion

    #region Fields

    public static readonly Version NULL_VERSION = new Version(0, 0, 0, 0);

    /// <summary>
    /// Cached by FindPlaceholderForLibrary the first time the service is created successfully.
    /// </summary>
    private static ILibraryPlaceholderResolution? s_placeholderResolution = null;
    /// <summary>
    /// The binary archive reader's GUID.
    /// </summary>
    private static readonly Guid GUID_BINARYARCHIVEREADER = new Guid("{FC219EFA-AD09-425e-9F61-DD7D291245D0}");
    /// <summary>
    /// The binary archive writer's GUID.
    /// </summary>
    private static readonly Guid GUID_BINARYARCHIVEWRITER = new Guid("{09F6E846-4A4C-42b7-A18A-FC6B591081D8}");
    /// <summary>
    /// The documentation object property's GUID.
    /// </summary>
    private readonly static Guid GUID_DOCUMENTATIONPROPERTY = new Guid("{613C3058-08E8-47fc-A572-4B88D0C9FFC8}");
    /// <summary>
    /// The managed library manager's GUID.
    /// </summary>
    private static readonly Guid GUID_MANAGEDLIBRARYMANAGER = new Guid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}");
    /// <summary>
    /// The library placeholder resolution's GUID.
    /// </summary>
    private static readonly Guid GUID_PLACEHOLDERRESOLUTION = new Guid("{b303f5ce-75ff-4668-a777-7da8debb449c}");

    /// <summary>
    /// This field and the ones below back the lazily loaded properties at the end of the class.
    /// Each stays null until its property is first read.
    /// </summary>
    private static IManagedLibraryManager? s_managedLibraryMgr = null;

    private static ILibraryLoader? s_libraryLoader = null;

    private static ITargetSettingsManager? s_targetSettingsMgr = null;
    
    private static ICompilerVersionManager? s_compilerVersionMgr = null;

    private static IDeviceRepository? s_deviceRepository = null;

    private static IFeatureSettingsManager? s_featureSettingsMgr = null;
    #endregion

    #region Subclasses

    /// <summary>
    /// LibManItem container class for serialization.
    /// </summary>
    [TypeGuid("{55EF1583-AFDC-4af3-8996-263C58C2FB97}")]
    [StorageVersion("3.3.0.0")]
    public class LibManItemCollection : GenericObject2
    {
        /// <summary>
        /// This list is the container's only serialized content. Its attributes give the name
        /// "Items" and the storage versions used by the archive.
        /// </summary>
        [DefaultSerialization("Items")]
        [StorageVersion("3.3.0.0")]
        [StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
        public LList<ILibManItem> _itemList;

        /// <summary>
        /// Starts with an empty list.
        /// </summary>
        public LibManItemCollection()
        {
            _itemList = new LList<ILibManItem>();
        }

        /// <summary>
        /// Keeps the items in the array's order, and Items returns them in that order.
        /// </summary>
        public LibManItemCollection(ILibManItem[] items)
        {
            _itemList = new LList<ILibManItem>();
            _itemList.AddRange(items);
        }

        public ILibManItem[] Items
        {
            get
            {
                // Each read returns a new array, so changing it does not affect the container.
                return _itemList.ToArray();
            }
        }
    }
    #endregion

    #region Properties

    public static ICompilerVersionManager CompilerVersionMgr
    {
        get
        {
            // The instance is fetched from the instance factory on first access and cached. If the
            // factory returns null, the next access tries again.
            if (s_compilerVersionMgr == null)
            {
                s_compilerVersionMgr = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ICompilerVersionManager>();
            }
            return s_compilerVersionMgr;
        }
    }

    public static IDeviceRepository DeviceRepository
    {
        get
        {
            if (s_deviceRepository == null)
            {
                s_deviceRepository = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository>();
            }
            return s_deviceRepository;
        }
    }

    /// <summary>
    /// Returns true when no feature settings manager exists. When one exists and has no value for
    /// this setting, it returns false.
    /// </summary>
    public static bool EnableRepositoryDialog
    {
        get
        {
            IFeatureSettingsManager FeatureSettingsMgr = Common.FeatureSettingsMgr;
            if (FeatureSettingsMgr != null)
            {
                return FeatureSettingsMgr.GetFeatureSettingValue("library-management", "enable-repository-dialog", false);
            }
            return true;
        }
    }

    public static bool EnableSimplifiedLibraryHandling
    {
        get
        {
            IFeatureSettingsManager FeatureSettingsMgr = Common.FeatureSettingsMgr;
            // Returns false when no feature settings manager exists.
            return FeatureSettingsMgr != null && FeatureSettingsMgr.GetFeatureSettingValue("library-management", "enable-simplified-library-handling", false);
        }
    }

    private static IFeatureSettingsManager FeatureSettingsMgr
    {
        get
        {
            // While the field is null, availability is checked on every access. A missing service
            // therefore yields null instead of an exception from GetSystemInstance.
            if (s_featureSettingsMgr == null)
            {
                if (ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable<IFeatureSettingsManager>())
                {
                    s_featureSettingsMgr = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IFeatureSettingsManager>();
                }
            }
            return s_featureSettingsMgr;
        }
    }

    public static bool HideSystemLibraries
    {
        get
        {
            IFeatureSettingsManager FeatureSettingsMgr = Common.FeatureSettingsMgr;
            // Returns false when there is no feature settings manager or the setting is not
            // present.
            return FeatureSettingsMgr != null && FeatureSettingsMgr.GetFeatureSettingValue("library-management", "hide-system-libraries", false);
        }
    }

    public static ILibraryDocumentationProvider LibraryDocumentationProvider
    {
        get
        {
            // Returns null unless the managed library manager implements IManagedLibraryManager10.
            if (ManagedLibraryMgr is IManagedLibraryManager10 mlm10)
            {
                return mlm10.DocumentationProvider;
            }
            else
            {
                return null;
            }
        }
    }

    public static ILibraryLoader LibraryLoader
    {
        get
        {
            // Fetched from the instance factory once and cached in the static field.
            if (s_libraryLoader == null)
            {
                s_libraryLoader = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ILibraryLoader>();
            }
            return s_libraryLoader;
        }
    }

    /// <summary>
    /// Returns the library profile manager (if available)
    /// </summary>
    public static ILibraryProfileManager LibraryProfileMgr
    {
        get
        {
            // Returns null unless the managed library manager implements IManagedLibraryManager5.
            if (ManagedLibraryMgr is IManagedLibraryManager5 mlm5)
            {
                return mlm5.LibraryProfileMgr;
            }
            else
            {
                return null;
            }
        }
    }

    public static IManagedLibraryManager ManagedLibraryMgr
    {
        get
        {
            if (s_managedLibraryMgr == null)
            {
                // Created with CreateInstance from its component GUID, not taken from the system
                // instance factory. It is then shared by the placeholder, category, documentation
                // provider and profile lookups above.
                s_managedLibraryMgr = ComponentManager.Singleton.CreateInstance<IManagedLibraryManager>(GUID_MANAGEDLIBRARYMANAGER);
            }
            return s_managedLibraryMgr;
        }
    }

    public static ITargetSettingsManager TargetSettingsMgr
    {
        get
        {
            if (s_targetSettingsMgr == null)
            {
                // Fetched from the instance factory on first access and cached.
                s_targetSettingsMgr = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ITargetSettingsManager>();
            }
            return s_targetSettingsMgr;
        }
    }

    #endregion
}

/*
 * Produces the names under which the recipe management library's types, globals and version flags
 * are referenced, and tells subscribers when that set of names changes. CreateLibraryIdentifiers
 * picks plain names when CompilerVersions.LT_32_1_1 is true. Otherwise it picks names prefixed
 * with a namespace, taken from an OEM customization value or a built-in default. The prefixed set
 * wraps a plain set and puts its prefix in front of each name. The factory keeps the last set it
 * returned in a static field and, from the second call on, raises LibraryIdentifersChanged when a
 * new set is not Equal to the previous one.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// Static factory.
    /// </summary>
    public static class LibraryIdentifiersFactory
    {
        /// <summary>
        /// Last set returned by CreateLibraryIdentifiers. It is null until the first call, which is
        /// why the first call never raises the change event.
        /// </summary>
        private static ILibraryIdentifiers s_lastIdentifiers;
        /// <summary>
        /// Handlers of LibraryIdentifersChanged, combined and removed through WeakMulticastDelegate
        /// helpers; null until the first handler is added.
        /// </summary>
        private static WeakMulticastDelegate _ehLibraryIdentifiersChanged;

        /// <summary>
        /// Raised when the library identifiers change.
        /// </summary>
        public static event EventHandler LibraryIdentifersChanged
        {
            add
            {
                _ehLibraryIdentifiersChanged = WeakMulticastDelegate.CombineUnique(_ehLibraryIdentifiersChanged, value);
            }

            remove
            {
                _ehLibraryIdentifiersChanged = WeakMulticastDelegate.Remove(_ehLibraryIdentifiersChanged, value);
            }
        }

        /// <summary>
        /// Passes a null sender, since the factory is static, and EventArgs.Empty, packed as an
        /// object array in sender, args order.
        /// </summary>
        private static void RaiseLibraryIdentifersChanged()
        {
            if (_ehLibraryIdentifiersChanged != null)
            {
                _ehLibraryIdentifiersChanged.Invoke(new object[] { null, EventArgs.Empty });
            }
        }

        /// <summary>
        /// Creates an instance to the current library identifiers.
        /// </summary>
        /// <param name="mo">Application-<see cref="IMetaObject"/>. Not used in the current version</param>
        /// <returns>The created library identifiers.</returns>
        public static ILibraryIdentifiers CreateLibraryIdentifiers(IMetaObject mo)
        {
            ILibraryIdentifiers ret;

            // This flag decides the naming scheme: when it is true the names are unprefixed,
            // otherwise every name is namespace-qualified.
            if (CompilerVersions.LT_32_1_1)
            {
                ret = new PublishSymbolsLibraryIdentifiers();
            }
            else
            {
                // The default already ends with a dot, so it is kept as is: IRecipe becomes
                // Recipe_Management.IRecipe.
                string stDefaultPrefix = @"Recipe_Management.";
                IOEMCustomization oem = APEnvironment.Engine.OEMCustomization;
                // A customization value in section RecipeManager, key LibraryNamespace, replaces
                // the default and gets the same trimming, so a value of MyLib becomes the prefix
                // MyLib. with a trailing dot. A null value would reach the constructor and throw
                // ArgumentNullException.
                if (oem.HasValue("RecipeManager", "LibraryNamespace"))
                {
                    stDefaultPrefix = oem.GetStringValue("RecipeManager", "LibraryNamespace");
                }

                ret = new NamespacePrefixedLibraryIdentifiers(stDefaultPrefix);
            }

            // On the first call no earlier set exists, so the comparison and the event are
            // skipped.
            if (s_lastIdentifiers != null)
            {
                // Equality follows each class's Equals. Any plain set equals any other plain set,
                // and prefixed sets are equal when their prefixes match ignoring case. A plain set
                // never equals a prefixed one, so switching scheme raises the event even when an
                // empty prefix yields identical names.
                if (!ret.Equals(s_lastIdentifiers))
                {
                    // Stored before raising, so a handler that calls CreateLibraryIdentifiers
                    // again compares against the new set and does not raise a second time if its
                    // result is equal.
                    s_lastIdentifiers = ret;
                    RaiseLibraryIdentifersChanged();
                }
            }

            // Both branches build a new object, so the returned set is a fresh instance even when
            // it equals the stored one.
            s_lastIdentifiers = ret;
            return ret;
        }
    }

    /// <summary>
    /// Plain names. Each property returns a fixed string equal to its property name, with three
    /// exceptions: the G_ members start with lower-case g_, G_RecipeStore returns g__storedRecipes,
    /// and the version flags are all upper case.
    /// </summary>
    internal class PublishSymbolsLibraryIdentifiers : ILibraryIdentifiers
    {
        #region ILibraryIdentifiers Members

        public string IRecipeManager
        {
            get { return @"IRecipeManager"; }
        }

        public string IRecipeFactory
        {
            get { return @"IRecipeFactory"; }
        }

        public string IRecipe
        {
            get { return @"IRecipe"; }
        }

        public string IRecipeDefinition
        {
            get { return @"IRecipeDefinition"; }
        }

        public string IRecipeSelection
        {
            get { return @"IRecipeSelection"; }
        }

        public string IPersistentRecipeHelper
        {
            get { return @"IPersistentRecipeHelper"; }
        }

        public string RecipeManager
        {
            get { return @"RecipeManager"; }
        }

        public string RecipeDescription
        {
            get { return @"RecipeDescription"; }
        }

        public string RecipeCollection
        {
            get { return @"RecipeCollection"; }
        }

        public string RecipeVariableDescription
        {
            get { return @"RecipeVariableDescription"; }
        }

        public string RecipeDefinition
        {
            get { return @"RecipeDefinition"; }
        }

        public string RecipeRemoteVariable
        {
            get { return @"RecipeRemoteVariable"; }
        }

        public string RecipeRemoteVariables
        {
            get { return @"RecipeRemoteVariables"; }
        }

        public string RecipeDoDataServerExchange
        {
            get { return @"RecipeDoDataServerExchange"; }
        }

        public string TxtManyFilesPersistantRecipeHelper
        {
            get { return @"TxtManyFilesPersistantRecipeHelper"; }
        }

        public string BinaryManyFilesPersistantRecipeHelper
        {
            get { return @"BinaryManyFilesPersistantRecipeHelper"; }
        }

        public string RecipeDataValue
        {
            get { return @"RecipeDataValue"; }
        }

        public string IEC_DataType
        {
            get { return @"IEC_DataType"; }
        }

        public string Visu_RecipeCommands
        {
            get { return @"Visu_RecipeCommands"; }
        }

        public string RecipePStrnCpy
        {
            get { return @"RecipePStrnCpy"; }
        }

        public string G_RecipeManager
        {
            get { return @"g_RecipeManager"; }
        }

        public string G_RecipeManagerHelp
        {
            get { return @"g_RecipeManagerHelp"; }
        }

        public string G_RecipeFactory
        {
            get { return @"g_RecipeFactory"; }
        }

        public string G_RecipeManagerDataServerReference
        {
            get { return @"g_RecipeManagerDataServerReference"; }
        }

        /// <summary>
        /// The returned name does not follow the property name, so any lookup of this global must
        /// use this exact string.
        /// </summary>
        public string G_RecipeStore
        {
            get { return @"g__storedRecipes"; }
        }

        public string G_RecipeManCommandsHelp
        {
            get { return @"g_RecipeManCommandsHelp"; }
        }

        /// <summary>
        /// Version flag names follow RECIPEMANAGER_VERSION_ATLEAST_ plus the version digits joined
        /// by underscores, for example 3_3_0_10 for RecipeManager_Version_AtLeast_3_3_0_10.
        /// </summary>
        public string RecipeManager_Version_AtLeast_3_2_0_0
        {
            get { return @"RECIPEMANAGER_VERSION_ATLEAST_3_2_0_0"; }
        }

        public string RecipeManager_Version_AtLeast_3_2_0_1
        {
            get { return @"RECIPEMANAGER_VERSION_ATLEAST_3_2_0_1"; }
        }

        public string RecipeManager_Version_AtLeast_3_2_0_2
        {
            get { return @"RECIPEMANAGER_VERSION_ATLEAST_3_2_0_2"; }
        }

        public string RecipeManager_Version_AtLeast_3_3_0_0
        {
            get { return @"RECIPEMANAGER_VERSION_ATLEAST_3_3_0_0"; }
        }

        public string RecipeManager_Version_AtLeast_3_3_0_10
        {
            get { return @"RECIPEMANAGER_VERSION_ATLEAST_3_3_0_10"; }
        }

        public string RecipeManager_Version_AtLeast_3_3_0_20
        {
            get { return @"RECIPEMANAGER_VERSION_ATLEAST_3_3_0_20"; }
        }

        public string RecipeManager_Version_AtLeast_3_5_5
        {
            get { return @"RECIPEMANAGER_VERSION_ATLEAST_3_5_5"; }
        }

        public string RecipeManager_Version_AtLeast_3_5_9
        {
            get { return @"RECIPEMANAGER_VERSION_ATLEAST_3_5_9"; }
        }
        #endregion

        #region Object Overrides
        /// <summary>
        /// Instances carry no state, so any two plain sets count as equal. A
        /// NamespacePrefixedLibraryIdentifiers is not of this type and is never equal to one.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is PublishSymbolsLibraryIdentifiers))
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion
    }

    /// <summary>
    /// Each name is the plain name with the normalised prefix in front, so G_RecipeStore with
    /// prefix Recipe_Management. yields Recipe_Management.g__storedRecipes.
    /// </summary>
    internal class NamespacePrefixedLibraryIdentifiers : ILibraryIdentifiers
    {
        /// <summary>
        /// Source of the unprefixed names; each instance creates its own plain set.
        /// </summary>
        private ILibraryIdentifiers _base = new PublishSymbolsLibraryIdentifiers();
        /// <summary>
        /// Trimmed prefix that is either empty or ends with a dot; it goes in front of every name
        /// and is the only value Equals compares.
        /// </summary>
        private string _stPrefix;
        /// <summary>
        /// The prefix without its trailing dot, or empty when the prefix is empty.
        /// </summary>
        private string _stDefaultNamespace;

        public NamespacePrefixedLibraryIdentifiers(string stDefaultPrefix)
        {
            if (stDefaultPrefix == null)
            {
                // A null prefix is refused, while an empty or all-blank one is accepted and gives
                // unprefixed names.
                throw new ArgumentNullException(@"stDefaultPrefix");
            }

            _stPrefix = GetNamespaceAndPrefix(stDefaultPrefix, out _stDefaultNamespace);
        }

        /// <summary>
        /// Trims the input and adds a dot unless the result is empty or already ends with one; the
        /// namespace is that prefix minus its last character. For example, " Recipe_Management "
        /// gives prefix Recipe_Management. and namespace Recipe_Management. The input A.B. stays
        /// A.B. with namespace A.B, and "   " gives empty for both.
        /// </summary>
        private static string GetNamespaceAndPrefix(string stOrg, out string stNamespace)
        {
            // The constructor is the only caller and has already rejected null.
            Debug.Assert(stOrg != null);

            string stPrefix = stOrg.Trim();
            if (stPrefix.Length != 0 && !stPrefix.EndsWith(@"."))
            {
                stPrefix += @".";
            }

            // The length check avoids Substring(0, -1) on an empty prefix. A non-empty prefix
            // always ends with the dot just ensured, so only that dot is cut.
            stNamespace = stPrefix.Length != 0 ? stPrefix.Substring(0, stPrefix.Length - 1) : stPrefix;

            return stPrefix;
        }

        #region ILibraryIdentifiers Members

        public string IRecipeManager
        {
            // Plain concatenation in this and every following property; an empty prefix returns
            // the bare name.
            get { return _stPrefix + _base.IRecipeManager; }
        }

        public string IRecipeFactory
        {
            get { return _stPrefix + _base.IRecipeFactory; }
        }

        public string IRecipe
        {
            get { return _stPrefix + _base.IRecipe; }
        }

        public string IRecipeDefinition
        {
            get { return _stPrefix + _base.IRecipeDefinition; }
        }

        public string IRecipeSelection
        {
            get { return _stPrefix + _base.IRecipeSelection; }
        }

        public string IPersistentRecipeHelper
        {
            get { return _stPrefix + _base.IPersistentRecipeHelper; }
        }

        public string RecipeManager
        {
            get { return _stPrefix + _base.RecipeManager; }
        }

        public string RecipeDescription
        {
            get { return _stPrefix + _base.RecipeDescription; }
        }

        public string RecipeCollection
        {
            get { return _stPrefix + _base.RecipeCollection; }
        }

        public string RecipeVariableDescription
        {
            get { return _stPrefix + _base.RecipeVariableDescription; }
        }

        public string RecipeDefinition
        {
            get { return _stPrefix + _base.RecipeDefinition; }
        }

        public string RecipeRemoteVariable
        {
            get { return _stPrefix + _base.RecipeRemoteVariable; }
        }

        public string RecipeRemoteVariables
        {
            get { return _stPrefix + _base.RecipeRemoteVariables; }
        }

        public string RecipeDoDataServerExchange
        {
            get { return _stPrefix + _base.RecipeDoDataServerExchange; }
        }

        public string TxtManyFilesPersistantRecipeHelper
        {
            get { return _stPrefix + _base.TxtManyFilesPersistantRecipeHelper; }
        }

        public string BinaryManyFilesPersistantRecipeHelper
        {
            get { return _stPrefix + _base.BinaryManyFilesPersistantRecipeHelper; }
        }

        public string RecipeDataValue
        {
            get { return _stPrefix + _base.RecipeDataValue; }
        }

        public string IEC_DataType
        {
            get { return _stPrefix + _base.IEC_DataType; }
        }

        public string Visu_RecipeCommands
        {
            get { return _stPrefix + _base.Visu_RecipeCommands; }
        }

        public string RecipePStrnCpy
        {
            get { return _stPrefix + _base.RecipePStrnCpy; }
        }

        public string G_RecipeManager
        {
            get { return _stPrefix + _base.G_RecipeManager; }
        }

        public string G_RecipeManagerHelp
        {
            get { return _stPrefix + _base.G_RecipeManagerHelp; }
        }

        public string G_RecipeFactory
        {
            get { return _stPrefix + _base.G_RecipeFactory; }
        }

        public string G_RecipeManagerDataServerReference
        {
            get { return _stPrefix + _base.G_RecipeManagerDataServerReference; }
        }

        public string G_RecipeStore
        {
            get { return _stPrefix + _base.G_RecipeStore; }
        }

        public string G_RecipeManCommandsHelp
        {
            get { return _stPrefix + _base.G_RecipeManCommandsHelp; }
        }

        public string RecipeManager_Version_AtLeast_3_2_0_0
        {
            get { return _stPrefix + _base.RecipeManager_Version_AtLeast_3_2_0_0; }
        }

        public string RecipeManager_Version_AtLeast_3_2_0_1
        {
            get { return _stPrefix + _base.RecipeManager_Version_AtLeast_3_2_0_1; }
        }

        public string RecipeManager_Version_AtLeast_3_2_0_2
        {
            get { return _stPrefix + _base.RecipeManager_Version_AtLeast_3_2_0_2; }
        }

        public string RecipeManager_Version_AtLeast_3_3_0_0
        {
            get { return _stPrefix + _base.RecipeManager_Version_AtLeast_3_3_0_0; }
        }

        public string RecipeManager_Version_AtLeast_3_3_0_10
        {
            get { return _stPrefix + _base.RecipeManager_Version_AtLeast_3_3_0_10; }
        }

        public string RecipeManager_Version_AtLeast_3_3_0_20
        {
            get { return _stPrefix + _base.RecipeManager_Version_AtLeast_3_3_0_20; }
        }

        public string RecipeManager_Version_AtLeast_3_5_5
        {
            get { return _stPrefix + _base.RecipeManager_Version_AtLeast_3_5_5; }
        }

        public string RecipeManager_Version_AtLeast_3_5_9
        {
            get { return _stPrefix + _base.RecipeManager_Version_AtLeast_3_5_9; }
        }
        #endregion

        #region Object Overrides
        /// <summary>
        /// Compares the normalised prefixes ignoring case, so recipe_management. equals
        /// Recipe_Management., and inputs " Foo" and "Foo." are equal because both normalise to
        /// Foo. with a trailing dot.
        /// </summary>
        public override bool Equals(object obj)
        {
            NamespacePrefixedLibraryIdentifiers o = obj as NamespacePrefixedLibraryIdentifiers;
            if (o == null)
            {
                return false;
            }

            return String.Compare(_stPrefix, o._stPrefix, StringComparison.OrdinalIgnoreCase) == 0;
        }

        public override int GetHashCode()
        {
            // Upper-casing with the invariant culture keeps the hash consistent with the
            // case-insensitive Equals, so prefixes that differ only in case hash alike.
            return _stPrefix.ToUpperInvariant().GetHashCode();
        }
        #endregion
    }
}

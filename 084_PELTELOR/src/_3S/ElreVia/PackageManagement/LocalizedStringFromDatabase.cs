using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Threading;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// Implementation of a ILocalizedString.
    /// </summary>
    /// <remarks>
    /// <para>&nbsp;</para>
    /// <para><h5>Example: Define localized strings (using the methods of this class)</h5>
    /// <code>_border.SetValue(new LocalizedStringFromDatabase("BorderType", new Dictionary&lt;CultureInfo, string&gt;() 
    /// 	{
    /// 		{ new CultureInfo("de"),   "Randtyp" }, 
    /// 		{ new CultureInfo("fr"),   "Type d'encadrement" }
    /// 	}));
    /// _backColor.SetValue(new LocalizedStringFromDatabase("Background col.", new Dictionary&lt;CultureInfo, string&gt;() 
    /// 	{
    /// 		{ new CultureInfo("de"),   "Hintergrundfarbe" }, 
    /// 		{ new CultureInfo("fr"),   "Couleur fond" }
    /// 	}));</code></para></remarks>
    internal class LocalizedStringFromDatabase : ILocalizedString
    {
        /// <summary>
        /// Create a localizable string. 
        /// </summary>
        /// <param name="stNeutralString">Default string which should be used when an other CultureInfo is not available
        /// (can be shown to the user when no resource is foud for this culture).</param>
        /// <param name="localizedStrings">The strings for the several CultureInfos.</param>
        internal LocalizedStringFromDatabase(string stNeutralString, Dictionary<CultureInfo, string> localizedStrings)
        {
            // Both arguments are required; an empty dictionary is allowed and makes every lookup
            // return the neutral string.
            if (stNeutralString == null)
            {
                throw new ArgumentNullException("stNeutralString");
            }
            if (localizedStrings == null)
            {
                throw new ArgumentNullException("localizedStrings");
            }
            _stNeutralString = stNeutralString;
            // The dictionary is kept by reference, so later changes made by the caller show up in
            // lookups.
            _localizedStrings = localizedStrings;
        }

        string _stNeutralString;

        /// <summary>
        /// The string which should be shown to the user according to the current UI culture.
        /// </summary>
        /// <returns>The string shoulb shown to the user.</returns>
        public string LocalizedString
        {
            // Follows the calling thread's UI culture, so the same instance can give different
            // texts on different threads.
            get { return GetLocalizedString(Thread.CurrentThread.CurrentUICulture); }
        }

        /// <summary>
        /// Returns the CultureInfos for which translations are available.
        /// </summary>
        /// <returns>An array of CultureInfos.</returns>
        public CultureInfo[] DefinedCultures
        {
            // Returns a snapshot array of the keys; changing it does not change the stored
            // translations.
            get { return new List<CultureInfo>(_localizedStrings.Keys).ToArray(); }
        }

        Dictionary<CultureInfo, string> _localizedStrings;

        /// <summary>
        /// Returns the localized string and makes all steps needed to optain the best fitting string.
        /// </summary>
        /// <param name="culture">The CultureInfo to use to search for the best fitting string.</param>
        /// <returns>The string for the CultureInfo; if this string does not exist the string of a parent culture or the neutral string.</returns>
        public string GetLocalizedString(CultureInfo culture)
        {
            // A null culture is rejected here rather than silently returning the neutral string.
            if (culture == null)
            {
                throw new ArgumentNullException("culture");
            }

            string stReturn;
            // Walks from the specific culture up through its parents, for example "de-AT" then
            // "de", and stops before the invariant culture. Keys are matched by CultureInfo
            // equality, so "de" finds an entry created with new CultureInfo("de").
            while (culture != null && culture != CultureInfo.InvariantCulture)
            {
                // A missing key leaves stReturn null, so an entry whose stored text is null counts
                // as absent and the lookup moves on to the parent culture.
                _localizedStrings.TryGetValue(culture, out stReturn);
                if (stReturn != null)
                {
                    return stReturn;
                }
                // For a neutral culture such as "de" the parent is the invariant culture, which
                // ends the loop and falls back to the neutral string.
                culture = culture.Parent;
            }
            return this.NeutralString;
        }

        /// <summary>
        /// The neutral culture is used when no language specific string could not be found in the resource container.
        /// </summary>
        /// <returns>The string for the neutral culture.</returns>
        public string NeutralString
        {
            get { return _stNeutralString; }
        }
    }
}

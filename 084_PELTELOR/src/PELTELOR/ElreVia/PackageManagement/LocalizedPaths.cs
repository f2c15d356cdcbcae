/*
 * Represents a package path that is either written out directly or looked up by id in the
 * package's string table, with both kinds behind a shared abstract base. Create picks the kind
 * from the raw value: text starting with "$" becomes a StringTablePath whose id is the rest of the
 * text, and anything else becomes a FixedPath. A StringTablePath stores only the id and the
 * package and builds a new PackagePath from the current string-table text on every read, so later
 * table edits show through.
 */
using System;
using System.Globalization;
using PELTELOR.ElreVia;

namespace PELTELOR.ElreVia.PackageManagement
{
    #region LocalizedPaths

    /// <summary>
    /// Represents a path that is predefined in a stringtable OR a fixed value.
    /// 
    /// Implements the ILocalizedPath interface.
    /// </summary>
    internal abstract class AbstractLocalizedPath : ILocalizedPath, ILocalizedPath2
    {
        #region ILocalizedPath Members

        public abstract IPath LocalizedPath { get; }

        public abstract CultureInfo[] DefinedCultures { get; }

        public abstract IPath GetLocalizedPath(CultureInfo culture);

        #endregion

        #region ILocalizedPath2 Members

        public abstract IPath NeutralPath { get; }
        public abstract string Id { get; set; }

        #endregion

        internal static ILocalizedPath Create(string stValue, Package package)
        {
            if (stValue == null)
                throw new ArgumentNullException("stValue");

            // Example: "$Logo" gives a StringTablePath with id "Logo" whose Id reads "$Logo",
            // while "img/logo.png" gives a FixedPath. Looking up the invariant culture goes
            // straight to the neutral string, so an id missing from the string table throws
            // XmlSchemaException here rather than on first use.
            if (stValue.StartsWith("$"))
            {
                StringTablePath retVal = new StringTablePath(stValue.Substring(1), package);
                retVal.GetLocalizedPath(CultureInfo.InvariantCulture);
                return retVal;
            }
            else
                return new FixedPath(stValue, package);
        }
    }

    /// <summary>
    /// Implementation of ILocalizedPath - interface for normal paths
    /// </summary>
    internal class FixedPath : AbstractLocalizedPath
    {
        private IPath _path;

        #region public methods
        internal FixedPath(string st, Package package)
        {
            if (st == null)
                throw new ArgumentNullException("st");

            _path = new PackagePath(st, package);
        }
        #endregion

        public override IPath LocalizedPath { get { return _path; } }

        /// <summary>
        /// A fixed path has no translations, so DefinedCultures is empty and every culture yields
        /// the same path.
        /// </summary>
        public override CultureInfo[] DefinedCultures { get { return new CultureInfo[0]; } }

        public override IPath GetLocalizedPath(CultureInfo culture) { return _path; }

        public override IPath NeutralPath { get { return _path; } }
        /// <summary>
        /// The cast holds because the constructor always stores a PackagePath. Id, and therefore
        /// ToString, gives the archive path.
        /// </summary>
        public override string Id { get { return _path.ArchivePath; } set { ((PackagePath)_path).ArchivePath = value; } }
        public override string ToString()
        {
            return Id;
        }

    }

    /// <summary>
    /// Implementation of ILocalizedPath - interface for stringtable paths
    /// </summary>
    internal class StringTablePath : AbstractLocalizedPath
    {
        private string _stId;
        private Package _package;

        #region public methods
        internal StringTablePath(string stId, Package package)
        {
            if (stId == null)
                throw new ArgumentNullException("stId");
            if (package == null)
                throw new ArgumentNullException("package");

            _stId = stId;
            _package = package;
        }
        #endregion

        /// <summary>
        /// Resolved with the thread's UI culture through StringTable.GetLocalizedString(string).
        /// DefinedCultures throws XmlSchemaException when the id is unknown to the string table.
        /// </summary>
        public override IPath LocalizedPath { get { return new PackagePath(_package.StringTable.GetLocalizedString(_stId), _package); } }

        public override CultureInfo[] DefinedCultures { get { return _package.StringTable.GetDefinedCultures(_stId); } }

        public override IPath GetLocalizedPath(CultureInfo culture) { return new PackagePath(_package.StringTable.GetLocalizedString(_stId, culture), _package); }

        public override IPath NeutralPath { get { return new PackagePath(_package.StringTable.GetNeutralString(_stId), _package); } }
        /// <summary>
        /// The getter adds the "$" marker, and the setter stores the value as the bare id, so
        /// assigning "Logo" makes Id read "$Logo".
        /// </summary>
        public override string Id { get { return "$" + _stId; } set { _stId = value; } }
        public override string ToString()
        {
            return Id;
        }
    }

    #endregion



}

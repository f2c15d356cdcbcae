/*
	Classes belonging to This file:
	- AbstractVersion (baseclass for the 3 real versioning classes)
	- ExactVersion
	- NewestVersion
	- SameAsContainerVersion
*/

using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// abstract base class for the three real version classes
	/// - SameAsContainerVersion: same as container
	/// - ExactVersion: exactly one version
	/// - NewestVersion: any of the versions that are same or lower
	/// </summary>
	internal abstract class AbstractVersion
	{
		/// <summary>
		/// takes over serialized strings into objects
		/// </summary>
		/// <param name="st">String containing the version, or - in case there is no real version number - only an <tt>=</tt></param>
		public static AbstractVersion Parse(string st)
		{
			if (st == null)
				throw new ArgumentNullException("st");

			// Only an exact "=" is taken as same-as-container; surrounding spaces are not trimmed
			// here, so " = " falls through to number parsing and fails in int.Parse.
			if (st == "=")
				return new SameAsContainerVersion();

			string[] parts = st.Trim().Split('.');
			System.Diagnostics.Debug.Assert(parts != null && parts.Length > 0);

			try
			{
				// A trailing "*" makes it a newest-match spec; the components before it fix the
				// leading parts, e.g. "2.1.*" gives Major 2, Minor 1, Build left open.
				if (parts[parts.Length - 1] == "*")
				{
					switch (parts.Length)
					{
						case 1:
							return new NewestVersion();
						case 2:
							return new NewestVersion(int.Parse(parts[0]));
						case 3:
							return new NewestVersion(int.Parse(parts[0]), int.Parse(parts[1]));
						case 4:
							return new NewestVersion(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]));
						default:
							throw new FormatException("Too many components");
					}
				}

				// Without "*" at least Major and Minor are needed, so "3" alone is rejected while
				// "3.0" is accepted.
				switch (parts.Length)
				{
					case 1:
						throw new FormatException("Too few components");
					case 2:
						return new ExactVersion(int.Parse(parts[0]), int.Parse(parts[1]));
					case 3:
						return new ExactVersion(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]));
					case 4:
						return new ExactVersion(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), int.Parse(parts[3]));
					default:
						throw new FormatException("Too many components");
				}				
			}
			catch (ArgumentOutOfRangeException ex)
			{
				// The constructors reject negative components with ArgumentOutOfRangeException;
				// this turns that into a FormatException so callers see one exception type for bad
				// text. Overflow and non-numeric text already come out of int.Parse as
				// OverflowException or FormatException.
				throw new FormatException("One component is out of range", ex);
			}
		}
		
		/// <summary>
		/// the constructor is protected to prevent instanciation of this abstract class
		/// </summary>
		protected AbstractVersion()
		{
			// do nothing
		}
	}

	/// <summary>
	/// The concrete part of SameAsContainerVersion (held in LibReference)
	/// </summary>
	internal class SameAsContainerVersion : AbstractVersion
	{		
		/// <summary>
		/// this string may be serialized and used in the LibReference constructor
		/// </summary>
		public override string ToString()
		{
			return "=";
		}
	}

	/// <summary>
	/// The concrete part of ExactVersion (held in LibReference)
	/// </summary>
	internal class ExactVersion : AbstractVersion
	{
		/// <summary>
		/// -1 marks a component as absent; the constructors only ever store values of zero or more.
		/// </summary>
		public readonly int Major = -1;
		public readonly int Minor = -1;
		public readonly int Build = -1;
		public readonly int Revision = -1;

		/// <summary>
		/// constructor for Major and Minor
		/// </summary>
		public ExactVersion(int nMajor, int nMinor)
		{
			if (nMajor < 0)
				throw new ArgumentOutOfRangeException("nMajor");
			if (nMinor < 0)
				throw new ArgumentOutOfRangeException("nMinor");
			this.Major = nMajor;
			this.Minor = nMinor;
			// Build and Revision stay -1 unless a longer constructor overwrites them, and that is
			// how ToString and ToVersion know how many components to emit.
			this.Build = -1;
			this.Revision = -1;
		}

		/// <summary>
		/// constructor for Major, Minor and Build
		/// </summary>
		public ExactVersion(int nMajor, int nMinor, int nBuild)
			: this(nMajor, nMinor)
		{
			if (nBuild < 0)
				throw new ArgumentOutOfRangeException("nBuild");
			this.Build = nBuild;
		}

		/// <summary>
		/// constructor for Major, Minor, Build and Revision
		/// </summary>
		public ExactVersion(int nMajor, int nMinor, int nBuild, int nRevision)
			: this(nMajor, nMinor, nBuild)
		{
			if (nRevision < 0)
				throw new ArgumentOutOfRangeException("nRevision");
			this.Revision = nRevision;
		}

		/// <summary>
		/// this string may be serialized and used in the LibReference constructor
		/// </summary>
		public override string ToString()
		{
			string st = string.Format("{0}.{1}", Major, Minor);
			// Revision is only written when Build is present, which matches the constructors:
			// Revision never exists without Build.
			if (Build >= 0)
			{
				st += string.Format(".{0}", Build);
				if (Revision >= 0)
					st += string.Format(".{0}", Revision);
			}
			return st;
		}

		/// <summary>
		/// retrieves a <tt>System.Version</tt> object.
		/// </summary>
		public System.Version ToVersion()
		{
			// System.Version rejects -1 components, so the overload is chosen by how many
			// components are set; e.g. 1.2.5 gives new Version(1, 2, 5).
			if (Revision < 0)
			{
				if (Build < 0)
					return new System.Version(Major, Minor);
				return new System.Version(Major, Minor, Build); ;
			}
			return new System.Version(Major, Minor, Build, Revision); ;
		}
	}

	/// <summary>
	/// The concrete part of NewestVersion (held in LibReference)
	/// </summary>
	internal class NewestVersion : AbstractVersion
	{
		/// <summary>
		/// -1 means "any" from that position on; because the constructors chain, a set component
		/// always has every earlier component set as well.
		/// </summary>
		public readonly int Major = -1;
		public readonly int Minor = -1;
		public readonly int Build = -1;

		/// <summary>
		/// constructor for "*"
		/// </summary>
		public NewestVersion()
		{
			this.Major = -1;
			this.Minor = -1;
			this.Build = -1;
		}

		/// <summary>
		/// constructor for "Major.*"
		/// </summary>
		public NewestVersion(int nMajor)
			: this()
		{
			if (nMajor < 0)
				throw new ArgumentOutOfRangeException("nMajor");
			this.Major = nMajor;
		}

		/// <summary>
		/// constructor for "Major.Minor.*"
		/// </summary>
		public NewestVersion(int nMajor, int nMinor)
			: this(nMajor)
		{
			if (nMinor < 0)
				throw new ArgumentOutOfRangeException("nMinor");
			this.Minor = nMinor;
		}

		/// <summary>
		/// constructor for "Major.Minor.Build.*"
		/// </summary>
		public NewestVersion(int nMajor, int nMinor, int nBuild)
			: this(nMajor, nMinor)
		{
			if (nBuild < 0)
				throw new ArgumentOutOfRangeException("nBuild");
			this.Build = nBuild;
		}

		/// <summary>
		/// this string may be serialized and used in the LibReference constructor
		/// </summary>
		public override string ToString()
		{
			// This gives the reverse of Parse, e.g. Major 2, Minor 1 becomes "2.1.*". Because the
			// constructors chain, checking the first missing component is enough.
			if (Major < 0)
				return "*";
			if (Minor < 0)
				return string.Format("{0}.*", Major);
			if (Build < 0)
				return string.Format("{0}.{1}.*", Major, Minor);
			return string.Format("{0}.{1}.{2}.*", Major, Minor, Build);
		}

		/// <summary>
		/// evaluates the newest version in a collection
		/// </summary>
		/// <param name="versions">collection of versions</param>
		/// <returns>the newest version within the <i>versions</i> collection that matches the flags itself</returns>
		public System.Version Evaluate(ICollection<System.Version> versions)
		{
			if (versions == null)
				throw new ArgumentNullException("versions");

			// This stays null when the collection is empty or nothing matches, so callers must
			// handle a null result.
			System.Version newestVersion = null;
			foreach (System.Version version in versions)
			{
				if (Matches(version))
				{
					// The System.Version comparison treats a missing component as lower, so 1.2 is
					// older than 1.2.0.
					if (newestVersion == null || version > newestVersion)
						newestVersion = version;
				}
			}
			return newestVersion;
		}
		

		/// <summary>
		/// Test if a specific version matches this "pattern" object
		/// </summary>
		private bool Matches(System.Version version)
		{
			System.Diagnostics.Debug.Assert(version != null);

			// Only the components that are set are compared; the version's own Revision is never
			// checked, and neither is Build unless this spec set it.
			if (Major < 0)
				return true;
			if (Minor < 0)
				return version.Major == Major;
			if (Build < 0)
				return version.Major == Major && version.Minor == Minor;
			return version.Major == Major && version.Minor == Minor && version.Build == Build;
		}
	}
}

/*
 * Parses a version string into one of three version kinds. The exact string "=" gives a
 * same-as-container version. A final "*" component gives a newest version with zero to three fixed
 * leading numbers. Otherwise two to four numbers give an exact version. For example, "1.2.*"
 * becomes NewestVersion(1, 2), "*" becomes NewestVersion(), and "1.2.3" becomes ExactVersion(1, 2,
 * 3).
 */
using System;

namespace EvreZo.Inverter.BrilaVia.Model.DocumentationView
{
    internal abstract class AbstractVersion
    {
        /// <summary>
        /// Protected, so instances come only from derived classes, which Parse picks between.
        /// </summary>
        protected AbstractVersion()
        {
        }

        public static AbstractVersion Parse(string st)
        {
            if (st == null) throw new ArgumentNullException("st");

            // This is tested before Trim, so only the exact string "=" takes this branch.
            if (st == "=") return new SameAsContainerVersion();

            var split = st.Trim().Split('.');
            try
            {
                if (split[split.Length - 1] == "*")
                {
                    switch (split.Length)
                    {
                        case 1: return new NewestVersion();
                        case 2: return new NewestVersion(Int32.Parse(split[0]));
                        case 3: return new NewestVersion(Int32.Parse(split[0]), Int32.Parse(split[1]));
                        case 4: return new NewestVersion(Int32.Parse(split[0]), Int32.Parse(split[1]), Int32.Parse(split[2]));
                        default: throw new FormatException("Too many components");
                    }
                }
                else
                {
                    switch (split.Length)
                    {
                        // A single number such as "5" is rejected, because an exact version needs
                        // at least major and minor.
                        case 1: throw new FormatException("Too few components");
                        case 2: return new ExactVersion(Int32.Parse(split[0]), Int32.Parse(split[1]));
                        case 3: return new ExactVersion(Int32.Parse(split[0]), Int32.Parse(split[1]), Int32.Parse(split[2]));
                        case 4: return new ExactVersion(Int32.Parse(split[0]), Int32.Parse(split[1]), Int32.Parse(split[2]), Int32.Parse(split[3]));
                        default: throw new FormatException("Too many components");
                    }
                }
            }
            catch (ArgumentOutOfRangeException e)
            {
                // An ArgumentOutOfRangeException raised while building a version reaches the
                // caller as a FormatException. Non-numeric parts already fail in Int32.Parse with
                // FormatException.
                throw new FormatException("One component is out of range", e);
            }
        }
    }
}

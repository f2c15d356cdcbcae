/*
 * Holds one PickList bound to a fixed subkey, created on first access and shared through a static
 * property, and can also build a per-user key string. That key string is the GUID followed by the
 * user's domain, a slash and the user name, each part being empty if the environment lookup
 * throws.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core;

namespace EvreZo.Inverter.BrilaVia
{
    public class OptionsHelperRecentProjects
    {
        #region Constructors & Destructors

        public OptionsHelperRecentProjects()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Example: domain "DOMAIN" and user "USER" give the GUID text followed by "DOMAIN/USER". A
        /// failed lookup leaves that part empty, so the slash is always present.
        /// </summary>
        private static string GetKey()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder("{A32F84D7-2A1E-40ED-A9CC-65065DD6BE20}");
            string domain = string.Empty;
            try
            {
                domain = Environment.UserDomainName;
            }
            catch (Exception) { };
            sb.Append(domain);
            sb.Append(@"/");
            string user = string.Empty;
            try
            {
                user = Environment.UserName;
            }
            catch(Exception) { };
            sb.Append(user);
            return sb.ToString();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The list is created on the first get and the same instance is returned on every later
        /// get.
        /// </summary>
        public static PickList PickList
        {
            get
            {
                if (s_pickList == null)
                {
                    s_pickList = new PickList(SUB_KEY);
                }

                return s_pickList;
            }
        }

        #endregion

        #region Fields

        private static readonly string SUB_KEY = "{A45C4DEC-304A-491c-BB07-0413896AA152}";

        private static PickList s_pickList;
        #endregion
    }
}

/*
 * Decides whether a parameter of one elementary type may be given an alias of another type, using
 * a fixed table built once in the constructor. ValidAlias upper-cases both names, looks the parent
 * up in that table and, when the pairing is refused, gives the reason through its out message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    internal class AliasParameterTypeChecker
    {
        /// <summary>
        /// Keys are parent type names in upper case. Each value lists the alias types that parent
        /// accepts, and every list includes the parent itself. Lookups match only because input is
        /// upper-cased before it is compared.
        /// </summary>
        private Dictionary<string, List<string>> allowedConversions = new Dictionary<string, List<string>>();

        public AliasParameterTypeChecker()
        {
            PopulateAllowedConversions();
        }

        private void PopulateAllowedConversions()
        {
            allowedConversions.Add("BOOL", new List<string> { "BOOL"});
            allowedConversions.Add("SINT", new List<string> { "SINT" });
            allowedConversions.Add("INT", new List<string> { "INT", "REAL" });
            allowedConversions.Add("DINT", new List<string> { "DINT" });
            allowedConversions.Add("USINT", new List<string> { "USINT" });
            allowedConversions.Add("UINT", new List<string> { "UINT", "REAL", "TIME" });
            allowedConversions.Add("UDINT", new List<string> { "UDINT" });
            allowedConversions.Add("REAL", new List<string> { "REAL" });
            allowedConversions.Add("BYTE", new List<string> { "BYTE" });
            allowedConversions.Add("WORD", new List<string> { "WORD" });
            allowedConversions.Add("DWORD", new List<string> { "DWORD" });
            allowedConversions.Add("STRING", new List<string> { "STRING" });
            allowedConversions.Add("ENUM", new List<string> { "ENUM", "USINT" });            
            allowedConversions.Add("TIME", new List<string> { "TIME" });
            allowedConversions.Add("TIME_OF_DAY", new List<string> { "TIME_OF_DAY" });
            allowedConversions.Add("DATE", new List<string> { "DATE" });
            allowedConversions.Add("DATE_AND_TIME", new List<string> { "DATE_AND_TIME" });
        }

        /// <summary>
        /// A null alias is rejected first. After that, the method returns true only when the
        /// upper-cased parent is a key and its list holds the upper-cased alias; message stays
        /// empty on success. For example, parent "uint" with alias "time" passes. Parent "INT" with
        /// alias "TIME" fails with the mismatch message. An unlisted parent such as "LREAL" gives
        /// "Cannot find type" followed by the parent as it was passed.
        /// </summary>
        internal bool ValidAlias(string parentType, string aliasType, out string message)
        {
            message = string.Empty;
            if (aliasType == null)
            {
                message = "Parameter alias not defined";
                return false;
            }
            
            if (allowedConversions.ContainsKey(parentType.ToUpperInvariant()))
            {
                if (allowedConversions[parentType.ToUpperInvariant()].Contains(aliasType.ToUpper()))
                {
                    return true;
                }
                else
                {
                    message = "Type " + parentType.ToUpperInvariant() + " cannot be used as an alias for " + aliasType.ToUpperInvariant();
                }
            }
            else
            {
                message = "Cannot find type " + parentType;
            }
            return false;
        }

    }
}

/*
 * Abstract base for models that write code sections into a StringBuilder, with a string-escaping
 * helper and shared indentation strings.
 */
using Seldelio.Common;
using System;
using System.Text;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    public abstract class LanguageModelModelbase
    {
        protected const string tab = "\t\t";
        public abstract void VarGlobalSection(StringBuilder sb);
        public abstract void InitialisationSection(StringBuilder sb);
        /// <summary>
        /// Escapes for a string literal by replacing $ with $24 and ' with $27. The $ pass must run
        /// first, or the $ added by $27 would be escaped again; for example, a'b becomes a$27b.
        /// </summary>
        public string ReplaceSpecialCharacters(string units)
        {
            units = units.Replace("$", "$24");
            units = units.Replace("'", "$27");
            return units;
        }
        protected string tab1 = "\t\t\t";
        /// <summary>
        /// The PadRight call yields two tabs, so tab2 is four tabs. By the same rule tab3 is 5
        /// tabs, tab4 is 6, tab7 is 9 and tab9 is 11.
        /// </summary>
        protected string tab2 = tab + "\t".PadRight(2, '\t');
        protected string tab3 = tab + "\t".PadRight(3, '\t');
        protected string tab4 = tab + "\t".PadRight(4, '\t');
        protected string tab7 = tab + "\t".PadRight(7, '\t');
        protected string tab9 = tab + "\t".PadRight(9, '\t');
    }
}

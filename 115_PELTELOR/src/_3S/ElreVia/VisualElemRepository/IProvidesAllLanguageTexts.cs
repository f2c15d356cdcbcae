/*
 * Declares one lookup that returns a string-to-string map and hands back a default text through an
 * out parameter.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal interface IProvidesAllLanguageTexts
    {
        Dictionary<string, string> GetAllLanguageTexts(string combinedTextId, out string stDefaultLanguageText);
    }
}

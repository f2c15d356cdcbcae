// Gives a task or page its texts from its configuration element: the child named as the user
// interface culture (e.g. <de-DE name=".." />), else its language (<de />), else <Neutral />.
using System.Globalization;
using System.Xml.Linq;
using EvreZo.Inverter.BrilaVia.Interfaces;

namespace EvreZo.Inverter.BrilaVia.Model.Services
{
    internal static class LocalisationResourceService
    {
        internal static void Translate(ref ILocalizable localizable, XElement element)
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            XElement texts = element.Element(culture.Name) ?? element.Element(culture.TwoLetterISOLanguageName)
                ?? element.Element("Neutral");
            localizable.Name = (string)texts.Attribute("name");
            localizable.Description = (string)texts.Attribute("description");
            localizable.HelpText = (string)texts.Attribute("helpText");
            localizable.HelpKeyword = (string)texts.Attribute("helpKeyword");
        }
    }
}

/*
 * Holds one macro entry read from an XML element. The constructor copies its text attributes into
 * fields and turns the thumbnail and diagram addresses into Uri objects. Read-only properties
 * expose the fields.
 */
using EvreZo.Inverter.BrilaVia.Interfaces;
using System;
using System.Diagnostics;
using System.Xml.Linq;

namespace EvreZo.Inverter.BrilaVia.Model
{
    internal class StoreMacro: IStoreMacro
    {
        private string name;
        private string shortDescription;
        private string fullDescription;
        private Uri thumbnail;
        private Uri diagram;
        private string price;
        private string archiveUrl;
        private string manualUrl;

        public StoreMacro(XElement settings)
        {
            // Attributes are read in order. A missing attribute makes .Value throw, and the catch
            // below stops reading there. For example, if "price" is absent, the name and both
            // descriptions are set, but price, archiveUrl, manualUrl, thumbnail and diagram stay
            // null.
            try
            {
                name = settings.Attribute("name").Value;
                shortDescription = settings.Attribute("shortDescription").Value;
                fullDescription = settings.Attribute("fullDescription").Value;
                price = settings.Attribute("price").Value;
                archiveUrl = settings.Attribute("archiveUrl").Value;
                var thumbnailUrl = settings.Attribute("thumbnail").Value;
                var diagramUrl = settings.Attribute("diagram").Value;
                manualUrl = settings.Attribute("manualUrl").Value;
                // The Uri objects are built only after all strings are read. A bad thumbnail or
                // diagram address therefore still leaves manualUrl set.
                thumbnail = new Uri(thumbnailUrl);
                diagram = new Uri(diagramUrl);
            }
            catch (Exception e)
            {
                // Exceptions are written to the trace and not rethrown, so a partly filled object
                // is still returned.
                Trace.WriteLine(e);
            }
        }

        public string Name => name;
        public string ShortDescription => shortDescription;
        public string FullDescription => fullDescription;
        public Uri Thumbnail => thumbnail;
        public Uri Diagram => diagram;
        public string Price => price;
        public string ArchiveUrl => archiveUrl;
        public string ManualUrl => manualUrl;
    }
}

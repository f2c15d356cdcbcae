using System;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;

namespace PELTELOR.ElreVia.ProfinetIO.IM
{
    /// <summary>
    /// Get and format strings for manufacturer and product from Man_ID_Table.xml
    /// </summary>
    class ManufacturerID
    {
        /// <summary>
        /// May be null. FindManufacturer then finds nothing and GetDesc returns an empty
        /// description.
        /// </summary>
        private Man_ID_Table manIDTable;


        internal ManufacturerID(Man_ID_Table manIDTable)
        {
            this.manIDTable = manIDTable;
        }


        /// <summary>
        /// Get properties from Man_ID_Table by parsing the IM0 structure
        /// </summary>
        /// <param name="im0"></param>
        /// <returns></returns>
        internal ManufacturerDesc GetDesc(IM0 im0)
        {
            // The two-letter UI language, such as "de", selects localized table entries and fills
            // the [mIM:LANGUAGE] placeholder.
            System.Globalization.CultureInfo currentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            string lang = currentCulture.TwoLetterISOLanguageName;

            // Must use the same high * 256 + low formula as IM0Wrapper.VendorID, so the grid and
            // the lookup agree.
            int manID = im0.VendorIDHigh * 256 + im0.VendorIDLow;
            ManufacturerT man = this.FindManufacturer(manID);
            ManufacturerDesc manDesc = new ManufacturerDesc();

            if (man != null)
            {
                if (man.ManufacturerInfo != null)
                {
                    // get manufacturer name
                    if (man.ManufacturerInfo.ManufacturerName != null)
                    {
                        // This takes the first text of the first name entry, whatever its
                        // language. An empty array here throws.
                        manDesc.CompanyName = man.ManufacturerInfo.ManufacturerName[0].Text[0];
                    }

                    // find manufacturer website
                    ManufacturerInfoTInfo manufacturerHomepage = this.FindManufacturerInfo(man.ManufacturerInfo, "web_url", lang);
                    // Both the website and the hotline come from the URI field of the matching
                    // Info entry.
                    if (manufacturerHomepage != null)
                        manDesc.Website = manufacturerHomepage.URI;

                    // find manufacturer hotline
                    ManufacturerInfoTInfo manufacturerHotline = this.FindManufacturerInfo(man.ManufacturerInfo, "hotline_call", lang);
                    if (manufacturerHotline != null)
                        manDesc.HotlineNumber = manufacturerHotline.URI;

                }

                // find product search URL
                IM_InfoTIM_Root im_root = this.FindIMRoot(man, lang);
                // The product search is looked up even when ManufacturerInfo is missing, since
                // IM_Info is a separate element.
                if (im_root != null)
                {
                    // create URL by replacing the placeholders
                    string uri = this.ResolvePlaceholders(im_root.URI, im0, lang);
                    manDesc.ProductSearch = uri;
                }
            }

            return manDesc;
        }

        /// <summary>
        /// Replace placeholders in product search URI with device values
        /// </summary>
        private string ResolvePlaceholders(string uri, IM0 im0, string lang)
        {
            // Every occurrence of each token is replaced, and the values go in as they are,
            // without URL encoding. Tokens not listed here stay in the result unchanged.
            string res = uri;

            res = res.Replace("[mIM:LANGUAGE]", lang);

            // Trailing space padding is trimmed, so "AB-12   " becomes "AB-12" in the URL. Leading
            // spaces are kept.
            res = res.Replace("[mIM:IM-Runtime.xml#ORDER_ID]", im0.OrderID.TrimEnd(new char[]{' '}));
            res = res.Replace("[mIM:IM-Runtime.xml#SERIAL_NUMBER]", im0.IM_Serial_Number.TrimEnd(new char[] { ' ' }));
            res = res.Replace("[mIM:IM-Runtime.xml#HARDWARE_REVISION]", im0.IM_Hardware_Revision.ToString());
            // This uses the structure's own ToString, not the "prefix x.y.z" format shown in
            // IM0Wrapper.
            res = res.Replace("[mIM:IM-Runtime.xml#SOFTWARE_REVISION]", im0.IM_Software_Revision.ToString());
            res = res.Replace("[mIM:IM-Runtime.xml#REVISION_COUNTER]", im0.IM_Revision_Counter.ToString());
            res = res.Replace("[mIM:IM-Runtime.xml#PROFILE_ID]", im0.IM_Profile_ID.ToString());

            return res;
        }


        /// <summary>
        /// Find tag in <ManufacturerInfo> based on current language
        /// </summary>
        private ManufacturerInfoTInfo FindManufacturerInfo(ManufacturerInfoT manInfo, string tag, string lang)
        {
            // Lookup order: first an exact language and tag match, then an entry tagged "en" or
            // with no language. Within each pass, the first match in array order wins.
            if (manInfo != null && manInfo.Info != null)
            {
                // find string matching the current language
                foreach (var item in manInfo.Info)
                {
                    if (item.lang == lang && item.Tag == tag)
                    {
                        return item;
                    }
                }
                // No string for current language found...  
                // Fallback #1: try to use english wording
                foreach (var item in manInfo.Info)
                {
                    if ((item.lang == "en" || string.IsNullOrEmpty(item.lang)) && item.Tag == tag)
                    {
                        return item;
                    }
                }
            }
            return null;    // none found
        }


        /// <summary>
        /// Find first IM_Root matching current language inside the Manufacturer element
        /// </summary>
        private IM_InfoTIM_Root FindIMRoot(ManufacturerT man, string lang)
        {
            // Same order as FindManufacturerInfo: exact language first, then "en" or no language,
            // with the first match winning.
            IM_InfoTIM_Root res;
            if (man.IM_Info != null && man.IM_Info.IM_Root != null)
            {
                // find string matching the current language
                foreach (var item in man.IM_Info.IM_Root)
                {
                    if (item.lang == lang)
                    {
                        res = item;
                        return res;
                    }
                }
                // No string for current language found...  
                // Fallback #1: try to use english wording
                foreach (var item in man.IM_Info.IM_Root)
                {
                    if (item.lang == "en" || string.IsNullOrEmpty(item.lang))
                    {
                        res = item;
                        return res;
                    }
                }
            }
            return null;    // none found
        }

        /// <summary>
        /// Find the <Manufacturer> element
        /// </summary>
        internal ManufacturerT FindManufacturer(int manID)
        {
            if (manIDTable != null && manIDTable.Manufacturer != null)
            {
                foreach (var item in manIDTable.Manufacturer)
                {
                    // Table IDs must be decimal strings. A non-numeric ID throws FormatException
                    // and ends the whole search, even if a later entry would match.
                    int itemID = Int32.Parse(item.ID);
                    if (itemID == manID)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

    }
}

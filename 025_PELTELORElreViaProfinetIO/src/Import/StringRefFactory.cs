/*
 * Turns GSDML external text IDs into string references registered on the device description
 * builder. The constructor indexes the primary-language texts and each additional language's texts
 * by TextId. The CreateStringRef overloads then add one reference per language under a shared ID
 * from StringRefIDFactory and return the primary-language one. Attribute texts and vendor names
 * with no TextId get IDs through CreateUniqueStringRefID and are cached so repeat requests reuse
 * the reference. Both ID paths register in one set of generated IDs, so an ID taken by one path is
 * not reused by the other.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
    using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
    using CPI = PELTELOR.ElreVia.ProfinetIO;
    using PELTELOR.ElreVia.ProfinetIO.GSDML;

    /// <summary>
    /// Creates StringRef
    /// </summary>
    internal class StringRefFactory
    {
        /// <summary>
        /// Keyed by TextId; a later text with the same TextId replaces an earlier one.
        /// </summary>
        Dictionary<string, ExternalTextT> primaryLanguage = new Dictionary<string, ExternalTextT>();
        // non default languages
        Dictionary<string, Dictionary<string, ExternalTextT>> languages = new Dictionary<string, Dictionary<string, ExternalTextT>>();

        /// <summary>
        /// One ID factory per instance keeps the IDs of all references this factory adds distinct
        /// from each other.
        /// </summary>
        StringRefIDFactory idFactory = new StringRefIDFactory();

        /// <summary>
        /// Internal Cache                
        /// </summary>
        Dictionary<string, IBuilderStringRef> devdescRefs = new Dictionary<string, IBuilderStringRef>();
        /// <summary>
        /// Maps a vendor name text to its reference, so each distinct name is added to the builder
        /// once.
        /// </summary>
        Dictionary<string, IBuilderStringRef> vendorNames = new Dictionary<string, IBuilderStringRef>();


        private IBuilder2 builder;
        private ISO15745Profile gsd;

        public Dictionary<string, PELTELOR.ElreVia.ProfinetIO.GSDML.ExternalTextT> PrimaryLanguage
        {
            get { return primaryLanguage; }
        }

        public Dictionary<string, Dictionary<string, ExternalTextT>> Languages
        {
            get { return languages; }
        }

        public StringRefFactory(IBuilder2 builder, ISO15745Profile gsd)
        {
            this.builder = builder;
            this.gsd = gsd;

            ApplicationProcessTExternalTextList textlist = gsd.ProfileBody.ApplicationProcess.ExternalTextList;
            // A profile without an external text list leaves both dictionaries empty, and every
            // text lookup then misses.
            if (textlist != null)
            {
                foreach (ExternalTextT item in textlist.PrimaryLanguage)
                {
                    primaryLanguage[item.TextId] = item;
                }

                if (textlist.Language != null)
                {
                    foreach (LanguageT lang in textlist.Language)
                    {
                        Dictionary<string, ExternalTextT> dict = new Dictionary<string, ExternalTextT>();
                        // Keyed by the language code, which later becomes the language argument of
                        // AddStringRef for that language's texts.
                        languages[lang.lang] = dict;

                        foreach (ExternalTextT externalTextT in lang.Text)
                        {
                            dict[externalTextT.TextId] = externalTextT;
                        }
                    }
                }
            }
        }

       
        internal IBuilderStringRef CreateStringRef(IODataTDataItem item)
        {
            return CreateStringRef(item.TextId);
        }

        internal IBuilderStringRef CreateStringRef(IODataTDataItemBitDataItem item)
        {
            return CreateStringRef(item.TextId);
        }

        internal IBuilderStringRef CreateStringRef(ExternalTextRefT textParam)
        {
            return CreateStringRef(textParam.TextId);
        }

        internal IBuilderStringRef CreateStringRef(InterfaceSubmoduleItemT interfaceSubmodul)
        {
            return CreateStringRef(interfaceSubmodul.TextId);
        }

        internal IBuilderStringRef CreateStringRef(BuiltInPortSubmoduleItemT portSubmodul)
        {
            return CreateStringRef(portSubmodul.TextId);
        }

        /// <summary>
        /// Builds a strin def
        /// </summary>
        private IBuilderStringRef CreateStringRef(string textID)
        {
            // Stays null when textID has no primary-language entry; texts found only in other
            // languages are still added, but the caller receives null.
            IBuilderStringRef stringRef = null;

            // primary language
            ExternalTextT textItem = null;
            if (primaryLanguage.TryGetValue(textID, out textItem))
            {
                // The ID factory caches by TextId, so the same text ID gets the same ID here and
                // in the language loop below, tying all translations to one reference ID.
                string id = idFactory.CreateStringRefID(textItem.TextId);
                string value = GetValue(textItem);
                // An empty language string is passed for the primary language, while the loop
                // below passes each language code.
                stringRef = builder.AddStringRef("", id, value);
            }


            foreach (KeyValuePair<string, Dictionary<string, ExternalTextT>> item in languages)
            {
                Dictionary<string, ExternalTextT> language = item.Value;
                if (language.TryGetValue(textID, out textItem))
                {
                    string id = idFactory.CreateStringRefID(textItem.TextId);
                    string value = GetValue(textItem);
                    // The reference returned for a non-primary language is not kept; only the
                    // primary one goes back to the caller.
                    builder.AddStringRef(item.Key, id, value);
                }
            }


            return stringRef;
        }

        /// <summary>
        /// for unnamed identifier outside textlist, wenn Bitfield am BitArea hängt.
        /// </summary>
        internal string CreateIOName(string textID)
        {
            ExternalTextT primaryText;
            // Only the primary language is consulted; the text, or a single space when empty, is
            // converted to an IEC identifier, and null is returned for an unknown ID.
            if (primaryLanguage.TryGetValue(textID, out primaryText))
            {
                string name = GetValue(primaryText);
                name = CPI.Online.PNScanInfo.BuildIecIdentifier(name);
                return name;
            }

            return null;
        }
        /// <summary>
        /// Text may contain the value or null.
        /// </summary>
        /// <param name="text">read reference</param>
        private string GetValue(ExternalTextT text)
        {
            if (text.Value != null && text.Value != string.Empty)
                return text.Value;

            // use space instead of null or empty
            return " ";
        }

        /// <summary>
        /// Some references are created explicitly for attributes.
        /// The references are cached internally for reusage.
        /// </summary>
        internal IBuilderStringRef GetStringRef(string identifier, string value)
        {
            IBuilderStringRef stringRef = null;
            // The cache is keyed by the generated ID, which equals identifier only for the first
            // reference made from it: after CreateStringRef("vendorText", "A"), a lookup of
            // "vendorText" returns that reference whatever value is passed.
            if (devdescRefs.TryGetValue(identifier, out stringRef))
                return stringRef;
            else
                return CreateStringRef(identifier, value);
        }

        internal IBuilderStringRef CreateStringRef(string identifier, string value)
        {
            // Unlike CreateStringRefID there is no IEC conversion and no caching by source ID, so
            // each call adds a new reference, e.g. vendorText, vendorText_1, vendorText_2.
            string id = idFactory.CreateUniqueStringRefID(identifier);
            IBuilderStringRef stringRef = builder.AddStringRef("", id, value);
            devdescRefs[id] = stringRef;

            return stringRef;
        }

        /// <summary>
        /// Each module might define its own vendor name. If is no module-vendorname available, the device vendorame is required.
        /// </summary>
        internal IBuilderStringRef GetVendorName(ModuleInfoT moduleInfoT)
        {
            string vendorName = string.Empty;

            // moduleInfoT is nullable
            if (moduleInfoT != null && moduleInfoT.VendorName != null)
                vendorName = moduleInfoT.VendorName.Value;
            else
                vendorName = gsd.ProfileBody.DeviceIdentity.VendorName.Value;

            IBuilderStringRef vendorRef = null;
            // Modules sharing a vendor name reuse one reference; each new name adds one under the
            // next free vendorText ID.
            if (!vendorNames.TryGetValue(vendorName, out vendorRef))
            {
                vendorRef = CreateStringRef("vendorText", vendorName);
                vendorNames[vendorName] = vendorRef;
            }

            return vendorRef;
        }


    }

    
     
     /// <summary>
     /// Generates builder-side string reference IDs and records them in both directions, so a
     /// repeated source ID maps to its earlier ID and distinct source IDs never share one.
     /// </summary>
     internal class StringRefIDFactory
    {
        /// <summary>
        /// Source text ID to generated ID, used to return the same ID on repeat requests.
        /// </summary>
        Dictionary<string, string> gsdmlIDs = new Dictionary<string, string>();
        /// <summary>
        /// Generated ID back to source ID; both create methods use its keys as the set of taken
        /// IDs.
        /// </summary>
        Dictionary<string, string> devdescIDs = new Dictionary<string, string>();
        /// <summary>
        /// Substitute for an empty source ID, fixed for the lifetime of this instance.
        /// </summary>
        internal readonly string EMPTY_TEXTID = "Empty" + String.Empty.GetHashCode();


        /// <summary>
        /// The text id must be a valid identitity
        /// </summary>
        public string CreateStringRefID(string id)
        {
            string newID = String.Empty;
            if (id == String.Empty)
            {
                // ERROR: System.InvalidOperationException: Unable to write the Control Template
                // the StringRefs ID="" (empty) are written and are containing then no @Identity
                // see device file
                // so use a fixed unicode empty text which should not exist in the GSDML
                id = EMPTY_TEXTID;
            }
            // A repeated source ID returns the earlier ID without registering anything new.
            if (gsdmlIDs.TryGetValue(id, out newID))
            {
                return newID;
            }


            // If the IEC form is already taken, by this method or by CreateUniqueStringRefID, the
            // loop appends _1, _2 and so on from 1 until the name is free: with "Text" taken the
            // result is "Text_1", and with that also taken, "Text_2".
            string identifier = PELTELOR.ElreVia.ProfinetIO.Online.PNScanInfo.BuildIecIdentifier(id);

            newID = identifier;
            uint counter = 1;

            while (devdescIDs.ContainsKey(newID))
                newID = string.Format("{0}_{1}", identifier, counter++);


            gsdmlIDs[id] = newID;
            devdescIDs[newID] = id;

            return newID;
        }

        public string CreateUniqueStringRefID(string id)
        {
            string newID = id;
            uint counter = 1;

            while (devdescIDs.ContainsKey(newID))
                newID = string.Format("{0}_{1}", id, counter++);


            devdescIDs[newID] = id;

            return newID;
        }
    }

}

// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): the root of a GSDML file, with the
// look-ups of its items by id and of its texts in the language of the culture set on it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    [XmlRoot("ISO15745Profile", Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile", IsNullable = false)]
    public class ISO15745Profile
    {
        private static readonly XmlSerializer s_serializer = new XmlSerializer(typeof(ISO15745Profile));

        private Dictionary<string, string> _texts;
        private Dictionary<string, string> _primaryTexts;

        [XmlElement("ProfileBody")]
        public ProfileBodyT ProfileBody { get; set; }

        /// <summary>The culture whose language the texts are looked up in first (else the primary language).</summary>
        [XmlIgnore]
        public CultureInfo CultureInfo { get; set; }

        /// <summary>Reads a GSDML file.</summary>
        public static ISO15745Profile Load(Stream stream)
        {
            ISO15745Profile profile = (ISO15745Profile)s_serializer.Deserialize(stream);
            profile.RebuildBuffers();
            return profile;
        }

        /// <summary>Builds the text tables again (after the culture changed).</summary>
        public void RebuildBuffers()
        {
            _primaryTexts = new Dictionary<string, string>();
            _texts = new Dictionary<string, string>();
            ApplicationProcessTExternalTextList list = Process == null ? null : Process.ExternalTextList;
            if (list == null)
                return;
            foreach (ExternalTextT text in list.PrimaryLanguage ?? new ExternalTextT[0])
                _primaryTexts[text.TextId] = text.Value;
            string lang = CultureInfo == null ? null : CultureInfo.TwoLetterISOLanguageName;
            LanguageT language = (list.Language ?? new LanguageT[0]).FirstOrDefault(l => l.lang == lang);
            if (language != null)
            {
                foreach (ExternalTextT text in language.Text ?? new ExternalTextT[0])
                    _texts[text.TextId] = text.Value;
            }
        }

        private ApplicationProcessT Process
        {
            get { return ProfileBody == null ? null : ProfileBody.ApplicationProcess; }
        }

        /// <summary>The text of the id in the culture's language, else in the primary language, else null.</summary>
        public string GetExternalText(string textId)
        {
            if (_primaryTexts == null)
                RebuildBuffers();
            string text;
            if (textId != null && (_texts.TryGetValue(textId, out text) || _primaryTexts.TryGetValue(textId, out text)))
                return text;
            return null;
        }

        public ValueItemT GetValueItem(string valueItemTarget)
        {
            return Find(Process.ValueList, valueItemTarget);
        }

        public DeviceAccessPointItemT GetDeviceAccessPointItem(string id)
        {
            return Find(Process.DeviceAccessPointList, id);
        }

        public ModuleItemT GetModuleItem(string moduleItemTarget)
        {
            return Find(Process.ModuleList, moduleItemTarget);
        }

        /// <summary>The submodule (or port submodule) of the submodule list that the reference names.</summary>
        public ObjectT GetSubmoduleItem(UseableSubmodulesTSubmoduleItemRef submoduleRef)
        {
            return Find(Process.SubmoduleList, submoduleRef.SubmoduleItemTarget);
        }

        public ChannelDiagItemT GetChannelDiagItem(ushort channelErrorType)
        {
            return Items<ChannelDiagItemT>(Process.ChannelDiagList).FirstOrDefault(item => item.ErrorType == channelErrorType);
        }

        public ProfileChannelDiagItemT GetProfileChannelDiagItem(uint api, ushort channelErrorType)
        {
            return Items<ProfileChannelDiagItemT>(Process.ChannelDiagList).FirstOrDefault(item => item.API == api && item.ErrorType == channelErrorType);
        }

        public UnitDiagTypeItemT GetUnitDiagItem(ushort usi)
        {
            return Items<UnitDiagTypeItemT>(Process.UnitDiagTypeList).FirstOrDefault(item => item.UserStructureIdentifier == usi);
        }

        public ProfileUnitDiagTypeItemT GetProfileUnitDiagItem(uint api, ushort usi)
        {
            return Items<ProfileUnitDiagTypeItemT>(Process.UnitDiagTypeList).FirstOrDefault(item => item.API == api && item.UserStructureIdentifier == usi);
        }

        private static T Find<T>(IEnumerable<T> items, string id) where T : ObjectT
        {
            return (items ?? new T[0]).FirstOrDefault(item => item.ID == id);
        }

        private static IEnumerable<T> Items<T>(object[] items)
        {
            return (items ?? new object[0]).OfType<T>();
        }
    }
}

using System.Linq;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config
{
    /// <summary>
    /// The I/O configuration of a submodule for the external submodule converters: whether it has
    /// I/O data, its data items with their texts, and texts of the primary language.
    /// </summary>
    internal static class IOConfig
    {
        /// <summary>True when the submodule has input or output data items.</summary>
        internal static bool CheckHasIOData(GsdSubmodule gsdSubmodule)
        {
            SubmoduleItemBaseTIOData ioData = gsdSubmodule.submoduleItem == null ? null : gsdSubmodule.submoduleItem.IOData;
            return ioData != null && (HasItems(ioData.Input) || HasItems(ioData.Output));
        }

        private static bool HasItems(IODataT data)
        {
            return data != null && data.DataItem != null && data.DataItem.Length > 0;
        }

        /// <summary>The text of the id in the primary language of the GSDML file, or the id itself.</summary>
        internal static string GetPrimaryLang(ISO15745Profile gsd, string textId)
        {
            ApplicationProcessTExternalTextList list = gsd.ProfileBody.ApplicationProcess.ExternalTextList;
            ExternalTextT text = list == null || list.PrimaryLanguage == null ? null : list.PrimaryLanguage.FirstOrDefault(t => t.TextId == textId);
            return text != null ? text.Value : textId;
        }

        /// <summary>Hands the submodule's input and output data items and their texts to the converter.</summary>
        internal static void InitIO(StringRefFactory textFactory, GsdSubmodule gsdSubmodule, ISubmoduleConverter converter)
        {
            SubmoduleItemBaseTIOData ioData = gsdSubmodule.submoduleItem == null ? null : gsdSubmodule.submoduleItem.IOData;
            if (ioData == null || converter.IoData == null)
                return;
            converter.IoData.Input = ioData.Input;
            converter.IoData.Output = ioData.Output;
            foreach (IODataT data in new[] { ioData.Input, ioData.Output })
            {
                foreach (IODataTDataItem item in HasItems(data) ? data.DataItem : new IODataTDataItem[0])
                {
                    ExternalTextT text;
                    if (item.TextId != null && textFactory.PrimaryLanguage.TryGetValue(item.TextId, out text))
                        converter.IoData.Texts[item.TextId] = text.Value;
                }
            }
        }
    }
}

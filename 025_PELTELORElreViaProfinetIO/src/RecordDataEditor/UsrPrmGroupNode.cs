/*
 * Tree row for one whole parameter record. It shows the record's name from the profile's external
 * text and no other column, and it ignores edits. It can also reset the live record bytes to the
 * defaults prepared in the GsdRecordData it was built with.
 */
using System;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.GSDML;


namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    class UsrPrmGroupNode : RecordDataNode
    {
        GsdRecordData gsdRecordData;

        internal UsrPrmGroupNode(PNIOUsrPrmTreeModel model, ITreeTableNode parent, ISO15745Profile gsd, Submodule submodule, RecordData recordData, GsdRecordData gsdRecordData)
            : base(model, parent, gsd, submodule, recordData)
        {
            this.gsdRecordData = gsdRecordData;
        }

        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == ColumnConfig.NAME)
            {
                string groupText = Gsd.GetExternalText(gsdRecordData.recordDataItem.Name.TextId);
                return groupText;
            }
            return string.Empty;
        }

        public override void SetValue(int nColumnIndex, object value)
        {
        }

        /// <summary>
        /// Sets the children record data to its default values
        /// </summary>
        internal void SetDefaultValue()
        {
            // Copies only up to the shorter of the two arrays, so a size mismatch cannot overrun
            // either one. For example, a live record of 8 bytes and a default of 6 bytes copies
            // bytes 0–5 and leaves bytes 6 and 7 unchanged.
            int len = RecordData.data.Length;
            if (gsdRecordData.data.Length < len)
            {
                len = gsdRecordData.data.Length;
            }

            Array.Copy(gsdRecordData.data, RecordData.data, len);
        }
    }
}

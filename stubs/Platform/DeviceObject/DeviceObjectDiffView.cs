// Stand-in for the platform's device object compare view (the device object plug-in's
// embedded diff viewer): a list of the two device objects' identification and parameter values,
// side by side, with their differences counted.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceObjectDiffView : UserControl, IEmbeddedDiffViewer
    {
        private readonly ListView _list = new ListView();
        private int _nLeftProjectHandle, _nRightProjectHandle;
        private Guid _leftObjectGuid, _rightObjectGuid;
        private string _stLeftLabel, _stRightLabel;
        private bool _bIgnoreProperties;
        private readonly List<bool> _differs = new List<bool>();

        public DeviceObjectDiffView()
        {
            _list.Dock = DockStyle.Fill;
            _list.View = View.Details;
            _list.FullRowSelect = true;
            _list.Columns.Add("", 200);
            _list.Columns.Add("", 200);
            _list.Columns.Add("", 200);
            Controls.Add(_list);
        }

        public void Initialize(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
        {
            _nLeftProjectHandle = nLeftProjectHandle;
            _leftObjectGuid = leftObjectGuid;
            _nRightProjectHandle = nRightProjectHandle;
            _rightObjectGuid = rightObjectGuid;
            _bIgnoreProperties = bIgnoreProperties;
            _stLeftLabel = stLeftLabel;
            _stRightLabel = stRightLabel;
            UpdateContents(false);
        }

        /// <summary>The rows of one device object: name, identification and parameter values.</summary>
        internal static SortedDictionary<string, string> ReadRows(int nProjectHandle, Guid objectGuid, bool bIgnoreProperties)
        {
            var rows = new SortedDictionary<string, string>(StringComparer.Ordinal);
            IMetaObject mo = objectGuid == Guid.Empty ? null : SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
            if (mo == null)
                return rows;
            rows["Name"] = mo.Name;
            var device = mo.Object as IDeviceObject;
            if (device == null)
                return rows;
            if (device.DeviceIdentification != null)
            {
                rows["Type"] = device.DeviceIdentification.Type.ToString();
                rows["Id"] = device.DeviceIdentification.Id;
                rows["Version"] = device.DeviceIdentification.Version;
            }
            if (!bIgnoreProperties && device.DeviceParameterSet != null)
                foreach (IParameter parameter in device.DeviceParameterSet)
                    rows["Parameter " + parameter.Id] = parameter.Value;
            return rows;
        }

        public void UpdateContents(bool bOpposeChanges)
        {
            var left = ReadRows(_nLeftProjectHandle, _leftObjectGuid, _bIgnoreProperties);
            var right = ReadRows(_nRightProjectHandle, _rightObjectGuid, _bIgnoreProperties);
            var keys = new SortedSet<string>(left.Keys, StringComparer.Ordinal);
            keys.UnionWith(right.Keys);
            AdditionsCount = DeletionsCount = ChangesCount = 0;
            _list.BeginUpdate();
            _list.Items.Clear();
            _differs.Clear();
            _list.Columns[1].Text = _stLeftLabel;
            _list.Columns[2].Text = _stRightLabel;
            foreach (string key in keys)
            {
                string stLeft, stRight;
                bool bLeft = left.TryGetValue(key, out stLeft), bRight = right.TryGetValue(key, out stRight);
                var item = new ListViewItem(new[] { key, stLeft ?? "", stRight ?? "" });
                if (!bLeft)
                    AdditionsCount++;
                else if (!bRight)
                    DeletionsCount++;
                else if (stLeft != stRight)
                    ChangesCount++;
                _differs.Add(!bLeft || !bRight || stLeft != stRight);
                if (_differs[_differs.Count - 1])
                    item.BackColor = Color.LightYellow;
                _list.Items.Add(item);
            }
            _list.EndUpdate();
        }

        private int FindDiff(int nStart, int nStep)
        {
            for (int i = nStart; i >= 0 && i < _list.Items.Count; i += nStep)
                if (_differs[i])
                    return i;
            return -1;
        }

        private int Current
        {
            get { return _list.SelectedIndices.Count > 0 ? _list.SelectedIndices[0] : -1; }
        }

        private void Select(int nIndex)
        {
            if (nIndex < 0)
                return;
            _list.SelectedIndices.Clear();
            _list.Items[nIndex].Selected = true;
            _list.EnsureVisible(nIndex);
        }

        public void NextDiff() { Select(FindDiff(Current + 1, 1)); }

        public void PreviousDiff() { Select(FindDiff(Current < 0 ? _list.Items.Count - 1 : Current - 1, -1)); }

        public bool CanNextDiff { get { return FindDiff(Current + 1, 1) >= 0; } }

        public bool CanPreviousDiff { get { return FindDiff(Current < 0 ? _list.Items.Count - 1 : Current - 1, -1) >= 0; } }

        public int AdditionsCount { get; private set; }

        public int DeletionsCount { get; private set; }

        public int ChangesCount { get; private set; }

        // The device object is compared, not merged: nothing is accepted into the left object.
        public void AcceptSingle() { }

        public void AcceptBlock() { }

        public void AcceptProperties() { }

        public bool CanAcceptSingle { get { return false; } }

        public bool CanAcceptBlock { get { return false; } }

        public bool CanAcceptProperties { get { return false; } }

        public bool CanOpposeChanges { get { return false; } }

        public bool CanHandleIgnoreProperties { get { return true; } }

        public bool CanHandleIgnoreComments { get { return false; } }

        public bool CanHandleIgnoreWhitespace { get { return false; } }

        public string LeftLabel { get { return _stLeftLabel; } }

        public string RightLabel { get { return _stRightLabel; } }

        public Control EmbeddedControl { get { return this; } }

        public Control[] Panes { get { return new Control[0]; } }

        public bool IsDirty() { return false; }

        public void Finish(bool bCommit) { }
    }
}

// Stand-in for the platform's constant among the readings of an online expression: a value that is
// always good and never changes.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
    public class ConstantOnlineVarRef : IOnlineVarRef
    {
        readonly object _value;

        public ConstantOnlineVarRef(object value, TypeClass type)
        {
            _value = value;
            Type = type;
            Timestamp = DateTime.Now;
        }

        public TypeClass Type { get; private set; }

        public event OnChangingPreparedValuesEventHandler OnChangingPreparedValues { add { } remove { } }

        public event OnlineVarRefEventHandler Changed { add { } remove { } }

        public DateTime Timestamp { get; private set; }

        public VarRefState State
        {
            get { return VarRefState.Good; }
            set { }
        }

        public bool Forced
        {
            get { return false; }
        }

        public object PreparedValue { get; set; }

        public object Value
        {
            get { return _value; }
        }

        /// <summary>A constant is read from no device: it has no raw bytes.</summary>
        public byte[] RawValue
        {
            get { return null; }
        }

        public void SuspendMonitoring()
        {
        }

        public void ResumeMonitoring()
        {
        }

        public string GetStateMessage()
        {
            return string.Empty;
        }

        public void Release()
        {
        }

        public bool Reached
        {
            get { return true; }
        }

        public bool FlowControl
        {
            get { return true; }
        }

        public IExpression Expression
        {
            get { return null; }
        }
    }
}

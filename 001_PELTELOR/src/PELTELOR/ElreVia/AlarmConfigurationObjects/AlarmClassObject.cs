using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// An alarm class: besides the common settings whether its alarms are archived and acknowledged
    /// one by one, and how they show in each state. Its code is the alarm class block that the
    /// alarm class code generator writes.
    /// </summary>
    [TypeGuid("{9B3D2E71-4C8A-4F06-A1D5-7E2F6C0B8A43}")]
    [StorageVersion("3.4.3.0")]
    public class AlarmClassObject : AbstractAlarmClassObject, ILanguageModelProvider
    {
        [DefaultSerialization("Archiving")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private bool _bArchiving = true;

        [DefaultSerialization("AcknowledgeSeparately")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private bool _bAcknowledgeSeparately;

        [DefaultSerialization("DisplayOptions")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private Hashtable _displayOptions = new Hashtable();

        [DefaultSerialization("LanguageModelData")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private AlarmClassLanguageModelData _languageModelData = new AlarmClassLanguageModelData();

        public bool Archiving
        {
            get { return _bArchiving; }
            set { _bArchiving = value; }
        }

        public bool AcknowledgeSeparately
        {
            get { return _bAcknowledgeSeparately; }
            set { _bAcknowledgeSeparately = value; }
        }

        internal AlarmClassLanguageModelData LanguageModelData
        {
            get { return _languageModelData; }
        }

        /// <summary>How alarms of the class show in the state; null for the default.</summary>
        public IDisplayOptions GetDisplayOptions(AlarmState state)
        {
            return _displayOptions[(int)state] as IDisplayOptions;
        }

        public void SetDisplayOptions(AlarmState state, DisplayOptions displayOptions)
        {
            if (displayOptions == null)
                _displayOptions.Remove((int)state);
            else
                _displayOptions[(int)state] = displayOptions;
        }

        /// <summary>The alarm class block, for the class itself (no data source).</summary>
        public string GetLanguageModel()
        {
            return new AlarmClassSTCodeGenerator(this, string.Empty, string.Empty, null).GetLanguageModel(new List<List<string>>());
        }
    }
}

/*
 * Keeps one GUID per generated element of an alarm group: the evaluator, deactivator and value
 * provider blocks, the alarm ID enumeration, and their methods. Each GUID sits in a private field
 * behind a read-only property. The generators read these GUIDs for the id and pou-id attributes of
 * the elements they write. Every field starts from Guid.NewGuid() and is serialized under its own
 * name, and nothing in this class assigns the fields after construction.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Holds the identifiers of the generated blocks and methods of an alarm group, so they stay the
    /// same from one code generation to the next. A duplicate gets new identifiers.
    /// </summary>
    [TypeGuid("{6C9CE9D2-117E-4F92-AFA2-69D2E21E9809}")]
    [StorageVersion("3.4.3.0")]
    internal sealed class AlarmGroupLanguageModelData : GenericObject2
    {
        /// <summary>
        /// A new GUID is drawn for every constructed instance; with ObjectCreation a duplicate
        /// keeps the value its own initializer drew instead of copying the source's.
        /// </summary>
        [DefaultSerialization("FbInstanceGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _fbInstanceGuid = Guid.NewGuid();

        internal Guid FbInstanceGuid
        {
            get { return _fbInstanceGuid; }
        }

        /// <summary>
        /// Separate from the block ids, so the alarm ID enumeration has an element id of its own.
        /// </summary>
        [DefaultSerialization("AlarmIDEnumGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _alarmIDEnumGuid = Guid.NewGuid();

        internal Guid AlarmIDEnumGuid
        {
            get { return _alarmIDEnumGuid; }
        }

        /// <summary>
        /// ExpressionEvaluatorGenerator writes this as the id of its block and repeats it as the
        /// pou-id of both of its methods.
        /// </summary>
        [DefaultSerialization("ExpressionEvaluatorGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _expressionEvaluatorGuid = Guid.NewGuid();

        internal Guid ExpressionEvaluatorGuid
        {
            get { return _expressionEvaluatorGuid; }
        }

        /// <summary>
        /// The id of the Evaluate method element of the expression evaluator.
        /// </summary>
        [DefaultSerialization("MethodEvaluateGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodEvaluateGuid = Guid.NewGuid();

        internal Guid MethodEvaluateGuid
        {
            get { return _methodEvaluateGuid; }
        }

        /// <summary>
        /// The id of the EvaluateWithHysteresis method element; it must differ from the Evaluate id
        /// because both methods belong to the same block.
        /// </summary>
        [DefaultSerialization("MethodEvaluateWithHysteresisGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodEvaluateWithHysteresisGuid = Guid.NewGuid();

        internal Guid MethodEvaluateWithHysteresisGuid
        {
            get { return _methodEvaluateWithHysteresisGuid; }
        }

        /// <summary>
        /// Its own id, separate from the expression evaluator's, so the two blocks never collide.
        /// </summary>
        [DefaultSerialization("ChangeEvaluatorGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _changeEvaluatorGuid = Guid.NewGuid();

        internal Guid ChangeEvaluatorGuid
        {
            get { return _changeEvaluatorGuid; }
        }

        [DefaultSerialization("MethodHasChangedGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodHasChangedGuid = Guid.NewGuid();

        internal Guid MethodHasChangedGuid
        {
            get { return _methodHasChangedGuid; }
        }

        /// <summary>
        /// DeactivatorGenerator uses this as the block id and as the pou-id of IsAlarmDeactivated,
        /// linking the method to the block.
        /// </summary>
        [DefaultSerialization("DeactivatorGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _deactivatorGuid = Guid.NewGuid();

        internal Guid DeactivatorGuid
        {
            get { return _deactivatorGuid; }
        }

        /// <summary>
        /// The id of the IsAlarmDeactivated method element written by DeactivatorGenerator.
        /// </summary>
        [DefaultSerialization("MethodIsAlarmDeactivatedGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodIsAlarmDeactivatedGuid = Guid.NewGuid();

        internal Guid MethodIsAlarmDeactivatedGuid
        {
            get { return _methodIsAlarmDeactivatedGuid; }
        }

        /// <summary>
        /// The value provider block has its own id, separate from its GetValue method below.
        /// </summary>
        [DefaultSerialization("ValueProviderGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _valueProviderGuid = Guid.NewGuid();

        internal Guid ValueProviderGuid
        {
            get { return _valueProviderGuid; }
        }

        [DefaultSerialization("MethodGetValueGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodGetValueGuid = Guid.NewGuid();

        internal Guid MethodGetValueGuid
        {
            get { return _methodGetValueGuid; }
        }

        [DefaultSerialization("InhibitOnlineChangeGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _inhibitOnlineChangeGuid = Guid.NewGuid();

        internal Guid InhibitOnlineChangeGuid
        {
            get { return _inhibitOnlineChangeGuid; }
        }

        /// <summary>
        /// FB_Init and FB_Reinit each get their own id, so the two methods stay distinct elements.
        /// </summary>
        [DefaultSerialization("MethodFB_InitGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodFB_InitGuid = Guid.NewGuid();

        internal Guid MethodFB_InitGuid
        {
            get { return _methodFB_InitGuid; }
        }

        [DefaultSerialization("MethodFB_ReinitGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodFB_ReinitGuid = Guid.NewGuid();

        internal Guid MethodFB_ReinitGuid
        {
            get { return _methodFB_ReinitGuid; }
        }

        [DefaultSerialization("MethodGetAlarmsGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodGetAlarmsGuid = Guid.NewGuid();

        internal Guid MethodGetAlarmsGuid
        {
            get { return _methodGetAlarmsGuid; }
        }

        [DefaultSerialization("MethodGetEventsGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodGetEventsGuid = Guid.NewGuid();

        internal Guid MethodGetEventsGuid
        {
            get { return _methodGetEventsGuid; }
        }

        [DefaultSerialization("MethodGetInternalIDGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodGetInternalIDGuid = Guid.NewGuid();

        internal Guid MethodGetInternalIDGuid
        {
            get { return _methodGetInternalIDGuid; }
        }

        [DefaultSerialization("MethodGetNameGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodGetNameGuid = Guid.NewGuid();

        internal Guid MethodGetNameGuid
        {
            get { return _methodGetNameGuid; }
        }

        [DefaultSerialization("MethodGetStringIDGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodGetStringIDGuid = Guid.NewGuid();

        internal Guid MethodGetStringIDGuid
        {
            get { return _methodGetStringIDGuid; }
        }

        /// <summary>
        /// Kept separate from GetStringID, so both methods can exist side by side with different
        /// ids.
        /// </summary>
        [DefaultSerialization("MethodGetStringID2Guid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodGetStringID2Guid = Guid.NewGuid();

        internal Guid MethodGetStringID2Guid
        {
            get { return _methodGetStringID2Guid; }
        }

        [DefaultSerialization("MethodGetTextIDGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodGetTextIDGuid = Guid.NewGuid();

        internal Guid MethodGetTextIDGuid
        {
            get { return _methodGetTextIDGuid; }
        }

        [DefaultSerialization("MethodGetTextListNameGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodGetTextListNameGuid = Guid.NewGuid();

        internal Guid MethodGetTextListNameGuid
        {
            get { return _methodGetTextListNameGuid; }
        }

        [DefaultSerialization("MethodGetValueProviderGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodGetValueProviderGuid = Guid.NewGuid();

        internal Guid MethodGetValueProviderGuid
        {
            get { return _methodGetValueProviderGuid; }
        }

        /// <summary>
        /// This field and the next one each hold their own id, so the two methods they serve never
        /// share an element id.
        /// </summary>
        [DefaultSerialization("MethodIsDeactivatedGuid_GE_3_5_1_0")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodIsDeactivatedGuid_GE_3_5_1_0 = Guid.NewGuid();

        internal Guid MethodIsDeactivatedGuid_GE_3_5_1_0
        {
            get { return _methodIsDeactivatedGuid_GE_3_5_1_0; }
        }

        [DefaultSerialization("MethodIsDeactivatedGuid_LT_3_5_1_0")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodIsDeactivatedGuid_LT_3_5_1_0 = Guid.NewGuid();

        internal Guid MethodIsDeactivatedGuid_LT_3_5_1_0
        {
            get { return _methodIsDeactivatedGuid_LT_3_5_1_0; }
        }

        [DefaultSerialization("MethodRaiseEventGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodRaiseEventGuid = Guid.NewGuid();

        internal Guid MethodRaiseEventGuid
        {
            get { return _methodRaiseEventGuid; }
        }

        /// <summary>
        /// Kept separate from RaiseEvent, so both methods can be generated with different ids.
        /// </summary>
        [DefaultSerialization("MethodRaiseEvent2Guid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodRaiseEvent2Guid = Guid.NewGuid();

        internal Guid MethodRaiseEvent2Guid
        {
            get { return _methodRaiseEvent2Guid; }
        }

        [DefaultSerialization("MethodSetActiveAlarmGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodSetActiveAlarmGuid = Guid.NewGuid();

        internal Guid MethodSetActiveAlarmGuid
        {
            get { return _methodSetActiveAlarmGuid; }
        }

        /// <summary>
        /// Set by initializer like the rest; as the last field, its declaration order has no effect
        /// on the generated ids.
        /// </summary>
        [DefaultSerialization("MethodSetActiveAlarmCountGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodSetActiveAlarmCountGuid = Guid.NewGuid();

        internal Guid MethodSetActiveAlarmCountGuid
        {
            get { return _methodSetActiveAlarmCountGuid; }
        }
    }
}

/*
 * Groups device bindings by their meta object, so each device gets a single SavingDevice and
 * editor wrapper however many bindings touch it. GetSavingDevice either creates that entry,
 * choosing an open editor or a new DeviceEditor according to the SaveMode, or reuses it and raises
 * the count for the binding's type. Enumeration yields one SavingDevice per device.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using PELTELOR.ElreVia.Core.Objects;

namespace CodeBase.DeviceBinding.SavingDevices
{
    /// <summary>
    /// This class provides a ELREVIA device to operate.
    /// </summary>
    internal class SavingDeviceRepository : IEnumerable<SavingDevice>
    {
        private Dictionary<IMetaObject, SavingDevice> _savingDevices;

        public SavingDeviceRepository()
        {
            _savingDevices = new Dictionary<IMetaObject, SavingDevice>();
        }

        public SavingDevice GetSavingDevice(IDeviceBinding deviceBinding, SaveMode saveMode)
        {
            Type deviceBindingType = deviceBinding.GetType();
            IMetaObject metaObj = deviceBinding.MetaObject;
            SavingDevice savingDevice = null;

            // Bindings that return the same meta object, as judged by the dictionary's default
            // equality, share one entry and therefore one editor.
            if (_savingDevices.ContainsKey(metaObj))
            {
                savingDevice = _savingDevices[metaObj];
                if (!savingDevice.HasDeviceBindingType(deviceBindingType))
                {
                    savingDevice.AddSavingDeviceBinding(
                        deviceBindingType, new SavingDeviceBinding());
                }

                // A type added just above starts at Count 0 and becomes 1 here, which matches the
                // first-binding count set in CreateSavingDevice.
                savingDevice.GetSavingDeviceBinding(deviceBindingType).Count++;
            }
            else
            {
                savingDevice = CreateSavingDevice(deviceBinding, saveMode);
                _savingDevices.Add(metaObj, savingDevice);
            }

            return savingDevice;
        }

        public IEnumerator<SavingDevice> GetEnumerator()
        {
            return _savingDevices.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private static SavingDevice CreateSavingDevice(
            IDeviceBinding deviceBinding, SaveMode saveMode)
        {
            // ForceOwnSave sets mustSave without an editor lookup, TryUseEditor looks up an editor
            // without saving, TryUseEditorSave does both, and any other mode leaves both false.
            bool mustSave = (saveMode == SaveMode.ForceOwnSave || saveMode == SaveMode.TryUseEditorSave);
            bool tryUseEditor = (saveMode == SaveMode.TryUseEditor || saveMode == SaveMode.TryUseEditorSave);

            Type deviceBindingType = deviceBinding.GetType();
            IMetaObject metaObj = deviceBinding.MetaObject;
            IEditor currentEditor = tryUseEditor ? Extensions.EditorManagerExtension.GetCurrentEditor(PELTELOR.ElreVia.Core.SystemInstances.Engine.EditorManager, metaObj.ProjectHandle, metaObj.ObjectGuid) : null;
            IEditor editor = currentEditor ?? new CodeBase.Objects.DeviceEditor(metaObj);
            // When the lookup finds no open editor, a new DeviceEditor is used and must be saved,
            // so TryUseEditor also ends with MustSave true in that case.
            mustSave |= (tryUseEditor && currentEditor == null);

            // SavingDeviceBinding
            var savingDeviceBinding = new SavingDeviceBinding();
            savingDeviceBinding.Count++;

            // SavingDevice
            var savingDevice = new SavingDevice()
            {
                DeviceEditor = new DeviceEditorWrapper(editor),
                MustSave = mustSave
            };

            savingDevice.AddSavingDeviceBinding(deviceBindingType, savingDeviceBinding);
            return savingDevice;
        }
    }
}

/*
 * Applies one changed hotkey setting of a visual element to the hotkey inputs stored in a hotkey
 * configuration. Update and UpdateWithAccessRights unpack the event arguments, return false for
 * negative element ids, and pass everything to DoUpdate. DoUpdate fetches the element's existing
 * inputs, turns any access rights sent with the event into newly created info objects, and
 * dispatches on the changed value to a key-name, modifier, raise-event or access-rights update.
 * Each update reports whether the configuration changed, and some also set an out flag telling the
 * caller to refresh the property view. UpdateKeyName creates inputs in pairs that differ only in
 * the flag passed as CreateHotkey's third argument, and UpdateEvents adds or removes inputs by
 * their ReactToKeyDown flag.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.Core.Validation;

using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    internal class HotkeysFromElementHelper
    {
        /// <summary>
        /// Every update reads from and writes to this configuration. It cannot be null after
        /// construction.
        /// </summary>
        VisualObject.IHotkeysConfiguration _config;

        public HotkeysFromElementHelper(VisualObject.IHotkeysConfiguration hotkeysConfig)
        {
            if (hotkeysConfig == null) { throw new ArgumentNullException("hotkeysConfig"); }
            _config = hotkeysConfig;
        }


        internal bool Update(VisualElementHotkeyConfigurationChangedEventArgs e, out bool bUpdatePropertyView)
        {
            if (e == null) { throw new ArgumentNullException("e"); }
            bUpdatePropertyView = false;

            // A negative element id changes nothing: the method returns false and leaves the
            // property-view flag false.
            if (e.ElementId < 0) { return false; }

            return DoUpdate(e.ElementId, e.KeyName, e.Alt, e.Shift, e.Control, e.ChangedValue, e.HotkeyEvents, null, out bUpdatePropertyView);
        }

        internal bool UpdateWithAccessRights(VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights e, out bool bUpdatePropertyView)
        {
            if (e == null) { throw new ArgumentNullException("e"); }
            bUpdatePropertyView = false;

            // The members are read through the base event-args type; only the access rights come
            // from the derived type.
            if (((VisualElementHotkeyConfigurationChangedEventArgs)e).ElementId < 0) { return false; }

            return DoUpdate(((VisualElementHotkeyConfigurationChangedEventArgs)e).ElementId, ((VisualElementHotkeyConfigurationChangedEventArgs)e).KeyName,
                ((VisualElementHotkeyConfigurationChangedEventArgs)e).Alt, ((VisualElementHotkeyConfigurationChangedEventArgs)e).Shift, ((VisualElementHotkeyConfigurationChangedEventArgs)e).Control,
                ((VisualElementHotkeyConfigurationChangedEventArgs)e).ChangedValue, ((VisualElementHotkeyConfigurationChangedEventArgs)e).HotkeyEvents,
                e.HotkeyAccessRightsFromElement, out bUpdatePropertyView);
        }

        private bool DoUpdate(int ElementId, string KeyName, bool bAlt, bool bShift, bool bControl, VisualElementHotkeyConfigurationChangedValue ChangedValue, HotkeyRaiseEvents HotkeyEvents, ICollection<IVisuAccessRightInHotkey> HotkeyAccessRightsFromElement, out bool bUpdatePropertyView)
        {
            bUpdatePropertyView = false;
            // The element's inputs are fetched once up front. The update methods keep working on
            // this list even while they remove entries from the configuration.
            List<VisualObject.IHotkeyInput> lstHotkeysToUpdate = GetHotkeysByElement(ElementId);
            List<VisualObject.IVisuAccessRightHotkeyInfo> hotkeyAccessRightsFromElement = new List<IVisuAccessRightHotkeyInfo>();

            //Create IVisuAccessRightHotkeyInfo-objects from data given in the changed event handler
            if (HotkeyAccessRightsFromElement != null)
            {
                IVisuAccessRightHotkeyInfo visuAccRightInfo;
                IVisuAccessRightInHotkey visuAccRightOfElem;
                foreach (object o in HotkeyAccessRightsFromElement)
                {
                    // Each entry gets a fresh info object from the component manager, with group
                    // id, name and operability copied over. If creating the object or casting the
                    // entry fails, that entry is silently skipped, so the result can be shorter
                    // than the source collection.
                    try
                    {
                        visuAccRightInfo = (IVisuAccessRightHotkeyInfo)
                            ComponentManager.Singleton.CreateInstance(PELTELOR.ElreVia.VisualEditor.Guids.HotkeyAccessInfo);
                        visuAccRightOfElem = (IVisuAccessRightInHotkey)o;

                        visuAccRightInfo.GroupId = visuAccRightOfElem.GroupId;
                        visuAccRightInfo.GroupName = visuAccRightOfElem.GroupName;
                        visuAccRightInfo.IsOperable = visuAccRightOfElem.IsOperable;
                        hotkeyAccessRightsFromElement.Add(visuAccRightInfo);
                    }
                    catch { }
                }
            }
            else { hotkeyAccessRightsFromElement = null; }

            // Each modifier case uses only its own flag from the event. Any unknown changed value
            // returns false without touching the configuration.
            switch (ChangedValue)
            {
                case VisualElementHotkeyConfigurationChangedValue.KeyName:
                    return UpdateKeyName(lstHotkeysToUpdate, KeyName, ElementId, out bUpdatePropertyView, hotkeyAccessRightsFromElement);
                case VisualElementHotkeyConfigurationChangedValue.Alt:
                    return UpdateModifiers(lstHotkeysToUpdate, VisualObject.HotkeyModifiers.Alt, bAlt);
                case VisualElementHotkeyConfigurationChangedValue.Shift:
                    return UpdateModifiers(lstHotkeysToUpdate, VisualObject.HotkeyModifiers.Shift, bShift);
                case VisualElementHotkeyConfigurationChangedValue.Control:
                    return UpdateModifiers(lstHotkeysToUpdate, VisualObject.HotkeyModifiers.Control, bControl);
                case VisualElementHotkeyConfigurationChangedValue.HotkeyRaiseEvents:
                    return UpdateEvents(lstHotkeysToUpdate, HotkeyEvents, out bUpdatePropertyView);
                case VisualElementHotkeyConfigurationChangedValue.AccessRights:
                    return UpdateAccessRights(lstHotkeysToUpdate, hotkeyAccessRightsFromElement);
                default:
                    return false;
            }
        }

        private bool UpdateEvents(List<IHotkeyInput> lstHotkeysToUpdate, HotkeyRaiseEvents hotkeyRaiseEvents, out bool bUpdatePropertyView)
        {
            bUpdatePropertyView = false;

            // The requested flags describe the target state. With up only, key-down inputs are
            // removed and existing up inputs are noted; with down only it is the reverse; with
            // both, nothing is removed and the existing directions are recorded; with neither, all
            // inputs are removed and a property-view refresh is requested.
            bool bUp = (hotkeyRaiseEvents & HotkeyRaiseEvents.KeyUp) != 0;
            bool bDown = (hotkeyRaiseEvents & HotkeyRaiseEvents.KeyDown) != 0;

            bool bExistsUp = false;
            bool bExistsDown = false;
            IHotkeyInput ih = null;
            bool bValueSet = false;
            foreach (VisualObject.IHotkeyInput input in lstHotkeysToUpdate)
            {
                ih = input;

                if (bUp && !bDown)
                {
                    if (input.Hotkey.ReactToKeyDown)
                    {
                        _config.RemoveHotkeyInput(input.Id);
                        bValueSet = true;
                    }
                    else
                    {
                        bExistsUp = true;
                    }
                }
                else if (!bUp && bDown)
                {
                    if (!input.Hotkey.ReactToKeyDown)
                    {
                        _config.RemoveHotkeyInput(input.Id);
                        bValueSet = true;
                    }
                    else
                    {
                        bExistsDown = true;
                    }
                }
                else if (bUp && bDown)
                {
                    ih = input;
                    bExistsUp |= !input.Hotkey.ReactToKeyDown;
                    bExistsDown |= input.Hotkey.ReactToKeyDown;
                }
                else
                {
                    _config.RemoveHotkeyInput(input.Id);
                    bUpdatePropertyView = true;
                    bValueSet = true;
                }
            }

            // ih is the last input visited, including one just removed. It is null only when the
            // element had no inputs, in which case nothing is added.
            if (ih != null)
            {
                // The && operators bind before ||, so an input is added when a requested direction
                // has no input. Example: the list holds one key-down input and only KeyUp is
                // requested. The down input is removed, bExistsUp stays false, and a new input is
                // created from it with ReactToKeyDown inverted to false.
                if (bUp && !bExistsUp || bDown && !bExistsDown)
                {                    
                    // The action is cloned through ICloneable, so the new input does not hold the
                    // old input's action object.
                    IHotkeyAction action = ih.InputAction != null ? (IHotkeyAction)((ICloneable)ih.InputAction).Clone() : null;
                    IHotkeyInput newInput = _config.CreateHotkey(ih.Hotkey.CanonicalKeyName, ih.Hotkey.Modifiers, !ih.Hotkey.ReactToKeyDown, action, ih.ElementId);
                    // Access rights carry over only when both the old and the new input implement
                    // IHotkeyInput2.
                    IHotkeyInput2 ih2 = ih as IHotkeyInput2;
                    IHotkeyInput2 newIh2 = newInput as IHotkeyInput2;
                    if (ih2 != null && newIh2 != null)
                        newIh2.AccessRights = ih2.AccessRights;
                    _config.AddHotkeyInput(newInput);
                    bValueSet = true;
                }
            }

            return bValueSet;
        }

        /// <summary>
        /// Sets or clears only the given flag on every input and leaves other modifiers alone. It
        /// returns true whenever the list is non-empty, even if the flag already had the requested
        /// state.
        /// </summary>
        private bool UpdateModifiers(List<IHotkeyInput> lstHotkeysToUpdate, HotkeyModifiers hotkeyModifiers, bool bModifierUsed)
        {
            foreach (VisualObject.IHotkeyInput input in lstHotkeysToUpdate)
            {
                if (bModifierUsed) { input.Hotkey.Modifiers |= hotkeyModifiers; }
                else { input.Hotkey.Modifiers &= ~hotkeyModifiers; }
            }
            return lstHotkeysToUpdate.Count > 0;
        }

        private bool UpdateKeyName(List<IHotkeyInput> lstHotkeysToUpdate, string stKeyName, int iElementId, out bool bUpdatePropertyView, List<VisualObject.IVisuAccessRightHotkeyInfo> HotkeyAccessRightsFromElement)
        {
            bUpdatePropertyView = false;
            bool bValueSet = false;
            try
            {
                // Remove hotkeys
                if (String.IsNullOrEmpty(stKeyName))
                {
                    foreach (VisualObject.IHotkeyInput input in lstHotkeysToUpdate)
                    {
                        _config.RemoveHotkeyInput(input.Id);
                        bUpdatePropertyView = true;
                        bValueSet = true;
                    }
                }
                // Change key name of existing hotkeys
                else if (lstHotkeysToUpdate.Count > 0)
                {
                    foreach (VisualObject.IHotkeyInput input in lstHotkeysToUpdate)
                    {
                        // Once bValueSet turns true it stays true, so the property-view flag
                        // follows it. Example: with two inputs already named "F1", renaming to
                        // "F1" returns false; renaming to "F2" returns true.
                        bValueSet |= input.Hotkey.CanonicalKeyName != stKeyName;
                        input.Hotkey.CanonicalKeyName = stKeyName;
                        bUpdatePropertyView = bUpdatePropertyView || bValueSet;
                    }
                }
                // add new hotkey
                else
                {
                    IHotkeyInput ih = _config.CreateHotkey(stKeyName, HotkeyModifiers.None, true, (IHotkeyAction)_config.ActionFactory.CreateMouseAction(), iElementId);
                    if (Utilities.GetCurrentVisuElemsVersion() >= new System.Version(3, 5, 5, 0))
                    {
                        IHotkeyInput2 ih2 = (IHotkeyInput2)ih;
                        ih2.AccessRights = HotkeyAccessRightsFromElement;
                        _config.AddHotkeyInput((IHotkeyInput)ih2);
                    }
                    else
                        _config.AddHotkeyInput(ih);

                    ih = _config.CreateHotkey(stKeyName, HotkeyModifiers.None, false, (IHotkeyAction)_config.ActionFactory.CreateMouseAction(), iElementId);
                    if (Utilities.GetCurrentVisuElemsVersion() >= new System.Version(3, 5, 5, 0))
                    {
                        IHotkeyInput2 ih2 = (IHotkeyInput2)ih;
                        ih2.AccessRights = HotkeyAccessRightsFromElement;
                        _config.AddHotkeyInput((IHotkeyInput)ih2);
                    }
                    else
                        _config.AddHotkeyInput(ih);

                    bValueSet = true;
                    bUpdatePropertyView = true;
                }

            }
            catch (Exception ex)
            {
                SystemInstances.MessageService.Error(ex.Message, "VisualEditor_UpdateKeyName_Error");
                bUpdatePropertyView = true;
                bValueSet = true;
            }

            return bValueSet;
        }

        /// <summary>
        /// The foreach casts every input to IHotkeyInput2, so each one must implement it. All
        /// inputs receive the same list instance, which may be null. The method returns true only
        /// if there was at least one input.
        /// </summary>
        private bool UpdateAccessRights(List<IHotkeyInput> lstHotkeysToUpdate, List<VisualObject.IVisuAccessRightHotkeyInfo> HotkeyAccessRightsFromElement)
        {
            bool bValueSet = false;

            if (lstHotkeysToUpdate.Count > 0)
            {
                foreach (IHotkeyInput2 input in lstHotkeysToUpdate)
                {
                    input.AccessRights = HotkeyAccessRightsFromElement;
                    bValueSet = true;
                }
            }

            return bValueSet;
        }

		private List<IHotkeyInput> GetHotkeysByElement(int iElementId)
		{
			return Utilities.GetHotkeysForElement(_config, iElementId, true);
		}
    }
}

/*
 * Defers actions until a given system instance exists, and runs them at once when it already does.
 * Pending actions are kept per interface type. One handler on the instance factory's creation
 * event runs each action whose instance has become available.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace CodeBase.Helper
{
    [Obsolete("Use ComponentManager.Singleton.AllSystemInstancesCreated event to attach the system instance events. From the SP7 use interface ISYSTEMInstanceRequiresInitialization.")]
    public class SystemInterfaceHooks
    {
        /// <summary>
        /// Created, together with the event subscription, when the first action has to wait. There
        /// is one entry per type, so adding a second pending action for the same type throws.
        /// </summary>
        private Dictionary<Type, Action> _attachSystemInstancesList;

        public void Add(Type systemInterfaceType, Action attachAction)
        {
            if (ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable(systemInterfaceType.FullName))
            {
                attachAction();
                return;
            }

            if (this._attachSystemInstancesList == null)
            {
                this._attachSystemInstancesList = new Dictionary<Type, Action>();
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated += this.OnSystemInstanceCreated;
            }

            this._attachSystemInstancesList.Add(systemInterfaceType, attachAction);
        }

        private void OnSystemInstanceCreated(object sender, EventArgs e)
        {
            var systemInterfaceTypes = new List<Type>();
            var attachActions = new List<Action>();

            foreach (var attachList in this._attachSystemInstancesList)
            {
                var systemInterfaceType = attachList.Key;
                var attachAction = attachList.Value;

                if (ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable(systemInterfaceType.FullName) == false)
                {
                    continue;
                }

                systemInterfaceTypes.Add(systemInterfaceType);
                attachActions.Add(attachAction);
            }

            // Ready entries are removed before any action runs, so the dictionary is not changed
            // while it is being enumerated and each action runs once.
            foreach (var systemInterfaceType in systemInterfaceTypes)
            {
                this._attachSystemInstancesList.Remove(systemInterfaceType);
            }

            foreach (var attachAction in attachActions)
            {
                attachAction();
            }
        }
    }
}

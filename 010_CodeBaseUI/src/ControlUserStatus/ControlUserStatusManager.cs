/*
 * Stores per-control user state, such as grid column widths, under the user-project option root,
 * so each object keeps its own layout. Values sit at a key path made of a fixed top-level key, the
 * object GUID and a per-control name. AddHandler gives each handler this manager's
 * SaveControlStatus as its callback, and handlers write through it whenever their control changes.
 * RestoreAll walks the same path and passes each handler its control's stored subkey. Only
 * handlers added before RestoreAll is called get their state restored.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CodeBase.Extensions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace CodeBaseUI.ControlUserStatus
{
    public class ControlUserStatusManager
    {
        /// <summary>
        /// Fixed top-level subkey name that groups all stored control state under the user-project
        /// root.
        /// </summary>
        private const string MainKey = @"{7d11670f-9997-4e6d-a478-cfc906db6036}";
        private readonly Guid _objectGuid;
        private readonly string _managerIdentifier;
        private readonly List<IControlUserStatusHandler> _handlers;

        public ControlUserStatusManager( Guid objectGuid, string managerIdentifier )
        {
            _objectGuid = objectGuid;
            _managerIdentifier = managerIdentifier;
            _handlers = new List<IControlUserStatusHandler>();
        }

        private static IOptionKey UserProjectRootKey
        {
            get { return SystemInstances.OptionStorage.GetRootKey( OptionRoot.UserProject ); }
        }

        public void AddHandler( IControlUserStatusHandler handler )
        {
            _handlers.Add( handler );
            // Routing the handler's writes back through this manager makes them land on the same
            // key path that RestoreAll later reads.
            handler.SaveControlStatus = this.SaveControlStatus;
        }

        public void RestoreAll()
        {
            var controlsGroupKey =
                UserProjectRootKey.OpenSubKeyByPath( new[]
                {
                    MainKey,
                    _objectGuid.ToString() /* Use the object GUID as key name to allow customization of multiple devices */
                } );

            // Nothing has been saved yet for this object, so handlers keep their current settings.
            if ( controlsGroupKey == null )
            {
                return;
            }

            foreach ( var handler in _handlers )
            {
                var controlSubKey = controlsGroupKey.OpenSubKeyByPath( new[]
                {
                    GetKeyName( handler.Control )
                } );

                // A control with no stored subkey is left as it is.
                if ( controlSubKey != null )
                {
                    handler.Restore( controlSubKey );
                }
            }
        }

        public void SaveControlStatus( Control control, string name, object value )
        {
            // The path is created as needed, so the first save for a control works before any key
            // exists; the value is stored under name.
            FindOrCreateKey( UserProjectRootKey, new[] { MainKey, _objectGuid.ToString(), GetKeyName( control ) } )[name] = value;
        }

        private string GetKeyName( Control control )
        {
            // Example: identifier "Editor" and a TextBox named "textBox1" give
            // "Editor/System.Windows.Forms.TextBox/textBox1". Two controls with the same type and
            // name under one manager share a key.
            return _managerIdentifier + "/" + control.GetType().FullName + "/" + control.Name;
        }

        /// <summary>
        /// Calls CreateSubKey once per name, each time on the previous result; an empty array
        /// returns parentKey itself.
        /// </summary>
        internal static IOptionKey FindOrCreateKey( IOptionKey parentKey, string[] subKeyNames )
        {
            var current = parentKey;
            foreach ( var subKeyName in subKeyNames )
            {
                current = current.CreateSubKey( subKeyName );
            }

            return current;
        }
    }
}

/*
 * Forwards edits from the two assembly controls, and selection changes in the connection list, to
 * the device of the editor page. Each parameter handler checks which control sent the event. It
 * then builds a declared channel id by adding the event's index to that control's first-channel
 * constant and fetches the connector. For an EtherNetIP device it calls the matching device method
 * and sets the page's Changed flag. Add and remove also copy the assembly size into the selected
 * connection, save every connection and notify the list; swap and change only call the device
 * method.
 */
using System;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCIP.Controls;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    public class AssemblyController
    {
        private AssemblyEditorPage _editorPage;
        private ConnectionListControl _connectionListControl;
        private AssemblyControl _inputAssemblyControl;
        private AssemblyControl _outputAssemblyControl;

        /// <summary>
        /// Handlers are only subscribed by the other constructor, so a controller built with this
        /// one reacts to no events.
        /// </summary>
        public AssemblyController()
        { }

        public AssemblyController( AssemblyEditorPage editorPage, ConnectionListControl connectionListControl, AssemblyControl inputAssemblyControl, AssemblyControl outputAssemblyControl )
            : this()
        {
            _editorPage = editorPage;
            _connectionListControl = connectionListControl;
            _inputAssemblyControl = inputAssemblyControl;
            _outputAssemblyControl = outputAssemblyControl;

            // The same four handlers serve both assembly controls; each handler compares the
            // sender against the stored controls to tell input from output.
            _connectionListControl.SelectionChanged += ConnectionList_SelectionChanged;

            _inputAssemblyControl.ParameterAdded += ParameterAdded;
            _inputAssemblyControl.ParameterRemoved += ParameterRemoved;
            _inputAssemblyControl.ParameterSwapped += ParameterSwapped;
            _inputAssemblyControl.ParameterChanged += ParameterChanged;

            _outputAssemblyControl.ParameterAdded += ParameterAdded;
            _outputAssemblyControl.ParameterRemoved += ParameterRemoved;
            _outputAssemblyControl.ParameterSwapped += ParameterSwapped;
            _outputAssemblyControl.ParameterChanged += ParameterChanged;
        }

        /// <summary>
        /// If the users selects another connection in the connection control,
        /// the assembly controls must refill also, because they only offer the
        /// parameters of the selected connection (assembly).
        /// </summary>
        private void ConnectionList_SelectionChanged( object sender, EventArgs e )
        {
            _connectionListControl.GetSelectedConnection();
            // RefillAssemblyControls reads the selection itself and reloads both controls from its
            // assemblies, or clears them when nothing is selected.
            _editorPage.RefillAssemblyControls();
        }

        /// <summary>
        /// Adds the sender's parameter to the target by using the device's InsertChannel method
        /// </summary>
        private void ParameterAdded( object sender, CIPParameterChangedEventArgs e )
        {
			PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP.EthernetIPConnection connection = _connectionListControl.GetSelectedConnection();
			// Stays 0 when the sender is neither assembly control, and is passed to InsertChannel
			// as 0 in that case.
			long declChanId = 0;

            if ( sender.Equals( _inputAssemblyControl ) )
            {
				// The input assembly's current uiSize is copied into the connection's uiTOSize, so
				// the connections saved below carry that size.
				connection.uiTOSize = connection.inputAssembly.uiSize;
				// The channel id is the first input channel plus the row index, e.g. index 3 gives
				// ETHERNETIP_FIRSTINPUTCHANNEL + 3.
				declChanId = CIPConstants.ETHERNETIP_FIRSTINPUTCHANNEL + e.Index;
            }
            else
            {
                if ( sender.Equals( _outputAssemblyControl ) )
                {
					connection.uiOTSize = connection.outputAssembly.uiSize;
					declChanId = CIPConstants.ETHERNETIP_FIRSTOUTPUTCHANNEL + e.Index;
                }
            }

			// If no connector is returned, the handler stops here, but the size update above has
			// already been made and Changed stays unset.
			IConnector connector = _editorPage.ConnectorEditorFrame.GetConnector( _editorPage.ConnectorId, true );
			if ( null == connector )
				return;

			// Only EtherNetIP devices are handled; for any other device type the event does
			// nothing beyond the size update.
			switch ( _editorPage.Editor.device.DeviceType )
			{
				case CIPDeviceType.ETHERNETIP:
					(( EthernetIPDevice ) _editorPage.Editor.device).InsertChannel(connector, connection , declChanId );
					(( EthernetIPDevice ) _editorPage.Editor.device).SaveAllConnectionsToConfig(connector, _connectionListControl.Connections);
					// Runs after the connections are saved, so the list is notified once the
					// device holds the new configuration.
					_connectionListControl.SelectedConnectionChanged();
					// The page's Save writes connections and creates the mapping only when this
					// flag is set and a commit is requested.
					_editorPage.Changed = true;
					break;

				default:
					break;
			}
        }

        /// <summary>
        /// Removes the sender's parameter from the target by using the device's RemoveChannel method
        /// </summary>
        private void ParameterRemoved( object sender, CIPParameterChangedEventArgs e )
        {
			PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP.EthernetIPConnection connection = _connectionListControl.GetSelectedConnection();
            long declChanID = 0;

            if ( sender.Equals( _inputAssemblyControl ) )
            {
				// Mirrors ParameterAdded: the size is refreshed before RemoveChannel, so the saved
				// connections carry the assembly's current size.
				connection.uiTOSize = connection.inputAssembly.uiSize;
				declChanID = CIPConstants.ETHERNETIP_FIRSTINPUTCHANNEL + e.Index;
            }
            else
            {
                if ( sender.Equals( _outputAssemblyControl ) )
                {
					connection.uiOTSize = connection.outputAssembly.uiSize;
					declChanID = CIPConstants.ETHERNETIP_FIRSTOUTPUTCHANNEL + e.Index;
                }
            }

			IConnector connector = _editorPage.ConnectorEditorFrame.GetConnector( _editorPage.ConnectorId, true );
			if ( null == connector )
				return;

			switch ( _editorPage.Editor.device.DeviceType )
			{
				case CIPDeviceType.ETHERNETIP:
					(( EthernetIPDevice ) _editorPage.Editor.device).RemoveChannel(connector, declChanID);
					(( EthernetIPDevice ) _editorPage.Editor.device).SaveAllConnectionsToConfig(connector, _connectionListControl.Connections);
					_connectionListControl.SelectedConnectionChanged();
					_editorPage.Changed = true;
					break;

				default:
					break;
			}
        }

        /// <summary>
        /// Swaps the sender's parameters by using the device's SwapChannels method
        /// </summary>
        private void ParameterSwapped( object sender, CIPParameterSwappedEventArgs e )
        {
            // Swapping changes neither connection sizes nor the saved connections; it relies only
            // on SwapChannels.
            long parameterDeclChanId1 = 0;
            long parameterDeclChanId2 = 0;
	       
            if ( sender.Equals( _inputAssemblyControl ) )
            {
                // Both rows belong to the same assembly, so both ids use the same first-channel
                // base, e.g. indexes 1 and 4 give base + 1 and base + 4.
                parameterDeclChanId1 = CIPConstants.ETHERNETIP_FIRSTINPUTCHANNEL + e.Index1;
                parameterDeclChanId2 = CIPConstants.ETHERNETIP_FIRSTINPUTCHANNEL + e.Index2;
            }
            else
            {
                if ( sender.Equals( _outputAssemblyControl ) )
                {
                    parameterDeclChanId1 = CIPConstants.ETHERNETIP_FIRSTOUTPUTCHANNEL + e.Index1;
                    parameterDeclChanId2 = CIPConstants.ETHERNETIP_FIRSTOUTPUTCHANNEL + e.Index2;
                }
            }

			IConnector connector = _editorPage.ConnectorEditorFrame.GetConnector( _editorPage.ConnectorId, true );
			if ( null == connector )
				return;

			switch ( _editorPage.Editor.device.DeviceType )
			{
				case CIPDeviceType.ETHERNETIP:
					(( EthernetIPDevice ) _editorPage.Editor.device).SwapChannels(connector, parameterDeclChanId1, parameterDeclChanId2);
					_editorPage.Changed = true;
					break;

				default:
					break;
			}
        }

        /// <summary>
        /// Changes the sender's parameter by using the device's EditChannel method
        /// </summary>
        private void ParameterChanged( object sender, CIPParameterChangedEventArgs e )
        {
            long declChanId = 0;
            // Unlike the other handlers, this one reads the connection's assemblies directly to
            // pick the edited parameter.
            EthernetIPConnection con = _connectionListControl.GetSelectedConnection();
			CIPParameter parameter = null;

            if ( sender.Equals( _inputAssemblyControl ) )
            {
                declChanId = CIPConstants.ETHERNETIP_FIRSTINPUTCHANNEL + e.Index;
                // Subtracting the base again yields e.Index, so the parameter is the assembly's
                // entry at the event's index.
                parameter = con.inputAssembly.AssemblyParameters[(int)(declChanId - CIPConstants.ETHERNETIP_FIRSTINPUTCHANNEL)];
            }
            else
            {
                if ( sender.Equals( _outputAssemblyControl ) )
                {
                    declChanId = CIPConstants.ETHERNETIP_FIRSTOUTPUTCHANNEL + e.Index;
                    parameter = con.outputAssembly.AssemblyParameters[ (int) ( declChanId - CIPConstants.ETHERNETIP_FIRSTOUTPUTCHANNEL ) ];
                }
            }

            // When neither control matched, the id is still 0 and the device call is skipped
            // entirely.
            if ( declChanId > 0 )
            {
				IConnector connector = _editorPage.ConnectorEditorFrame.GetConnector( _editorPage.ConnectorId, true );
				if ( null == connector )
					return;

				switch ( _editorPage.Editor.device.DeviceType )
				{
					case CIPDeviceType.ETHERNETIP:
						(( EthernetIPDevice ) _editorPage.Editor.device).EditChannel(connector, parameter, declChanId);
						_editorPage.Changed = true;
						break;

					default:
						break;
				}
            }
        }
    }
}

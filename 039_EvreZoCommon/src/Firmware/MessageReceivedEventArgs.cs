using PELTELOR.ElreVia.Core.Components;
using System;
namespace EvreZo.Common.Firmware
{
    /// <summary>
    /// class containing UDP reception information
    /// </summary>
    [TypeGuid("{06CD98E3-C08B-424F-A790-D5769EFAA289}")]
    public class MessageReceivedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Message and DeviceUdpReply are independent. The parameterless constructor leaves both
        /// null, and the reply constructor leaves Message null.
        /// </summary>
        private string message;

        private IResponseMessage deviceReply;

        /// <summary>
        /// IResponseMessage required in order to a UDP DetectIPAddresses
        /// </summary>
        public IResponseMessage DeviceUdpReply
        {
            get
            {
                return this.deviceReply;
            }
            set
            {
                this.deviceReply = value;
            }
        }

        /// <summary>
        /// message
        /// </summary>
        public string Message
        {
            get
            {
                return this.message;
            }
            set
            {
                this.message = value;
            }
        }      

        /// <summary>
        /// MessageReceivedEventArgs
        /// </summary>
        public MessageReceivedEventArgs()
        {
        }

        /// <summary>
        /// MessageReceivedEventArgs
        /// </summary>
        /// <param name="deviceReply"></param>
        public MessageReceivedEventArgs(IResponseMessage deviceReply)
        {
            // Only the reply is stored here, so a handler reading Message on args built this way
            // gets null.
            this.deviceReply = deviceReply;
        }
    }
}

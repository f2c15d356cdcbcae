namespace CodeBase.Helper
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Net;

    /// <summary>
    /// This class is used to store common methods used for network connections.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess", Justification = "TODO: Fix and remove this when possible.")]
    [SuppressMessage("StyleCop.Design", "CA1052:StaticHolderTypesAnalyzer", Justification = "This class cannot be static because of the protected methods.")]
    public class NetworkHelper
    {
        /// <summary>
        /// Creates a <see cref="System.Net.IPAddress" /> object from a string value.
        /// </summary>
        /// <param name="ipAddressValue">The ip address value.</param>
        /// <returns>
        /// Null if the string isn't a valid <see cref="System.Net.IPAddress" />.
        /// </returns>
        public static IPAddress GetIPAddress(string ipAddressValue)
        {
            IPAddress gatewayAdress;

            // The raw value may be in device-description form such as "[192, 168, 0, 1]". It is
            // turned into dotted form and normalized before parsing, so ipAddressValue must not be
            // null.
            if (!IPAddress.TryParse(FixDotNetBug(ParameterHelper.ToIPAddress(ipAddressValue)), out gatewayAdress))
            {
                return null;
            }

            return gatewayAdress;
        }

        /// <summary>
        /// Determines whether [is valid ip] [the specified ip address].
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        /// <returns>
        /// <c>true</c> if [is valid ip] [the specified ip address]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsValidIP(string ipAddress)
        {
            // The null/empty check must come first because GetIPAddress dereferences the string.
            // This only checks that the text parses. IsValidIPAddress applies the host-address
            // rules.
            if (!string.IsNullOrEmpty(ipAddress) && GetIPAddress(ipAddress) != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Is valid IPv4 address.
        /// </summary>
        /// <param name="ipAddress">The IP address.</param>
        /// <returns><c>true</c> if [is valid ip address] [the specified ip address]; otherwise, <c>false</c>.</returns>
        public static bool IsValidIPAddress(IPAddress ipAddress)
        {
            int firstByte;
            if (ipAddress != null && int.TryParse(ipAddress.ToString().Split('.')[0], out firstByte) && firstByte != 0 && firstByte != 127 && firstByte < 224)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if value containts a valid IPv4 address.
        /// </summary>
        /// <param name="ipAddressValue">The value which contains the ip address.</param>
        /// <param name="ipFieldName">The field with the wrong value.</param>
        /// <param name="ipAddress">The IPAddress.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns><c>true</c> if the message and short message are valid ip address; otherwise, <c>false</c>.</returns>
        /// <remarks>
        /// Out parameter suppressed because return value is not sufficient to return error messages.
        /// </remarks>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return two values")]
        public static bool CheckValidIPAddress(string ipAddressValue, string ipFieldName, out IPAddress ipAddress, out ErrorMessage errorMessage)
        {
            string fullMessage = string.Empty;
            string shortMessage = string.Empty;

            ipAddress = null;
            errorMessage = null;

            // ipValue is kept for the message, so the user sees the dotted form even when it did
            // not parse. Converting again inside GetIPAddress is harmless, since a dotted value
            // has no brackets or commas left.
            string ipValue = ParameterHelper.ToIPAddress(ipAddressValue);
            var ip = GetIPAddress(ipValue);

            // Rejects both unparsable text (null from GetIPAddress) and reserved first octets. On
            // failure ipAddress stays null.
            if (!IsValidIPAddress(ip))
            {
                fullMessage = string.Format(CultureInfo.InvariantCulture, Strings.EthernetHelper_InvalidIpOnField_FullMessage, ipValue, ipFieldName);
                shortMessage = Strings.EthernetHelper_InvalidIpOnField_ShortMessage;
                errorMessage = new ErrorMessage(fullMessage, shortMessage);
                return false;
            }

            ipAddress = ip;
            return true;
        }

        /// <summary>
        /// Check if IP address equals the local broadcast.
        /// </summary>
        /// <param name="ipAdress">The IP address.</param>
        /// <param name="ipFieldName">The field with the wrong value.</param>
        /// <param name="subnetMask">The subnet mask.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns><c>true</c> if the message and short message aren't a local broadcast; otherwise, <c>false</c>.</returns>
        /// <remarks>
        /// Out parameter suppressed because return value is not sufficient to return error messages.
        /// </remarks>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return two values")]
        public static bool CheckLocalBroadcast(IPAddress ipAdress, string ipFieldName, IPAddress subnetMask, out ErrorMessage errorMessage)
        {
            string onlineMessage = string.Empty;
            string devDescMessage = string.Empty;

            errorMessage = null;

            // Unlike CheckValidIPAddress, true here means the error was found. errorMessage is set
            // only when the address is the broadcast address of its subnet.
            if (IsLocalBroadcast(ipAdress, subnetMask))
            {
                onlineMessage = string.Format(CultureInfo.InvariantCulture, Strings.EthernetHelper_LocalBroadcastError_FullMessage, ipAdress, ipFieldName);
                devDescMessage = Strings.EthernetHelper_LocalBroadcastError_ShortMessage;

                errorMessage = new ErrorMessage(onlineMessage, devDescMessage);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if IP address equals the subnet identifier.
        /// </summary>
        /// <param name="ipAdress">The IP address.</param>
        /// <param name="ipFieldName">The field with the wrong value.</param>
        /// <param name="subnetMask">The subnet mask.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns><c>true</c> if the message and short message aren't subnet identifier; otherwise, <c>false</c>.</returns>
        /// <remarks>
        /// Out parameter suppressed because return value is not sufficient to return error messages.
        /// </remarks>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return two values")]
        public static bool CheckSubnetIdentifier(IPAddress ipAdress, string ipFieldName, IPAddress subnetMask, out ErrorMessage errorMessage)
        {
            string onlineMessage = string.Empty;
            string devDescMessage = string.Empty;

            errorMessage = null;

            // True means the address is the network address of its subnet and errorMessage is set.
            // False leaves errorMessage null.
            if (IsSubnetIdentifier(ipAdress, subnetMask))
            {
                onlineMessage = string.Format(CultureInfo.InvariantCulture, Strings.EthernetHelper_SubnetIdentifierError_FullMessage, ipAdress, ipFieldName);
                devDescMessage = Strings.EthernetHelper_SubnetIdentifierError_ShortMessage;
                errorMessage = new ErrorMessage(onlineMessage, devDescMessage);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if IP and gateway are in the same subnetwork.
        /// </summary>
        /// <param name="ipAdress">The IP address.</param>
        /// <param name="fieldName">The field with the wrong value.</param>
        /// <param name="subnetMask">The subnet mask.</param>
        /// <param name="gateway">The gateway.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns><c>true</c> if the message and short message aren't the same sub network; otherwise, <c>false</c>.</returns>
        /// <remarks>
        /// Out parameter suppressed because return value is not sufficient to return error messages.
        /// </remarks>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return two values")]
        public static bool CheckIPAdressInGatewaySubnet(IPAddress ipAdress, string fieldName, IPAddress subnetMask, IPAddress gateway, out ErrorMessage errorMessage)
        {
            string onlineMessage = string.Empty;
            string shortMessage = string.Empty;

            errorMessage = null;

            // Returns false on a mismatch, like CheckValidIPAddress and unlike the broadcast
            // check. The message names the host address, not the gateway.
            if (!IsIPAdressInGatewaySubnet(ipAdress, subnetMask, gateway))
            {
                onlineMessage = string.Format(CultureInfo.InvariantCulture, Strings.EthernetHelper_IPGatewayNotSameNetwork_FullMessage, ipAdress.ToString(), fieldName);
                shortMessage = Strings.EthernetHelper_IPGatewayNotSameNetwork_ShortMessage;
                errorMessage = new ErrorMessage(onlineMessage, shortMessage);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check if first and next net have the same network address.
        /// </summary>
        /// <param name="addressFirstNet">The address first net.</param>
        /// <param name="subnetMaskFirstNet">The subnet mask first net.</param>
        /// <param name="nameFirstNet">The name first net.</param>
        /// <param name="addressNextNet">The address next net.</param>
        /// <param name="subnetmaskNextNet">The subnet mask next net.</param>
        /// <param name="nameNextNet">The name next net.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns><c>true</c> if nets are in the same network; otherwise, <c>false</c>.</returns>
        /// <remarks>
        /// Out parameter suppressed because return value is not sufficient to return error messages.
        /// </remarks>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return two values")]
        public static bool CheckFirstAndNextNetSameNetwork(IPAddress addressFirstNet, IPAddress subnetMaskFirstNet, string nameFirstNet, IPAddress addressNextNet, IPAddress subnetmaskNextNet, string nameNextNet, out string errorMessage)
        {
            errorMessage = string.Empty;
            // True reports a conflict, and both names must be non-null for that. With a missing
            // name, overlapping nets return false. When nothing is reported, errorMessage is an
            // empty string, not null.
            if (IsFirstAndNextIPSameNetwork(addressFirstNet, subnetMaskFirstNet, addressNextNet, subnetmaskNextNet) && nameFirstNet != null && nameNextNet != null)
            {
                errorMessage = string.Format(CultureInfo.InvariantCulture, Strings.EthernetHelper_ConflictingNets, nameFirstNet, nameNextNet);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if the gateway is valid. 
        /// </summary>
        /// <param name="gatewayAdressValue">The value which contains the gateway.</param>
        /// <param name="gatewayAdress">The gateway.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns><c>true</c> if the gateway is a valid ip address; otherwise, <c>false</c>.</returns>
        /// <remarks>
        /// Out parameter suppressed because return value is not sufficient to return error messages.
        /// </remarks>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return two values")]
        protected static bool CheckValidGateway(string gatewayAdressValue, out IPAddress gatewayAdress, out ErrorMessage errorMessage)
        {
            string fullMessage = string.Empty;
            string shortMessage = string.Empty;

            gatewayAdress = null;
            errorMessage = null;

            string gatewayValue = ParameterHelper.ToIPAddress(gatewayAdressValue);
            var gateway = GetIPAddress(gatewayValue);

            if (!IsValidIPAddress(gateway))
            {
                fullMessage = string.Format(CultureInfo.InvariantCulture, Strings.EthernetHelper_InvalidGateway_FullMessage, gatewayValue);
                shortMessage = Strings.EthernetHelper_InvalidGateway_ShortMessage;
                errorMessage = new ErrorMessage(fullMessage, shortMessage);
                return false;
            }

            gatewayAdress = gateway;
            return true;
        }

        /// <summary>
        /// Check if the subnet mask is valid. 
        /// </summary>
        /// <param name="subnetMaskValue">The value which contains the subnet mask.</param>
        /// <param name="subnetMask">The subnet mask.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns><c>true</c> if the message and short message are a valid ip address; otherwise, <c>false</c>.</returns>
        /// <remarks>
        /// Out parameter suppressed because return value is not sufficient to return error messages.
        /// </remarks>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return two values")]
        protected static bool CheckValidSubnetMask(string subnetMaskValue, out IPAddress subnetMask, out ErrorMessage errorMessage)
        {
            string fullMessage = string.Empty;
            string shortMessage = string.Empty;

            subnetMask = null;
            errorMessage = null;

            string subnetValue = ParameterHelper.ToIPAddress(subnetMaskValue);
            var subnet = GetIPAddress(subnetValue);

            // Unparsable text gives null, which IsValidSubnetMask also rejects.
            if (!IsValidSubnetMask(subnet))
            {
                fullMessage = string.Format(CultureInfo.InvariantCulture, Strings.EthernetHelper_InvalidSubnetMask_FullMessage, subnetValue);
                shortMessage = Strings.EthernetHelper_InvalidSubnetMask_ShortMessage;
                errorMessage = new ErrorMessage(fullMessage, shortMessage);
                return false;
            }

            subnetMask = subnet;
            return true;
        }

        /// <summary>
        /// Check if value contains same IP address.
        /// </summary>
        /// <param name="ipFirst">The value which contains the ip address.</param>
        /// <param name="ipNext">The next ip address to check.</param>
        /// <param name="ipDescFirst">IP address description.</param>
        /// <param name="ipDescNext">Next IP address description.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns><c>true</c> if the message and short message are valid ip address; otherwise, <c>false</c>.</returns>
        /// <remarks>
        /// Out parameter suppressed because return value is not sufficient to return error messages.
        /// </remarks>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return two values")]
        protected static bool CheckSameIP(IPAddress ipFirst, IPAddress ipNext, string ipDescFirst, string ipDescNext, out ErrorMessage errorMessage)
        {
            string fullMessage = string.Empty;
            string shortMessage = string.Empty;

            errorMessage = null;

            // A missing address is not reported as a duplicate, and errorMessage stays null.
            if (ipFirst == null || ipNext == null)
            {
                return false;
            }

            // Equals compares the address value, so two separate instances of the same address
            // match.
            if (ipFirst.Equals(ipNext))
            {
                fullMessage = string.Format(CultureInfo.InvariantCulture, Strings.EthernetHelper_SameIpAddress_FullMessage, ipDescFirst, ipDescNext);
                shortMessage = string.Format(CultureInfo.InvariantCulture, Strings.EthernetHelper_SameIpAddress_ShortMessage, ipDescFirst);
                errorMessage = new ErrorMessage(fullMessage, shortMessage);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if the subnet mask is valid.
        /// If the subnet mask is not null and contains all 1 in the first bytes and all 0 in the last ones.
        /// </summary>
        /// <param name="subnetMask">The subnet mask.</param>
        /// <returns><c>true</c> if the message and short message are a valid subnet mask; otherwise, <c>false</c>.</returns>
        protected static bool IsValidSubnetMask(IPAddress subnetMask)
        {
            if (subnetMask == null)
            {
                return false;
            }

            // startZero records that a 0 bit appeared in an earlier byte. From then on, every
            // later byte must be all zeros.
            bool startZero = false;
            string binaryByte = null;

            // Expects an IPv4 address, whose ToString gives four decimal octets. Each octet is
            // turned into an 8-character binary string; example: 254 gives "11111110".
            foreach (string subnetByte in subnetMask.ToString().Split('.'))
            {
                binaryByte = Convert.ToString(int.Parse(subnetByte, CultureInfo.InvariantCulture), 2);
                binaryByte = binaryByte.PadLeft(8, '0');

                // A 0 followed by a 1 inside one byte means the ones are not contiguous. Example:
                // 253 is "11111101" and is rejected.
                if (binaryByte.Contains("01"))
                {
                    return false;
                }

                if (startZero && binaryByte.Contains("1"))
                {
                    return false;
                }

                if (binaryByte.Contains("0"))
                {
                    startZero = true;
                }
            }

            return !subnetMask.Equals(IPAddress.Any) && !subnetMask.Equals(IPAddress.Broadcast);
        }

        /// <summary>
        /// Check if the IP address is a local broadcast.
        /// </summary>
        /// <param name="ipAddress">The ip address to compare.</param>
        /// <param name="mask">The subnet mask.</param>
        /// <returns><c>true</c> if the message and short message are a local broadcast; otherwise, <c>false</c>.</returns>
        protected static bool IsLocalBroadcast(IPAddress ipAddress, IPAddress mask)
        {
            // Both byte arrays are read in the same byte order, so bitwise results match octet by
            // octet on any platform.
            uint ip = BitConverter.ToUInt32(ipAddress.GetAddressBytes(), 0);
            uint subnetMask = BitConverter.ToUInt32(mask.GetAddressBytes(), 0);

            uint localBroadcast = ip | subnetMask;

            return localBroadcast == 0xFFFFFFFF;
        }

        /// <summary>
        /// Check if ip address is a subnet identifier.
        /// The last group of bytes must me all zero.
        /// </summary>
        /// <param name="ipAddress">The ip address to compare.</param>
        /// <param name="mask">The subnet mask.</param>
        /// <returns><c>true</c> if the message and short message are a subnet identifier; otherwise, <c>false</c>.</returns>
        protected static bool IsSubnetIdentifier(IPAddress ipAddress, IPAddress mask)
        {
            uint ip = BitConverter.ToUInt32(ipAddress.GetAddressBytes(), 0);
            uint subnetMask = BitConverter.ToUInt32(mask.GetAddressBytes(), 0);

            uint subnetIdentifier = ip & ~subnetMask;

            return subnetIdentifier == 0x00000000;
        }

        /// <summary>
        /// Check if IP and gateway are in the same sub net.
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        /// <param name="mask">The mask.</param>
        /// <param name="gateway">The gateway.</param>
        /// <returns><c>true</c> if the message and short message are a same sub net; otherwise, <c>false</c>.</returns>
        protected static bool IsIPAdressInGatewaySubnet(IPAddress ipAddress, IPAddress mask, IPAddress gateway)
        {
            if (!mask.Equals(IPAddress.Any) && !mask.Equals(IPAddress.None) && !gateway.Equals(IPAddress.Any))
            {
                uint ip = BitConverter.ToUInt32(ipAddress.GetAddressBytes(), 0);
                uint subnetMask = BitConverter.ToUInt32(mask.GetAddressBytes(), 0);
                uint ipGateway = BitConverter.ToUInt32(gateway.GetAddressBytes(), 0);

                uint ipSubnet = ip & subnetMask;
                uint gatewaySubnet = ipGateway & subnetMask;

                return ipSubnet == gatewaySubnet;
            }

            return true;
        }

        /// <summary>
        /// Check if IP addresses have the same network address.
        /// </summary>
        /// <param name="addressFirstNet">The address first net.</param>
        /// <param name="subnetMaskFirstNet">The subnet mask first net.</param>
        /// <param name="addressNextNet">The address next net.</param>
        /// <param name="subnetMaskNextNet">The subnet mask next net.</param>
        /// <returns><c>true</c> if the message and short message are the same network; otherwise, <c>false</c>.</returns>
        protected static bool IsFirstAndNextIPSameNetwork(IPAddress addressFirstNet, IPAddress subnetMaskFirstNet, IPAddress addressNextNet, IPAddress subnetMaskNextNet)
        {
            uint firstIp = BitConverter.ToUInt32(addressFirstNet.GetAddressBytes(), 0);
            uint subnetMaskFirstIp = BitConverter.ToUInt32(subnetMaskFirstNet.GetAddressBytes(), 0);

            uint nextIp = BitConverter.ToUInt32(addressNextNet.GetAddressBytes(), 0);
            uint subnetMaskNextIp = BitConverter.ToUInt32(subnetMaskNextNet.GetAddressBytes(), 0);

            uint minimumSubnet = Math.Min(subnetMaskFirstIp, subnetMaskNextIp);

            uint ipNetworkFirst = firstIp & minimumSubnet;
            uint ipNetworkNext = nextIp & minimumSubnet;

            if (ipNetworkFirst == ipNetworkNext)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if ip host and ip device are in the same subnetwork.
        /// </summary>
        /// <param name="addressLocal">The Local address.</param>
        /// <param name="subnetMaskLocal">The subnet mask local.</param>
        /// <param name="addressDevice">The address device.</param>
        /// <param name="subnetDevice">The subnet device.</param>
        /// <returns><c>true</c> if is in same network; otherwise, <c>false</c>.</returns>
        public static bool IsIpHostAndIpDeviceSameSubNetwork(IPAddress addressLocal, IPAddress subnetMaskLocal, IPAddress addressDevice, IPAddress subnetDevice)
        {
            uint firstIp = BitConverter.ToUInt32(addressLocal.GetAddressBytes(), 0);
            uint subnetMaskFirstIp = BitConverter.ToUInt32(subnetMaskLocal.GetAddressBytes(), 0);

            uint nextIp = BitConverter.ToUInt32(addressDevice.GetAddressBytes(), 0);
            uint subnetMaskNextIp = BitConverter.ToUInt32(subnetDevice.GetAddressBytes(), 0);

            uint ipNetworkFirst = firstIp & subnetMaskFirstIp;
            uint ipNetworkNext = nextIp & subnetMaskNextIp;

            if (ipNetworkFirst == ipNetworkNext)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Normalizes the ip address to four decimal chunks.
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        /// <returns>The normalized ip address, or an empty string if it has not four numeric chunks.</returns>
        private static string FixDotNetBug(string ipAddress) 
        {
            var chunks = ipAddress.Split('.');
            if (chunks.Length < 4)
            {
                return string.Empty;
            }

            int n1;
            int n2;
            int n3;
            int n4;

            // Each part must be a decimal integer in the invariant culture; any other text gives
            // an empty result.
            if (!int.TryParse(chunks[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out n1)
                || !int.TryParse(chunks[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out n2)
                || !int.TryParse(chunks[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out n3)
                || !int.TryParse(chunks[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out n4))
            {
                return string.Empty;
            }

            return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", n1, n2, n3, n4); 
        }
    }
}

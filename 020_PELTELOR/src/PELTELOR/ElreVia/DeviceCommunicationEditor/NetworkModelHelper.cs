/*
 * Climbs from the node's parent through each ancestor and returns the first GatewayNetworkNode, or
 * null past the root; a null argument throws ArgumentNullException.
 */
using PELTELOR.ElreVia.Core;
using System;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	internal abstract class NetworkModelHelper
	{
        public static GatewayNetworkNode GetGatewayNode(NetworkNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            node = node.Parent as NetworkNode;
            while (node != null)
            {
                if (node is GatewayNetworkNode)
                    return node as GatewayNetworkNode;

                node = node.Parent as NetworkNode;
            }
            return null;
        }
    }
}

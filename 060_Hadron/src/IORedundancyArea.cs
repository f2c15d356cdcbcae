/*
 * Recomputes the two IO redundant areas, one starting at %IB0 and one at %QB0, from the IEC
 * addresses mapped to device connector parameters. Update walks every object in the project and,
 * for each channel type, keeps the direct address with the highest component. It then removes any
 * existing area that starts at either address and registers both areas again, sized by GetSize.
 * Nothing changes when the redundancy object is null; otherwise both areas are registered, with
 * size 0 for a channel type that has no resolvable address.
 */
namespace Hadron
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Redundancy;

    /// <summary>
    /// Static class that implements the IO redundancy area.
    /// </summary>
    public static class IORedundancyArea
    {
        /// <summary>
        /// The start input address.
        /// </summary>
        private const string StartInputAddress = "%IB0";

        /// <summary>
        /// The start output address.
        /// </summary>
        private const string StartOutputAddress = "%QB0";

        /// <summary>
        /// Updates the specified project handle.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="applicationGuid">The application GUID.</param>
        /// <param name="redundancyObject">The redundancy object.</param>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "The parameter name is correct.")]
        public static void Update(int projectHandle, Guid applicationGuid, IRedundancyObject redundancyObject)
        {
            if (redundancyObject != null)
            {
                // Holds, per channel type, the direct variable with the largest highest component
                // seen so far; it decides the sizes registered further down.
                var directVariables = new Dictionary<ChannelType, IDirectVariable>();
                var metaObjectsGuids = SystemInstances.ObjectMgr.GetAllObjects(projectHandle);
                foreach (var metaObjectGuid in metaObjectsGuids)
                {
                    var metaObject = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, metaObjectGuid);
                    if (metaObject != null)
                    {
                        var deviceObject = metaObject.Object as IDeviceObject;
                        if (deviceObject != null)
                        {
                            foreach (IConnector connector in deviceObject.Connectors)
                            {
                                foreach (IParameter parameter in connector.HostParameterSet)
                                {
                                    // The precompile context is fetched again for each parameter;
                                    // when it is null, that parameter is skipped and contributes
                                    // nothing.
                                    var languageModelContext = SystemInstances.LanguageModelMgr.GetPrecompileContext(applicationGuid);
                                    if (languageModelContext != null)
                                    {
                                        var expressionInfo = languageModelContext.GetExpressionInfo(applicationGuid, parameter.IoMapping.IecAddress);
                                        // A missing expression info, or an expression that is not
                                        // an address, gives null here, so mappings that do not
                                        // resolve to a direct address are ignored.
                                        var addressExpression = expressionInfo?.Expression as IAddressExpression;
                                        if (addressExpression != null)
                                        {
                                            var directVariable = addressExpression.DirectAddress;
                                            if (directVariables.ContainsKey(parameter.ChannelType))
                                            {
                                                // Only the largest component is compared, with a
                                                // strict less-than, so on a tie the first variable
                                                // found is kept; for example, a stored highest
                                                // component of 4 is replaced by one of 10 but not by
                                                // another of 4.
                                                if (directVariables[parameter.ChannelType].Components.Max() < directVariable.Components.Max())
                                                {
                                                    directVariables[parameter.ChannelType] = directVariable;
                                                }
                                            }
                                            else
                                            {
                                                directVariables.Add(parameter.ChannelType, directVariable);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Delete the old sections.
                var containers = new List<int>();

                // Create an index storage of the sections.
                for (int i = 0; i < redundancyObject.RedundantAreas.Count; i++)
                {
                    var redundantArea = redundancyObject.RedundantAreas[i];

                    // Save just the container indexes.
                    if (redundantArea.Start == StartInputAddress || redundantArea.Start == StartOutputAddress)
                    {
                        // Indexes are collected in ascending order, and more than one area per
                        // start address is collected if the list holds duplicates.
                        containers.Add(i);
                    }
                }

                // Remove the containers from the redundancy area.
                for (int i = containers.Count - 1; i >= 0; i--)
                {
                    // Removing from the highest index down keeps the lower indexes valid: with
                    // indexes 1 and 3, removing 1 first would shift the old entry 3 to position 2,
                    // and the wrong area would then be removed.
                    var reverseIndex = containers[i];
                    redundancyObject.RedundantAreas.RemoveAt(reverseIndex);
                }

                // Create new sections.
                // Input Area.
                if (directVariables.ContainsKey(ChannelType.Input))
                {
                    var size = GetSize(directVariables[ChannelType.Input]);
                    redundancyObject.RegisterRedundantArea(StartInputAddress, size);
                }
                else
                {
                    // An input area is still registered, with size 0, when no input address was
                    // resolved; the output branch below does the same.
                    redundancyObject.RegisterRedundantArea(StartInputAddress, 0);
                }

                // Ouput Area.
                if (directVariables.ContainsKey(ChannelType.Output))
                {
                    var size = GetSize(directVariables[ChannelType.Output]);
                    redundancyObject.RegisterRedundantArea(StartOutputAddress, size);
                }
                else
                {
                    redundancyObject.RegisterRedundantArea(StartOutputAddress, 0);
                }
            }
        }

        /// <summary>
        /// Gets the size.
        /// </summary>
        /// <param name="directVariable">The direct variable.</param>
        /// <returns>The size from the direct variable.</returns>
        private static long GetSize(IDirectVariable directVariable)
        {
            // Stays 0 for any size other than the four listed, so such a variable contributes only
            // its highest component.
            var bytesAmount = 0;
            switch (directVariable.Size)
            {
                case DirectVariableSize.Byte:
                    bytesAmount = 1;
                    break;
                case DirectVariableSize.Word:
                    bytesAmount = 2;
                    break;
                case DirectVariableSize.DWord:
                    bytesAmount = 4;
                    break;
                case DirectVariableSize.LWord:
                    bytesAmount = 8;
                    break;
            }

            // The size is the highest component plus the byte width of the variable; for example,
            // a highest component of 10 with Word size gives 10 + 2 = 12.
            return directVariable.Components.Max() + bytesAmount;
        }
    }
}

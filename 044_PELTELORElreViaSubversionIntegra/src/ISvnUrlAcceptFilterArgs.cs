/*
 * A URL filter reads Url and Revision. It then calls Accept, optionally with a description, or
 * Deny with a reason.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnUrlAcceptFilterArgs
    {
        Uri Url { get; }

        ISvnRevision Revision { get; }

        void Accept();
        void Accept(string stDescription);
        void Deny(string stReason);
    }
}

// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ActionObject
{
    /// <summary>
    /// In this stub every method throws NotImplementedException, whereas the platform class answers
    /// the call.
    /// </summary>
    public class AdIdentifyObject
    {
        public static void GetObjectType(IObject ownerObject, out string stActionName, out bool bTransition, out bool bStepAction, out bool bAction, out bool bTransition5)
        {
            throw new NotImplementedException();
        }

        public static bool IsPOUFunction(IObject owner)
        {
            throw new NotImplementedException();
        }

        public static bool IsMyParentAFunctionBlock(IObject owner)
        {
            throw new NotImplementedException();
        }
    }
}

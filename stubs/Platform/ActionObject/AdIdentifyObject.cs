// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ActionObject
{
    public class AdIdentifyObject
    {
        public static void GetObjectType(PELTELOR.ElreVia.Core.Objects.IObject ownerObject, out string stActionName, out bool bTransition, out bool bStepAction, out bool bAction, out bool bTransition5)
        {
            throw new System.NotImplementedException();
        }

        public static bool IsPOUFunction(PELTELOR.ElreVia.Core.Objects.IObject owner)
        {
            throw new System.NotImplementedException();
        }

        public static bool IsMyParentAFunctionBlock(PELTELOR.ElreVia.Core.Objects.IObject owner)
        {
            throw new System.NotImplementedException();
        }
    }
}

// Stand-in for the platform's CAM library: the action of a tappet in one direction.
using System;

namespace PELTELOR.ElreVia.Core
{
    [Serializable]
    public class CAMTappetPass : IPositivePass, INegativePass
    {
        public CAMTappetPass(CAMTappetActionType actionType)
        {
            ActionType = actionType;
        }

        public CAMTappetActionType ActionType { get; set; }
    }
}

// Stand-in for the platform's CAM library: a tappet at a master position with its actions when passed forwards and backwards.
using System;

namespace PELTELOR.ElreVia.Core
{
    [Serializable]
    public class CAMTappet : ICAMTappet, ICloneable
    {
        public CAMTappet(double x, CAMTappetActionType positive, CAMTappetActionType negative)
        {
            X = x;
            PositivePass = new CAMTappetPass(positive);
            NegativePass = new CAMTappetPass(negative);
        }

        public double X { get; set; }

        public IPositivePass PositivePass { get; private set; }

        public INegativePass NegativePass { get; private set; }

        public object Clone()
        {
            return new CAMTappet(X, PositivePass.ActionType, NegativePass.ActionType);
        }
    }
}

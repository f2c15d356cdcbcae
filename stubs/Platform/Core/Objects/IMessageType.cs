// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IMessageType
    {
        object MouseMove { get; }

        object MouseUp { get; }

        object MouseDown { get; }

        object UpEvent { get; }

        object MoveEvent { get; }

        object DownEvent { get; }

        object CancelEvent { get; }

        object Finish { get; }

        object DoubleClick { get; }

        object Move { get; }

        object Down { get; }

        object Up { get; }

        object MT_ABORTPOINT { get; }

        object MT_DOUBLEPOINT { get; }

        object MT_UP { get; }

        object MT_MOVE { get; }

        object MT_DOWN { get; }
    }
}

// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualSourcePosition2 : IVisualSourcePosition
    {

        int ConfiguredInputActionNr { get; set; }

        int ConfiguredInputEventNr { get; set; }

        int ConfiguredInputActionData { get; set; }

        void SetElementNumber(short elementNumber);

        void SetElementName(bool arg0);

        void SetConfiguredInput(bool arg0);

        void SetCompilePosition(bool arg0);

        void SetTypeNodeId(object idNumber);
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class InputBoxInputAction
    {
        public InputBoxInputAction()
        {
        }

        public InputBoxInputAction(bool useTextOutputVar, string variable, string inputType, string minValue, string maxValue, string dialogTitle, bool passwordInput)
        {
        }
        public string ExplicitVariable { get; set; }

        public bool UseTextOutputVariable { get; set; }

        public string PositionY { get; set; }

        public string PositionX { get; set; }

        public object DialogPosition { get; set; }

        public bool PasswordField { get; set; }

        public string DialogTitle { get; set; }

        public string Max { get; set; }

        public string Min { get; set; }

        public string ExplicitVariableConversion { get; set; }

        public string Type { get; set; }
    }
}

// Stand-in for TD.SandBar's AutoToggleType: whether a button toggles its check state when clicked.
namespace TD.SandBar
{
    public enum AutoToggleType
    {
        None,
        CheckOnClick
    }
}

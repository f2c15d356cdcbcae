// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SavedChannelSetupCW
    {
        public SavedChannelSetupCW()
        {
        }
        public PELTELOR.ElreVia.Core.SavedChannelSetupVM DataContext { get; set; }

        public object ShowDialog()
        {
            throw new System.NotImplementedException();
        }
    }
}

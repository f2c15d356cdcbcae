// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SplashScreen
    {
        public SplashScreen()
        {
        }
        public object ShowProgress { get; set; }

        public string Text { get; set; }

        public void Close()
        {
            throw new System.NotImplementedException();
        }

        public void Hide()
        {
            throw new System.NotImplementedException();
        }

        public void Show()
        {
            throw new System.NotImplementedException();
        }
    }
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SimpleComFavoritesDialog
    {
        public SimpleComFavoritesDialog(object favorites, bool arg1)
        {
        }
        public System.Collections.Generic.IList<PELTELOR.ElreVia.Core.FavoriteData> GetFavorites()
        {
            throw new System.NotImplementedException();
        }

        public System.Windows.Forms.DialogResult ShowDialog(PELTELOR.ElreVia.Core.Views.IWinFormWrapper frameForm)
        {
            throw new System.NotImplementedException();
        }
    }
}

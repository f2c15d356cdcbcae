// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public class SimpleComFavoritesDialog
    {
        /// <summary>
        /// In this stub, the constructor ignores both arguments, and GetFavorites and ShowDialog
        /// throw NotImplementedException, where the platform's dialog shows the favorites.
        /// </summary>
        public SimpleComFavoritesDialog(object favorites, bool arg1)
        {
        }
        public IList<FavoriteData> GetFavorites()
        {
            throw new NotImplementedException();
        }

        public DialogResult ShowDialog(IWinFormWrapper frameForm)
        {
            throw new NotImplementedException();
        }
    }
}

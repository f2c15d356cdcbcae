// Stand-in for the recipe management plug-in's message category (that plug-in is not in the repo):
// the category under which the recipe objects report their messages.
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.RecipeMan
{
    [TypeGuid("{0fc9339b-5796-42dd-a6d5-dd19b1d88a20}")]
    public class RecipeMessageCategory : IMessageCategory
    {
        public string Text
        {
            get { return "Recipes"; }
        }

        public Icon Icon
        {
            get { return null; }
        }
    }
}

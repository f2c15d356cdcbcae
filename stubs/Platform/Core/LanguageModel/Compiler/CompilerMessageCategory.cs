// Stand-in for the platform compiler's message category: one category under its type guid, so each
// instance of it stands for the same messages.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    [TypeGuid("{97F48D64-A2A3-4856-B640-75C046E37EA9}")]
    public class CompilerMessageCategory : IMessageCategory
    {
        public string Text
        {
            get { return "Build"; }
        }

        public override bool Equals(object obj)
        {
            return obj is CompilerMessageCategory;
        }

        public override int GetHashCode()
        {
            return typeof(CompilerMessageCategory).GetHashCode();
        }
    }
}

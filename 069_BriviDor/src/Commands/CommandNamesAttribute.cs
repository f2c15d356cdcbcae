/*
 * Tags a command class with the names it answers to; the Names getter hands out a copy, so callers
 * can't change the stored array.
 */
namespace BriviDor.Commands
{
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class CommandNamesAttribute : System.Attribute
    {
        public CommandNamesAttribute(params string[] names)
        {
            this._names = names;
        }

        public string[] Names
        {
            get
            {
                var t_namesCopy = new string[_names.Length];
                System.Array.Copy(_names, t_namesCopy, t_namesCopy.Length);
                return t_namesCopy;
            }
        }

        private readonly string[] _names;
    }
}

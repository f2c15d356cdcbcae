// A profile or extension name part that
// holds blanks or dots.
using System;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class ProfileNameContainsBlanksOrDotsException : ArgumentException
    {
        public ProfileNameContainsBlanksOrDotsException(string stName)
            : base(string.Format("'{0}' contains blanks or dots", stName))
        {
        }
    }
}

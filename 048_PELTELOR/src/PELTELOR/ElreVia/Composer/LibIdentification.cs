/*
 * Holds a library's company, title and version as read-only values, and shows them in the
 * selector's name column through ToString.
 */
using System;

namespace PELTELOR.ElreVia.Composer
{
    public class LibIdentification
    {
        private string m_stCompany;
        private string m_stTitle;
        private Version m_Version;

        public LibIdentification(string company, string title, Version version)
        {
            m_stCompany = company;
            m_stTitle = title;
            m_Version = version;
        }

        public override string ToString()
        {
            return string.Format("{0}, {1} ({2})", m_stTitle, m_Version, m_stCompany);
        }

        public string Company
        {
            get { return m_stCompany; }
        }

        public string Title
        {
            get { return m_stTitle; }
        }

        public Version Version
        {
            get { return m_Version; }
        }
    }
}

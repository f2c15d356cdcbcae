/*
 * Holds descriptive data for one note file: its name, topic, description, folder and file name.
 * The full path is built from the folder and the file name. IsFilePresent is a settable flag that
 * nothing here computes.
 */
namespace EvreZo.Inverter.BrilaVia.Model.Managers
{
    using Interfaces;

    public class AppNote : IAppNote
    {
        public string Description { get; set; }

        public string Folder { get; set; }

        public string FullFileName
        {
            // Plain concatenation adds no separator, so Folder must end with one: "docs\" +
            // "a.pdf" gives "docs\a.pdf", but "docs" + "a.pdf" gives "docsa.pdf".
            get { return this.Folder + this.FileName; }
        }

        public string FileName { get; set; }

        public bool IsFilePresent { get; set; }

        public string Name { get; set; }

        public string Topic { get; set; }

        public AppNote(string name, string fileName, string description, string folder, string topic)
        {
            this.Name = name;
            this.FileName = fileName;
            this.Description = description;
            this.Folder = folder;
            this.Topic = topic;
        }

        public override string ToString()
        {
            return Name + " " + Description;
        }
    }
}

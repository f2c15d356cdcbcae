namespace ImportExport.Commands
{
    /// <summary>
    /// One variable of a signature, a row of its variables section: scope (VAR_INPUT, VAR, ...),
    /// name, address, data type, initial value, comment and attributes.
    /// </summary>
    public class Variable
    {
        public string Scope { get; set; }

        public string Name { get; set; }

        public string Address { get; set; }

        public string DataType { get; set; }

        public string Initialization { get; set; }

        public string Comment { get; set; }

        public string Attributes { get; set; }
    }
}

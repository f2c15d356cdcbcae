/*
 * Generates a program POU; the only thing this class adds is the program operator used in the
 * interface declaration.
 */
#region

using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;

#endregion

namespace PELTELOR.ElreVia.DataSourceObject.CodeGeneration
{
    [DebuggerDisplay("Program: {Name}")]
    internal class Program : POU
    {
        internal Program(string name, Guid lmGuid)
            : base(name, lmGuid)
        {
        }

        protected override Operator GetPOUOperator()
        {
            return Operator.PROGRAM_OPERATOR;
        }
    }
}

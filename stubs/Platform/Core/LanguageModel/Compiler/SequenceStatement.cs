// Stand-in for the platform's compiler: a list of statements of the stand-in language model.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class SequenceStatement : Statement, ISequenceStatement3
    {
        readonly List<IStatement> _statements = new List<IStatement>();

        public SequenceStatement(params IStatement[] statements)
        {
            _statements.AddRange(statements);
        }

        public IStatement[] Statements
        {
            get { return _statements.ToArray(); }
        }

        public IEnumerable<IStatement> StatementList
        {
            get { return _statements; }
        }

        public void AddStatement(object statement)
        {
            _statements.Add((IStatement)statement);
        }

        public override string ToString()
        {
            return string.Join("; ", _statements);
        }
    }
}

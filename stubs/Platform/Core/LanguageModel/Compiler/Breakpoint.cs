// Stand-in for the platform's compiler: a breakpoint position in generated code, at the code of an
// expression or statement, and the code offsets that execution can go on with.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class Breakpoint : IBreakpoint
    {
        readonly List<int> _assemblySuccessors = new List<int>();

        public Breakpoint(IExprement expression)
        {
            Expression = expression;
        }

        public IExprement Expression { get; private set; }

        public int Offset { get; set; }

        public int[] AssemblySuccessors
        {
            get { return _assemblySuccessors.ToArray(); }
        }

        public void AddAssemblySuccessor(int nNextOffset)
        {
            _assemblySuccessors.Add(nNextOffset);
        }

        public int[] Successors
        {
            get { return new int[0]; }
        }

        public IStepInPosition[] StepInSuccessors
        {
            get { return new IStepInPosition[0]; }
        }

        public IPosition Position
        {
            get { return Expression == null || Expression.Position == null ? null : new TextPosition(Expression.Position); }
        }
    }
}

// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IBreakpoint
    {
        IPosition Position { get; }

        int[] Successors { get; }

        IStepInPosition[] StepInSuccessors { get; }

        int Offset { get; set; }

        int[] AssemblySuccessors { get; }

        void AddAssemblySuccessor(int nNextOffset);
    }
}

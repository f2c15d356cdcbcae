// Stand-in for the platform (declared from what its callers use): what a search at a source
// position looks for. The spellings of the expression are one value.
namespace PELTELOR.ElreVia.Utilities
{
    public enum WhatToFind
    {
        Expression,
        EXPRESSION = Expression,
        expression = Expression,
        findSmallestExpression,
        Identifier,
        IdentifierResolvingTypes,
        Variable,
        ProgramPart,
        AssignmentExpression
    }
}

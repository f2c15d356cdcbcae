/*
 * Builds by hand the small application that the code generator tests compile. It has one scope, a
 * function Count with a local x, a global g, and helpers that wrap variables, literals,
 * assignments and additions into expressions. Compile hands a body to the code adapter chosen from
 * the Device target settings. It returns the generated code, its bytes and its disassembly listing
 * together. Call OnDravoTec before Compile when a test needs that back end, since Compile reads
 * the settings it writes.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LanguageModel.Compiler;
using TS = PELTELOR.ElreVia.Core.TargetSettings;

namespace Tests.P096
{
    /// <summary>
    /// An application for the code generators, built through the stand-in language model: a
    /// function with a local DINT x over a global DINT g (area 1, offset 0):
    ///   x := g + 1; WHILE x &lt; 10 DO x := x + 1; END_WHILE; g := x;
    /// </summary>
    internal class App
    {
        internal const string RiscFrontEnd = "{901DECDD-9EB4-4a5b-951F-42FB21B27718}";
        internal const string DravoTec = "{4A389178-0560-4fa8-8F8A-4731EF322DEC}";

        internal readonly Scope Scope = new Scope(1);
        internal readonly Signature Signature = new Signature(1, "Count", Operator.Function);
        internal readonly Variable X, G;
        internal readonly CompiledType DInt = new CompiledType(TypeClass.DInt);
        internal readonly TS.TargetSettings Device = new TS.TargetSettings();

        internal App()
        {
            Tests.P102.TargetSettingsProviderTests.Provider();
            Scope.Add(Signature);
            X = Signature.AddLocal("x", TypeClass.DInt);
            G = Scope.AddGlobal("g", TypeClass.DInt);
        }

        internal VariableExpression Var(IVariable variable)
        {
            // Every variable use is tied to the Count signature's Id, the global g included.
            return new VariableExpression(variable, Signature.Id);
        }

        internal LiteralExpression Lit(long n)
        {
            return new LiteralExpression(new LiteralValue(n), DInt);
        }

        internal IStatement Assign(IVariable variable, IExpression value)
        {
            return new ExpressionStatement(new AssignmentExpression(Var(variable), value));
        }

        internal IExpression Add(IExpression a, IExpression b)
        {
            return new OperatorExpression(Operator.Add, DInt, a, b);
        }

        internal SequenceStatement Loop()
        {
            // With g at 0, x becomes 1 and the loop adds 1 until x is 10, so g ends at 10; with g
            // at 9 or more, x starts at 10 or above and the loop body never runs.
            return new SequenceStatement(
                Assign(X, Add(Var(G), Lit(1))),
                new WhileStatement(new OperatorExpression(Operator.LES, new CompiledType(TypeClass.Bool), Var(X), Lit(10)),
                    new SequenceStatement(Assign(X, Add(Var(X), Lit(1))))),
                Assign(G, Var(X)));
        }

        /// <summary>The device's target settings name the RISC front end and the DravoTec back end.</summary>
        internal App OnDravoTec()
        {
            Device.SetValue(CodeAdapter.CodegeneratorGuidSetting, RiscFrontEnd);
            Device.SetValue("codegenerator\\backend-guid", DravoTec);
            return this;
        }

        internal Result Compile(IStatement body, int nScratchSize = 0)
        {
            var pou = new CompiledPOU(Signature, body) { ScratchSize = nScratchSize };
            // ForDevice picks the generator from Device's settings and the scope that holds Count
            // and g.
            CodeAdapter adapter = CodeAdapter.ForDevice(Device, Scope);
            var code = (ICompiledCode2)adapter.GenerateCode(pou);
            var listing = new StringWriter();
            code.GenerateDisassembly(listing);
            var bytes = new MemoryStream();
            code.GetCode(new BinaryWriter(bytes));
            // Body is cast to Exprement, so Compile throws for a body of any other type.
            return new Result { Adapter = adapter, Pou = pou, Code = code, Bytes = bytes.ToArray(), Listing = listing.ToString(), Body = (Exprement)body };
        }

        internal class Result
        {
            internal CodeAdapter Adapter;
            internal CompiledPOU Pou;
            internal ICompiledCode2 Code;
            internal byte[] Bytes;
            internal string Listing;
            internal Exprement Body;

            internal string[] Lines(string stContaining)
            {
                // Splitting on '\n' leaves '\r' at line ends; Trim removes it along with the
                // indentation before the matching lines are returned.
                return Listing.Split('\n').Where(l => l.Contains(stContaining)).Select(l => l.Trim()).ToArray();
            }
        }
    }
}

/*
 * Extends a pending refactoring so that removing or adding an input, output or in-out variable of
 * a function block is repeated in its related signatures: derived function blocks and related
 * interfaces. ProvideDependentRefactorings runs two independent passes over args.Operation,
 * removals first and additions second. Each pass first indexes the function block operations of
 * its kind by signature and variable. It then walks a snapshot of that index, asks the
 * cross-reference service for the related signatures, and adds one new operation for each related
 * signature whose key is not yet in the index. Operations added during a pass are not expanded
 * again by that pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Core = PELTELOR.ElreVia.Core;
using Refactoring = PELTELOR.ElreVia.Refactoring;
using LanguageModelUtilities = PELTELOR.ElreVia.LanguageModelUtilities;
using Components = PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.POUObject
{
	/// <summary>
	/// Injector for refactoring methods and properties when their respective declaring function block changes.
	/// </summary>
	/// <seealso cref="PELTELOR.ElreVia.Core.Engine.IRefactoringService3"/>
	[Components.TypeGuid("{e25808b4-113d-42d5-9880-6b73a95e9b88}")]
	public class RefactoringDerivedPOUInjector : Refactoring.IProvideDependentRefactorings
	{
		/// <summary>
		/// Selects which relations GetRelatedSignatures follows: derived function blocks and
		/// related interfaces.
		/// </summary>
		private const LanguageModelUtilities.SignatureRelationFlags FLAGS = LanguageModelUtilities.SignatureRelationFlags.DerivedFunctionBlock | LanguageModelUtilities.SignatureRelationFlags.RelatedInterface;

		private static Refactoring.IRefactoringFactories3 RefactoringFactories
		{
			// Read on every access, so it always reflects the current refactoring service.
			get { return (APEnvironment.RefactoringService.Factories as Refactoring.IRefactoringFactories3); }
		}

		/// <summary>
		/// Dependent refactorings for method and property addition and removal
		/// </summary>
		/// <param name="args"></param>
		public void ProvideDependentRefactorings(Refactoring.RefactoringCollectDependingRefactoringsEventArgs args)
		{
			ProvideDependentRemoveVariableRefactorings(args);
			ProvideDependentAddVariableRefactorings(args);
		}

		private static void ProvideDependentRemoveVariableRefactorings(Refactoring.RefactoringCollectDependingRefactoringsEventArgs args)
		{
			/* performance optimization for refactorings spanning over many packages */
			var variables = new Dictionary<Tuple<Core.LanguageModel.ISignature, Core.LanguageModel.IVariable>, Refactoring.IRefactoringRemoveVariableOperation>();
			// The indexer overwrites on duplicate keys, so two removals of the same variable from
			// the same signature keep only the last one. Operations on signatures that are not
			// function blocks are ignored.
			foreach (Refactoring.IRefactoringRemoveVariableOperation operation in args.Operation.OfType<Refactoring.IRefactoringRemoveVariableOperation>())
			{
				Core.LanguageModel.ISignature sig = operation.Signature;
				if (sig.POUType == Core.LanguageModel.Operator.FunctionBlock)
				{
					variables[Tuple.Create(sig, operation.Variable)] = operation;
				}
			}

			// Iterates a ToArray snapshot because the loop body adds to the dictionary, which
			// would otherwise invalidate the enumerator.
			foreach (Refactoring.IRefactoringRemoveVariableOperation operation in variables.Values.ToArray())
			{
				Core.LanguageModel.IVariable variable = operation.Variable;
				// Only interface variables (input, output, in-out) are propagated; removing a
				// local VAR stays local.
				if (variable.HasFlag(Core.LanguageModel.VarFlag.Output) || variable.HasFlag(Core.LanguageModel.VarFlag.Input) || variable.HasFlag(Core.LanguageModel.VarFlag.InOut))
				{
					Core.LanguageModel.ISignature sig = operation.Signature;
					foreach (LanguageModelUtilities.IRelatedSignature related in APEnvironment.CrossReferenceService.GetRelatedSignatures(sig, FLAGS))
					{
						// The related declaration is matched by name only, so a related signature
						// without a variable of that name is skipped.
						Core.LanguageModel.IVariable relatedDeclaration = related.Signature[variable.Name];
						if (relatedDeclaration != null)
						{
							var key = Tuple.Create(related.Signature, relatedDeclaration);
							// Skips a pair that is already being removed, either by the caller or
							// by an earlier related signature, so that each variable is removed
							// once per signature.
							if (!variables.ContainsKey(key))
							{
								Refactoring.IRefactoringRemoveVariableOperation relatedOperation = RefactoringFactories.CreateRemoveVariableOperation(related.Signature, relatedDeclaration, related.Reason, true);
								variables.Add(key, relatedOperation);
								// The operation is recorded in the index before it is handed to
								// args, so later related signatures see it as already handled.
								args.AddOperation(relatedOperation);
							}
						}
					}
				}
			}
		}

		private static void ProvideDependentAddVariableRefactorings(Refactoring.RefactoringCollectDependingRefactoringsEventArgs args)
		{
			/* performance optimization for refactorings spanning over many packages */
			var variables = new Dictionary<Tuple<Core.LanguageModel.ISignature, string>, Refactoring.IRefactoringAddVariableOperation>();
			foreach (Refactoring.IRefactoringAddVariableOperation operation in args.Operation.OfType<Refactoring.IRefactoringAddVariableOperation>())
			{
				Core.LanguageModel.ISignature sig = operation.Signature;
				if (sig.POUType == Core.LanguageModel.Operator.FunctionBlock)
				{
					// Keyed by name rather than by IVariable because the variable does not exist
					// yet.
					variables[Tuple.Create(sig, operation.Name)] = operation;
				}
			}

			foreach (Refactoring.IRefactoringAddVariableOperation operation in variables.Values.ToArray())
			{
				VarDeclObject.IVarDeclaration declaration = operation.VariableDeclaration;
				// Only additions to the input, output or in-out scopes are mirrored.
				if (declaration.Scope == VarDeclObject.VarDeclarationScope.InOut || declaration.Scope == VarDeclObject.VarDeclarationScope.Input || declaration.Scope == VarDeclObject.VarDeclarationScope.Output)
				{
					Core.LanguageModel.ISignature sig = operation.Signature;
					string variableName = operation.Name;
					foreach (LanguageModelUtilities.IRelatedSignature related in APEnvironment.CrossReferenceService.GetRelatedSignatures(sig, FLAGS))
					{
						// A related signature that already has a variable with this name is left
						// alone, whatever that variable's type or scope.
						if (related.Signature[variableName] == null)
						{
							var key = Tuple.Create(related.Signature, variableName);
							if (!variables.ContainsKey(key))
							{
								// Passes the original declaration, so the related signature
								// receives the same declaration as the function block it is
								// related to.
								Refactoring.IRefactoringAddVariableOperation relatedOperation = RefactoringFactories.CreateAddVariableOperation(related.Signature, operation.VariableDeclaration, related.Reason);
								variables.Add(key, relatedOperation);
								args.AddOperation(relatedOperation);
							}
						}
					}
				}
			}
		}
	}
}

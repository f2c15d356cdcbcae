#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

#endregion

namespace PELTELOR.ElreVia.DataSourceObject.CodeGeneration
{
    /// <summary>
    /// Holds the name, identifying Guid, flags and collected declarations that every generated
    /// object needs. Each subclass decides what kind of model object these become.
    /// </summary>
    internal abstract class BasePOU
    {
        // ----- private fields: ------------------------------------------------

        private string _name;
        /// <summary>
        /// Guid passed to the builder when the model object is created, and used by FunctionBlock
        /// as the parent Guid of its methods.
        /// </summary>
        private Guid _lmGuid;
        /// <summary>
        /// Exposed through MessageGuid; GeneralPOU.CreatePou copies it onto the created POU.
        /// </summary>
        private Guid _messageGuid = Guid.Empty;
        /// <summary>
        /// Copied by subclasses onto the POU, global variable list or data type they create.
        /// </summary>
        private bool _inhibitOnlineChange;
        private SignatureFlag _signatureFlags;

        /// <summary>
        /// Declared variables in insertion order; the interface is generated in this same order.
        /// </summary>
        protected readonly List<Variable> _variables = new List<Variable>();
        protected readonly SortedSet<Attribute> _attributes = new SortedSet<Attribute>();
        /// <summary>
        /// Statements appended after the concrete declaration by CreateDeclaration, in the order
        /// they were added.
        /// </summary>
        private readonly List<IStatement> _declarationMessagess = new List<IStatement>();

        // ----- ctors: ---------------------------------------------------------

        protected BasePOU(string name, Guid lmGuid)
        {
            // assert arguments:
            if (string.IsNullOrEmpty(name))
            {
                // Rejects both null and empty names; the Name setter enforces the same rule.
                throw new ArgumentException("name");
            }

            // initialize fields:
            _name = name;
            _lmGuid = lmGuid;
        }

        // ----- public methods: ------------------------------------------------

        internal abstract void AddToLanguageModel(ILanguageModelBuilder3 builder, ILanguageModel languageModel);

        // ----- protected methods: ---------------------------------------------

        internal void DeclareVariable(Variable var)
        {
            // Checked only in debug builds; in release a null variable is stored and fails later
            // when the interface is generated.
            Debug.Assert(var != null, "var != null");
            _variables.Add(var);
        }

        internal void AddDeclarationMessage(IStatement stmt)
        {
            // Unlike DeclareVariable, null is rejected with an exception in every build.
            if (stmt == null)
            {
                throw new ArgumentNullException("stmt");
            }

            _declarationMessagess.Add(stmt);
        }


        /// <summary>
        /// Goes through the sorted set, so re-adding an equal attribute leaves the set unchanged.
        /// </summary>
        internal void AddAttribute(Attribute attr)
        {
            if (attr == null)
            {
                throw new ArgumentNullException("attr");
            }

            _attributes.Add(attr);
        }

        private static void AddAttributesToStatement(ILanguageModelBuilder3 lmBuilder,
                                                     IEnumerable<Attribute> attributes, ISequenceStatement2 seq)
        {
            Debug.Assert(lmBuilder != null, "lmBuilder != null");
            Debug.Assert(attributes != null, "attributes != null");
            Debug.Assert(seq != null, "seq != null");

            foreach (Attribute attr in attributes)
            {
                seq.AddStatement(lmBuilder.CreatePragmaAttributeStatement(
                                     null, attr.Name, attr.Value != string.Empty ? attr.Value : null));
            }
        }

        protected static ISequenceStatement GetVariableDeclaration(ILanguageModelBuilder3 lmBuilder, Variable var)
        {
            Debug.Assert(lmBuilder != null, "lmBuilder != null");
            Debug.Assert(var != null, "var != null");

            IExpression optInitialValue = var.OptInitialValue;
            ISequenceStatement2 result = lmBuilder.CreateSequenceStatement(null);
            IMessage errorMessage;
            // The builder reports an unresolvable type through errorMessage rather than an
            // exception; a null message means the type resolved.
            ICompiledType type = lmBuilder.CreateComplexType(var.Type, out errorMessage);
            if (errorMessage == null)
            {
                AddAttributesToStatement(lmBuilder, var.Attributes, result);

                result.AddStatement((lmBuilder.CreateVariableDeclarationStatement(null, var.Name, type, optInitialValue,
                                                                                  null)));
            }
            else
            {
                // On a type error no declaration is produced and the variable's attributes are
                // dropped; an empty statement carrying the compiler message takes its place.
                IStatement stmt = lmBuilder.CreateEmptyStatement(null);
                lmBuilder.CreateCompilerMessage(null, stmt, errorMessage.Text, errorMessage.Severity,
                                                 ShowAttribute.Global);

                result.AddStatement((stmt));
            }
            return result;
        }

        protected ISequenceStatement CreateDeclaration(ILanguageModelBuilder3 lmBuilder, IStatement concreteDeclaration)
        {
            Debug.Assert(lmBuilder != null, "lmBuilder != null");
            Debug.Assert(concreteDeclaration != null, "concreteDeclaration != null");

            ISequenceStatement2 statement = lmBuilder.CreateSequenceStatement(null);

            // insert attribute declarations:
            AddAttributesToStatement(lmBuilder, _attributes, statement);

            // signature attrs
            if (_signatureFlags != SignatureFlag.None)
            {
                statement.AddStatement(lmBuilder.CreatePragmaAttributeStatement(null,
                    CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, ((long)_signatureFlags).ToString()));
            }

            statement.AddStatement(concreteDeclaration);
            
            // insert messages:
            foreach (var messageDecl in _declarationMessagess)
            {
                statement.AddStatement(messageDecl);
            }

            return statement;
        }

        // ----- public properties: ---------------------------------------------

        internal Guid LanguageModelGuid
        {
            get { return _lmGuid; }
        }

        internal Guid MessageGuid
        {
            get { return _messageGuid; }
            set { _messageGuid = value; }
        }

        internal bool InhibitOnlineChange
        {
            get { return _inhibitOnlineChange; }
            set { _inhibitOnlineChange = value; }
        }

        internal SignatureFlag SignatureFlags
        {
            get { return _signatureFlags; }
            set { _signatureFlags = value; }
        }

        internal string Name
        {
            get { return _name; }

            set
            {
                // Same null-or-empty rule as the constructor, so Name is never null or empty.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException("Name");
                }

                _name = value;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LanguageModel.Compiler;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using Xunit;
using Interpreter = PELTELOR.ElreVia.OnlineExpressionInterpreter.OnlineExpressionInterpreter;

namespace Tests.P081
{
    public class OnlineExpressionTests : IDisposable
    {
        private readonly Guid _app = Guid.NewGuid();
        private readonly Readings _readings = new Readings();

        public OnlineExpressionTests()
        {
            CompileContext.Add(new CompileContext(_app, new Scope(3)));
        }

        public void Dispose()
        {
            CompileContext.Remove(_app);
        }

        /// <summary>
        /// An expression of the application is evaluated from the readings of its variables: each
        /// variable is watched once (names compare without case), its value follows the readings,
        /// and a result type narrower than the expression's wraps the value as the conversion does.
        /// </summary>
        [Fact]
        public void AnExpressionIsEvaluatedFromItsReadings()
        {
            _readings["NCOUNT"] = 40L;
            _readings["PLC_PRG.FACTOR"] = 2.5;
            IOnlineExpression3 exp = Interpreter.CreateOnlineExpression(_app, "(nCount + NCOUNT MOD 3) * PLC_PRG.factor", TypeClass.Any, _readings);
            Assert.Equal(2, _readings.Watched.Count);
            Assert.Equal(102.5, exp.Value);
            Assert.Equal(VarRefState.Good, exp.State);

            _readings["NCOUNT"] = 10L;
            Assert.Equal(27.5, exp.Value);

            IOnlineExpression3 narrow = Interpreter.CreateOnlineExpression(_app, "nCount * 7000", TypeClass.INT, _readings);
            Assert.Equal(4464L, narrow.Value);
            Assert.Equal(TypeClass.INT, narrow.ResultingType);
            IOnlineExpression3 condition = Interpreter.CreateOnlineExpression(_app, "NOT (nCount > 5) OR nCount = 10", TypeClass.Any, _readings);
            Assert.Equal(true, condition.Value);
            Assert.True(condition.Reached);
        }

        /// <summary>
        /// The state of the expression: queued while a reading is, the first other state of a reading,
        /// and invalid when the value can't be evaluated (a division by zero).
        /// </summary>
        [Fact]
        public void TheStateFollowsTheReadings()
        {
            _readings["A"] = 6L;
            _readings["B"] = 0L;
            IOnlineExpression3 exp = Interpreter.CreateOnlineExpression(_app, "a / b", TypeClass.Any, _readings);
            Assert.Equal(VarRefState.Invalid, exp.State);
            _readings["B"] = 3L;
            Assert.Equal(VarRefState.Good, exp.State);
            Assert.Equal(2L, exp.Value);
            _readings.Watched["A"].State = VarRefState.Queued;
            Assert.Equal(VarRefState.Queued, exp.State);
            _readings.Watched["B"].State = VarRefState.NotLoggedIn;
            Assert.Equal(VarRefState.NotLoggedIn, exp.State);
        }

        /// <summary>A reading without a value at the first evaluation (still queued) is followed once it has one.</summary>
        [Fact]
        public void AReadingThatGetsItsValueLaterIsFollowed()
        {
            _readings["A"] = null;
            IOnlineExpression3 exp = Interpreter.CreateOnlineExpression(_app, "a + 1", TypeClass.Any, _readings);
            Assert.Equal(VarRefState.Invalid, exp.State);
            _readings["A"] = 4L;
            Assert.Equal(5L, exp.Value);
        }

        /// <summary>
        /// A part that neither the provider nor the language model can watch is an error of the
        /// expression; an index access that can't be watched whole is an error of the index where a
        /// conversion stands in it; a text that is no expression is refused.
        /// </summary>
        [Fact]
        public void WhatCantBeWatchedIsAnError()
        {
            OnlineExpressionException ex = Assert.Throws<OnlineExpressionException>(() => Interpreter.CreateOnlineExpression(_app, "x + 1", TypeClass.Any, null));
            Assert.Equal("x", ex.Expression);
            _readings["I"] = 1L;
            ex = Assert.Throws<OnlineExpressionException>(() => Interpreter.CreateOnlineExpression(_app, "arr[i] + 1", TypeClass.Any, _readings));
            Assert.Equal(OnlineExpressionExceptionType.Unknown, ex.ExceptionType);
            ex = Assert.Throws<OnlineExpressionException>(() => Interpreter.CreateOnlineExpression(_app, "arr[DINT_TO_INT(i)]", TypeClass.Any, _readings));
            Assert.Equal(OnlineExpressionExceptionType.IndexAccessNotResolvable, ex.ExceptionType);
            Assert.Equal("arr[DINT_TO_INT(i)]".ToUpperInvariant(), ex.Expression.ToUpperInvariant());
            Assert.Throws<OnlineExpressionException>(() => Interpreter.ParseExpression("a +"));
        }

        /// <summary>The caller's watches: readings by upper-cased name; a name without a reading gets no watch.</summary>
        private class Readings : IOnlineVarRefProvider2, IOnlineVarRefCreateArgumentsFactory
        {
            private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
            public readonly Dictionary<string, Reading> Watched = new Dictionary<string, Reading>();

            public object this[string stName]
            {
                set { _values[stName] = value; }
            }

            public IOnlineVarRefCreateArgumentsFactory GetFactory()
            {
                return this;
            }

            public void Initialize(Guid applicationGuid)
            {
            }

            public IOnlineVarRefCreateArguments CreateInstance(string stExpression)
            {
                return new Name(stExpression.ToUpperInvariant());
            }

            public IOnlineVarRef GetVarRef(IOnlineVarRefCreateArguments createargs)
            {
                string stName = (string)createargs.GetVariableName();
                if (!_values.ContainsKey(stName))
                    return null;
                Reading reading = new Reading(() => _values[stName]);
                Watched[stName] = reading;
                return reading;
            }
        }

        private class Name : IOnlineVarRefCreateArguments
        {
            private readonly string _stName;

            public Name(string stName)
            {
                _stName = stName;
            }

            public string GetVariableName()
            {
                return _stName;
            }
        }

        public class Reading : IOnlineVarRef
        {
            private readonly Func<object> _value;

            public Reading(Func<object> value)
            {
                _value = value;
                State = VarRefState.Good;
            }

            public event OnChangingPreparedValuesEventHandler OnChangingPreparedValues { add { } remove { } }
            public event OnlineVarRefEventHandler Changed { add { } remove { } }
            public DateTime Timestamp { get { return DateTime.Now; } }
            public VarRefState State { get; set; }
            public bool Forced { get { return false; } }
            public object PreparedValue { get; set; }
            public object Value { get { return _value(); } }
            public byte[] RawValue { get { return null; } }
            public void SuspendMonitoring() { }
            public void ResumeMonitoring() { }
            public string GetStateMessage() { return string.Empty; }
            public void Release() { }
            public bool Reached { get { return true; } }
            public bool FlowControl { get { return true; } }
            public IExpression Expression { get { return null; } }
        }
    }
}

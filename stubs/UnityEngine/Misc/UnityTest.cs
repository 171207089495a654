// Stand-in for UnityEngine.TestTools.UnityTest (Unity Test Framework): an NUnit test whose method returns IEnumerator
// and runs as a coroutine through the frame loop (Engine.RunCoroutine: null = one frame, WaitForSeconds = that much
// game time, AsyncOperation = until done, nested IEnumerators), one frame of 1/30 s at a time.
using System.Collections;
using NUnit.Framework;
using NUnit.Framework.Interfaces;
using NUnit.Framework.Internal;
using NUnit.Framework.Internal.Builders;
using NUnit.Framework.Internal.Commands;

namespace UnityEngine.TestTools
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public partial class UnityTestAttribute : NUnitAttribute, ISimpleTestBuilder, IImplyFixture, IWrapTestMethod
    {
        public TestMethod BuildFrom(IMethodInfo method, Test suite)
        {
            // The method returns an IEnumerator; an expected result keeps NUnit from rejecting that, and the
            // command below runs the method instead of comparing its result.
            var parms = new TestCaseParameters { ExpectedResult = new object() };
            return new NUnitTestCaseBuilder().BuildTestMethod(method, suite, parms);
        }

        public TestCommand Wrap(TestCommand command)
        {
            return new EnumeratorCommand((TestMethod)command.Test);
        }

        sealed class EnumeratorCommand : TestCommand
        {
            readonly TestMethod m_Method;

            public EnumeratorCommand(TestMethod method)
                : base(method)
            {
                m_Method = method;
            }

            public override TestResult Execute(TestExecutionContext context)
            {
                var routine = m_Method.Method.Invoke(context.TestObject, m_Method.Arguments) as IEnumerator;
                if (routine != null) Engine.RunCoroutine(routine);
                context.CurrentResult.SetResult(ResultState.Success);
                return context.CurrentResult;
            }
        }
    }
}

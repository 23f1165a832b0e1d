using ConfigManager.Core;
using NUnit.Framework;

namespace ConfigManager.Tests
{
    /// <summary>
    /// Evaluates conditions in the documented form, with both operands in quotes.
    /// </summary>
    [TestFixture]
    public class InterpreterTests
    {
        [TestCase("\"Prod\" == \"Prod\"", true)]
        [TestCase("\"Prod\" != \"Prod\"", false)]
        public void QuotedOperandsAreCompared(string expression, bool expected)
        {
            Assert.AreEqual(expected, Interpreter.Eval(expression));
        }
    }
}

/*
 * Checks parsing of key="value" parameter text: one test calls the private static ParseParameters
 * through the Reflection helper, the other counts matches of a sample regular expression on the
 * same input.
 */
using System;
using System.Collections.Generic;
using System.Text;
using NUnit.Framework;
using ConfigManager.Core;
using System.Text.RegularExpressions;

namespace ConfigManager.Tests
{
    [TestFixture]
    public class XmlInstructionParserTests
    {
        [Test]
        public void ParseParametersTests ()
        {
            StringBuilder text = new StringBuilder();
            text.Append("key1=\"value1\"");
            text.Append("key2=\"value1\"");
            text.Append("   key3=\"value3\"  key4=\"value4\"       key5=\"value5\"     ");            

            // invoke parser private method
            IDictionary<string, string> parameters = (IDictionary<string, string>)Reflection.InvokeStaticMethod("ParseParameters", typeof(XmlInstructionParser), new object[] { text.ToString() });
            
            Assert.AreEqual(5, parameters.Count);
        }


        [Test]
        public void RegexTest ()
        {
            StringBuilder text = new StringBuilder();
            text.Append("key1=\"value1\"");
            text.Append("key2=\"value1\"");
            text.Append("   key3=\"value3\"  key4=\"value4\"       key5=\"value5\"     ");
            
            string pattern = "(?<name>.*?)=" + Regex.Escape("\"") + "(?<val>.*?)" + Regex.Escape("\"");
            // With lazy groups, the matches on this text have names key1, key2, then "   key3", "
            // key4" and "       key5" with their leading spaces kept, since nothing skips
            // whitespace; the trailing spaces match nothing, giving 5.
            MatchCollection matches = Regex.Matches(text.ToString(), pattern);

            Assert.AreEqual(5, matches.Count);
        }
    }
}

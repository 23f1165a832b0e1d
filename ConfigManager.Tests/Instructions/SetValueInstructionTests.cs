/*
 * Tests SetValueInstruction against two XML files: each test loads a document, takes its first
 * comment as the instruction node, passes an xpath and a value as parameters, runs the instruction
 * and reads the target back with the same xpath. One test targets element text, the other an
 * attribute.
 */
using System.Collections.Generic;
using NUnit.Framework;
using ConfigManager.Core;
using System.Xml;
using ConfigManager.Core.Instructions;

namespace ConfigManager.Tests.Instructions
{
    /// <summary>
    /// Test fixture which tests configuration instructions.
    /// </summary>
    [TestFixture]
    public class SetValueInstructionTests
    {
        [Test]
        public void SetInnerText()
        {
            XmlDocument document = new XmlDocument();
            document.Load(@"instructions/SetValueInstruction1.xml");

            // Execute instruction
            XmlNode node = document.SelectNodes("//comment()")[0];
            IDictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("xpath", "/root//testNode[@name='x']");
            parameters.Add("value", "updated");

            SetValueInstruction instruction = new SetValueInstruction(document, node, parameters);
            instruction.Run();

            Assert.AreEqual("updated", document.SelectSingleNode("/root//testNode[@name='x']").InnerText, "Value was not updated.");
            // Guards against an xpath that matches too widely: the testNode named y must keep its
            // text while the one named x changes.
            Assert.AreEqual("y value", document.SelectSingleNode("/root//testNode[@name='y']").InnerText, "Other values where mistakenly updated.");
        }

        [Test]
        public void SetAttribute()
        {
            XmlDocument document = new XmlDocument();
            document.Load(@"instructions/SetValueInstruction2.xml");

            // Execute instruction
            XmlNode node = document.SelectNodes("//comment()")[0];
            IDictionary<string, string> parameters = new Dictionary<string, string>();
            // The trailing /@attValue selects an attribute node, whose InnerText is its value, so
            // the assertion below reads the attribute text directly.
            parameters.Add("xpath", "/root//testNode[@name='x']/@attValue");
            parameters.Add("value", "updated");

            SetValueInstruction instruction = new SetValueInstruction(document, node, parameters);
            instruction.Run();

            Assert.AreEqual("updated", document.SelectSingleNode("/root//testNode[@name='x']/@attValue").InnerText, "Value was not updated.");
        }
    }
}

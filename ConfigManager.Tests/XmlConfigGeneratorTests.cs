/*
 * Builds small templates from the HEADER marker and an instruction, runs each through
 * XmlConfigGenerator with the Generate helper, and compares the root element's OuterXml with the
 * expected markup. Generate turns a flat list of alternating names and values into the property
 * dictionary. The cases cover nested OPENSECTION blocks, EMBEDDEDSECTION, EXTERNALSECTION,
 * SETVALUE with special characters, and the exceptions raised for bad instructions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ConfigManager.Core;
using NUnit.Framework;

namespace ConfigManager.Tests
{
    /// <summary>
    /// Fills whole templates through the generator, as the console does.
    /// </summary>
    [TestFixture]
    public class XmlConfigGeneratorTests
    {
        /// <summary>
        /// Each instruction is an XML comment that starts with this marker; the tests append the
        /// instruction name, its attributes and the closing "--&gt;" themselves.
        /// </summary>
        private const string HEADER = "<!-- #ConfigManager.Net# ";

        /// <summary>
        /// In the third case the outer condition fails, so the whole outer element is removed,
        /// inner section included, even though Inner is yes.
        /// </summary>
        [TestCase("yes", "yes", "<root><outer><inner /></outer></root>")]
        [TestCase("yes", "no", "<root><outer></outer></root>")]
        [TestCase("no", "yes", "<root></root>")]
        public void OpenSectionKeepsOrRemovesItsContent(string outer, string inner, string expected)
        {
            // The inner pair sits inside <outer>, and the expected results show that each
            // ENDOPENSECTION closes its own section: with Outer=yes and Inner=no, only <inner />
            // disappears.
            string template = "<root>" +
                HEADER + "OPENSECTION condition=\"$(Outer) == yes\" -->" +
                "<outer>" +
                HEADER + "OPENSECTION condition=\"$(Inner) == yes\" -->" +
                "<inner />" +
                HEADER + "ENDOPENSECTION -->" +
                "</outer>" +
                HEADER + "ENDOPENSECTION -->" +
                "</root>";

            Assert.AreEqual(expected, Generate(template, "Outer", outer, "Inner", inner));
        }

        /// <summary>
        /// Spaces stand around both operators; the second case fails both conditions.
        /// </summary>
        [TestCase("Prod", "us", "<root><a /><b /><c /></root>")]
        [TestCase("Dev", "eu", "<root></root>")]
        public void EmbeddedSectionInsertsTheLinesBelowItsCondition(string env, string region, string expected)
        {
            // Each EMBEDDEDSECTION carries its markup inside the comment, on the lines after its
            // condition; with Env=Prod and Region=us, the first inserts <a /> and <b />, and the
            // second inserts <c /> because us != eu.
            string template = "<root>\n" +
                HEADER + "EMBEDDEDSECTION condition=\"$(Env) == Prod\"\n<a />\n<b />\n-->\n" +
                HEADER + "EMBEDDEDSECTION condition=\"$(Region) != eu\"\n<c />\n-->\n" +
                "</root>";

            Assert.AreEqual(expected, Generate(template, "Env", env, "Region", region));
        }

        [Test]
        public void ExternalSectionInsertsTheSelectedNodesInOrder()
        {
            string source = Path.GetTempFileName();
            // The <other /> element between the two services checks that only nodes matching the
            // xpath are copied, and that a stays before b.
            File.WriteAllText(source, "<services><service name=\"a\" /><other /><service name=\"b\" /></services>");
            string template = "<root>" +
                HEADER + "EXTERNALSECTION source=\"" + source + "\" xpath=\"/services/service\" -->" +
                "</root>";

            try
            {
                Assert.AreEqual("<root><service name=\"a\" /><service name=\"b\" /></root>", Generate(template));
            }
            finally
            {
                // The finally block deletes the source file even when the assertion fails.
                File.Delete(source);
            }
        }

        /// <summary>
        /// A $ in a property value, as in a password, is not a replacement token.
        /// </summary>
        [Test]
        public void PropertyValuesAreInsertedAsWritten()
        {
            string template = "<root>" + HEADER + "SETVALUE xpath=\"/root/p\" value=\"$(Password)\" --><p /></root>";

            // The $$ and $1 sequences mean a literal $ and a group reference in .NET regex
            // replacement strings; the expected text requires them to come through unchanged.
            Assert.AreEqual("<root><p>pa$$w$1rd</p></root>", Generate(template, "Password", "pa$$w$1rd"));
        }

        [Test]
        public void InvalidInstructionsAreReported()
        {
            // An unknown instruction name raises ParsingException naming it, while a known
            // instruction that lacks a required attribute raises ArgumentException naming that
            // attribute.
            ParsingException parsing = Assert.Throws<ParsingException>(delegate { Generate("<root>" + HEADER + "BOGUS value=\"1\" --></root>"); });
            Assert.AreEqual("Invalid instruction: BOGUS", parsing.Message);

            ArgumentException missing = Assert.Throws<ArgumentException>(delegate { Generate("<root>" + HEADER + "SETVALUE value=\"1\" --></root>"); });
            Assert.AreEqual("You are missing a required parameter: xpath", missing.Message);
        }

        /// <summary>
        /// Runs the template with the given key and value pairs and returns the root element.
        /// </summary>
        private static string Generate(string template, params string[] properties)
        {
            // Even indexes are names and odd indexes are values, so callers must pass an even
            // count with distinct names, because Dictionary.Add throws on a repeated key.
            IDictionary<string, string> config = new Dictionary<string, string>();
            for (int i = 0; i < properties.Length; i += 2)
                config.Add(properties[i], properties[i + 1]);

            XmlDocument result = new XmlDocument();
            // TrimStart removes a leading byte order mark character from the generated text, so
            // LoadXml sees the markup starting at its first character.
            result.LoadXml(new XmlConfigGenerator(config).GenerateConfiguration(template).TrimStart('\uFEFF'));
            // OuterXml of the root element leaves out any XML declaration, so expectations start
            // at <root>.
            return result.DocumentElement.OuterXml;
        }
    }
}

/*
 * Drives ConsoleDriver.Main with argument arrays and checks what it writes to standard output and
 * standard error, and how it changes a template file. SetUp swaps the console writers for
 * StringWriters and writes TEMPLATE to a new temporary file before each test. TearDown puts the
 * original writers back and deletes that file, so each test starts with empty captured output and
 * an unchanged template. Most assertions compare the whole captured text, including the newline
 * that ends each message.
 */
using System;
using System.IO;
using ConfigManager.Console;
using NUnit.Framework;

namespace ConfigManager.Tests
{
    /// <summary>
    /// Runs the console's modes through Main, as the program starts, and reads what they print.
    /// </summary>
    [TestFixture]
    public class ConsoleDriverTests
    {
        /// <summary>
        /// Two SETVALUE instructions fill the empty name and machine elements from the Name
        /// property and the Environment.MachineName property.
        /// </summary>
        private const string TEMPLATE = "<root>" +
            "<!-- #ConfigManager.Net# SETVALUE xpath=\"/root/name\" value=\"$(Name)\" -->" +
            "<!-- #ConfigManager.Net# SETVALUE xpath=\"/root/machine\" value=\"$(Environment.MachineName)\" -->" +
            "<name /><machine /></root>";

        /// <summary>
        /// These hold the writers that were in place before SetUp, so TearDown can restore them;
        /// otherwise later tests and the runner would keep writing into a discarded StringWriter.
        /// </summary>
        private TextWriter _consoleOut;
        private TextWriter _consoleError;
        private StringWriter _out;
        private StringWriter _error;
        private string _template;

        [SetUp]
        public void SetUp()
        {
            _consoleOut = System.Console.Out;
            _consoleError = System.Console.Error;
            _out = new StringWriter();
            _error = new StringWriter();
            System.Console.SetOut(_out);
            System.Console.SetError(_error);
            // GetTempFileName creates an empty file with a unique name, and the template text is
            // then written over it.
            _template = Path.GetTempFileName();
            File.WriteAllText(_template, TEMPLATE);
        }

        [TearDown]
        public void TearDown()
        {
            System.Console.SetOut(_consoleOut);
            System.Console.SetError(_consoleError);
            File.Delete(_template);
        }

        [Test]
        public void HelpPrintsTheUsage()
        {
            ConsoleDriver.Main(new string[] { "--help" });

            Assert.AreEqual(ResourceCommandLineStrings.Usage + Environment.NewLine, _out.ToString());
        }

        [Test]
        public void PropertiesPrintsTheMachineName()
        {
            ConsoleDriver.Main(new string[] { "--properties" });

            // Contains only checks that this line appears somewhere in the output, so other
            // printed properties do not affect the result.
            StringAssert.Contains("Environment.MachineName=" + Environment.MachineName + Environment.NewLine, _out.ToString());
        }

        [Test]
        public void NoArgumentPrintsTheMessageAndTheUsage()
        {
            ConsoleDriver.Main(new string[0]);

            Assert.AreEqual(ResourceCommandLineStrings.NoConfigFileProvided + Environment.NewLine, _error.ToString());
            Assert.AreEqual(ResourceCommandLineStrings.Usage + Environment.NewLine, _out.ToString());
        }

        [Test]
        public void InvalidOverrideLeavesTheTemplate()
        {
            // "Name" has no equals sign, so it is not a key=value override; the InvalidFormat
            // message is expected, and the template must stay exactly as written.
            ConsoleDriver.Main(new string[] { _template, "Name" });

            Assert.AreEqual(ResourceCommandLineStrings.InvalidFormat + Environment.NewLine, _error.ToString());
            Assert.AreEqual(TEMPLATE, File.ReadAllText(_template));
        }

        /// <summary>
        /// Environment.MachineName is a default property, so its override must replace it.
        /// </summary>
        [Test]
        public void TemplateIsRewrittenWithTheOverrides()
        {
            ConsoleDriver.Main(new string[] { _template, "Name=x", "Environment.MachineName=box" });

            Assert.AreEqual(string.Empty, _error.ToString());
            // ReadAllLines shows the rewritten file indented by two spaces per level, so layout is
            // checked along with the values; "box" in place of the real machine name shows the
            // command-line value wins.
            Assert.AreEqual(new string[] { "<root>", "  <name>x</name>", "  <machine>box</machine>", "</root>" }, File.ReadAllLines(_template));
        }
    }
}

/*
 * Exception for malformed command-line input; the driver catches it and prints its message, then
 * the usage text.
 */
using System;

namespace ConfigManager.Console
{
    public class CommandLineArgsException : Exception
    {
        public CommandLineArgsException() : base() { }
        public CommandLineArgsException(string message) : base(message) { }
        public CommandLineArgsException(string message, Exception innerException) : base(message, innerException) { }
    }
}

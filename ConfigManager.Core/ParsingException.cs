/*
 * Raised by the parser for an instruction name it does not recognise.
 */
using System;


namespace ConfigManager.Core
{
	public class ParsingException : Exception
	{
		public ParsingException()
		{
		}

		public ParsingException(String message)
			: base(message)
		{
		}

		public ParsingException(String message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}

/*
 * Defines a serializable ApplicationException subclass that adds no fields, carrying only a
 * message and an optional inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Configurator.AndroidMobile.LfuLibrary
{
	[Serializable]
	public class OpenFirmwareFileException : ApplicationException
	{
		public OpenFirmwareFileException(string message) : base(message)
		{
		}

		public OpenFirmwareFileException()
		{
		}

		public OpenFirmwareFileException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Deserialization constructor that passes everything to the base class, so the
		/// [Serializable] attribute can rebuild the exception.
		/// </summary>
		protected OpenFirmwareFileException(
			SerializationInfo info,
			StreamingContext context) : base(info, context)
		{
		}
	}
}

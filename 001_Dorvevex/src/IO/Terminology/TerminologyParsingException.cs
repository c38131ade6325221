/*
 * Defines an exception type for terminology parsing failures that adds no state of its own; each
 * constructor passes its arguments unchanged to the base Exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using static System.String;

namespace Dorvevex.IO.Terminology
{
    [Serializable, SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors")]
    public class TerminologyParsingException : Exception
    {
        public TerminologyParsingException()
        {
        }

        public TerminologyParsingException(string message)
           : base(message)
        {
        }

        public TerminologyParsingException(string message, Exception e)
           : base(message, e)
        {
        }

        /// <summary>
        /// Deserialization constructor paired with the Serializable attribute, letting the base
        /// Exception restore its message and inner exception from SerializationInfo.
        /// </summary>
        protected TerminologyParsingException(SerializationInfo s, StreamingContext c)
           : base(s, c)
        {
        }
    }
}

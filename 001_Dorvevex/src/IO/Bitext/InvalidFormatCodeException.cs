/*
 * Defines a serializable exception type with the usual constructors: none, a message, or a message
 * plus an inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Dorvevex.IO.Bitext
{
    [Serializable()]
    public class InvalidFormatCodeException : Exception
    {
        public InvalidFormatCodeException()
        {
        }

        public InvalidFormatCodeException(string message) : base(message)
        {
        }

        public InvalidFormatCodeException(string message, Exception e) : base(message, e)
        {
        }

        /// <summary>
        /// Serialization uses this constructor to rebuild the exception; the base class restores
        /// the message and inner exception from the stored data.
        /// </summary>
        protected InvalidFormatCodeException(
            SerializationInfo s,
            StreamingContext c) : base(s, c)
        {
        }
    }
}

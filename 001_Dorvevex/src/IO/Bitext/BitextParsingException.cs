using System;
using System.Runtime.Serialization;


namespace Dorvevex.IO.Bitext
{
    /// <summary>
    /// Thrown when the bitext module throws an exception while parsing data.
    /// </summary>
    [Serializable]
    public class BitextParsingException
        : Exception
    {
        public BitextParsingException()
        {
        }


        public BitextParsingException(string message)
            : base(message)
        {
        }


        public BitextParsingException(string message, Exception e)
            : base(message, e)
        {
        }


        /// <summary>
        /// Required so this serializable exception can be rebuilt on deserialization, restoring its
        /// message and inner exception from the stored data.
        /// </summary>
        protected BitextParsingException(SerializationInfo s, StreamingContext c)
            : base(s, c)
        {
        }
    }
}

/*
 * Pairs a markup string with the character offset in plain text where it is inserted; codes sort
 * by offset alone, so two codes at one offset compare equal.
 */
using System;

namespace Dorvevex.IO.Bitext
{
    public class FormatCode : IComparable<FormatCode>
    {
		public int Position { get; private set; }
        public string Data { get; private set; }

        public FormatCode(int position, string data)
        {
            Position = position;
            Data = data;
        }

        public override string ToString()
        {
            return Data;
        }

        public int CompareTo(FormatCode other)
        {
            return Position.CompareTo(other.Position);
        }
    }
}

/*
 * Exception type for spotter errors that carries only a message.
 */
using System;

namespace Dorvevex.TranslationSpotting
{
    public class SpotterException : Exception
    {
	    public SpotterException (string message) : base(message){}
    }
}

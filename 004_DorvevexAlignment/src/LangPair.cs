/*
 * Holds a source and target Language as a pair that compares by value. A pair is built from
 * Language objects, from culture-name strings looked up in Languages.Ref, or from any
 * ILanguageVector. It also converts to and from a code that replaces each name's '-' with '_' and
 * joins the two names with '-'.
 */
using System;

using Dorvevex.Globalization;


namespace Dorvevex.Alignment
{
    public class LangPair : IEquatable<LangPair>, ILanguageVector
    {
        public Language Src { get; }
        public Language Tgt { get; }

        string ILanguageVector.SourceLanguage => Src.CultureName;
        string ILanguageVector.TargetLanguage => Tgt.CultureName;

        public LangPair( ILanguageVector v )
            : this( v.SourceLanguage, v.TargetLanguage )
        {
        }

        public LangPair( string src, string tgt )
            : this( Languages.Ref[src], Languages.Ref[tgt] )
        {
        }


        public LangPair( Language src, Language tgt )
        {
            Src = src;
            Tgt = tgt;
        }

        /// <summary>
        /// Splits at the first '-', so "en_US-de_DE" gives "en-US" and "de-DE". A code without '-'
        /// makes IndexOf return -1, and Substring then throws.
        /// </summary>
        public static LangPair FromCbPairCode( string cbPairCode )
        {
            var pos = cbPairCode.IndexOf( '-' );
            var src = cbPairCode.Substring( 0, pos ).Replace( '_', '-' );
            var tgt = cbPairCode.Substring( pos + 1 ).Replace( '_', '-' );

            return new LangPair( src, tgt );
        }

        public string ToCbPairCode()
        {
            return Src.CultureName.Replace( '-', '_' ) + "-" + Tgt.CultureName.Replace( '-', '_' );
        }

        public bool Equals( LangPair other )
        {
            return other != null && Src.Equals( other.Src ) && Tgt.Equals( other.Tgt );
        }

        public override int GetHashCode()
        {
            // XOR is symmetric, so a pair and its reverse hash alike, although Equals tells them
            // apart.
            return ( Src.GetHashCode() ^ Tgt.GetHashCode()).GetHashCode();
        }
    }
}

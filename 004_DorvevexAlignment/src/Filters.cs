/*
 * Defines the choices for filters applied to aligned segment pairs. Each enum has a NoFilter
 * default of zero and a None alias for it. Most of the enums are DataContract types with
 * EnumMember marks.
 */
using System;
using System.Runtime.Serialization;

namespace Dorvevex.Alignment
{
    [DataContract]
    public enum OneSideEmptyFilter
    {
        [EnumMember] NoFilter,
        /// <summary>
        /// None is an alias with the same value as NoFilter and carries no EnumMember mark.
        /// </summary>
        None = NoFilter,
        [EnumMember] NoText, // E.g. "100%" -> ""
        [EnumMember] NoAlphaNum, // E.g. "100%" -> "-"
        [EnumMember] NoAlpha, // E.g. "100%" -> "100%"
    }

    [DataContract]
    public enum SameTextFilter
    {
        [EnumMember] NoFilter,
        None = NoFilter,
        [EnumMember] Exact, // E.g. "100%" -> "100%"
        [EnumMember] NoCase, // E.g. "100%" -> "100%"
        [EnumMember] AlphaNum, // E.g. "100%" -> "100."
        [EnumMember] AlphaNumNoCase, // E.g. "100%" -> "100."
    }

    [DataContract]
    public enum RepeatSegmentFilter
    {
        [EnumMember] NoFilter,
        None = NoFilter,
        [EnumMember] Exact, // E.g. "100%" -> "100%"
        [EnumMember] NoCase, // E.g. "100%" -> "100%"
        [EnumMember] AlphaNum, // E.g. "100%" -> "100."
        [EnumMember] AlphaNumNoCase, // E.g. "100%" -> "100."
        [EnumMember] AlphaNoCase, // E.g. "100%" -> "."
    }

    [DataContract]
    public enum LengthDifferenceFilter
    {
        [EnumMember] NoFilter,
        None = NoFilter,

        [EnumMember] Small,// ~2X
        [EnumMember] Large,// ~9X
    }

    [DataContract]
    [Flags]
    public enum SegmentRatioFilter
    {
        [EnumMember] NoFilter = 0,
        None = NoFilter,
        [EnumMember] OneToTwo = 0x1,
        [EnumMember] OneToThree = 0x2,

        [EnumMember] TwoToOne = 0x4,
        [EnumMember] TwoToThree = 0x8,

        [EnumMember] ThreeToOne = 0x10,
        [EnumMember] ThreeToTwo = 0x20,

        /// <summary>
        /// Combines all six ratio bits into 0x3F.
        /// </summary>
        [EnumMember] AllExceptOneToOne = OneToTwo | OneToThree | TwoToOne | TwoToThree | ThreeToOne | ThreeToTwo
    }

    /// <summary>
    /// Members after NoFilter take the implicit values 1 to 5 in the order shown, so reordering
    /// them changes the stored numbers.
    /// </summary>
    public enum SegmentScoreFilter
    {
        [EnumMember] NoFilter = 0,
        None = NoFilter,
        [EnumMember] Above40,
        [EnumMember] Above55,
        [EnumMember] Above70,
        [EnumMember] Perfect,
        [EnumMember] Custom
    }

    public enum RatioDifferenceFilter
    {
        [EnumMember] NoFilter = 0,
        None = NoFilter,
        [EnumMember] AtLeastThree, // .33..3
        [EnumMember] AtLeastTwo, // .5..2
        [EnumMember] AtLeastOne, // 1..1
    }
}

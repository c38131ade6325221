/*
 * Describes one alignment job's data: the names and paths of the source, target and bitext files,
 * their languages, property maps, last-write times, and the IAlignment it belongs to.
 */
using System;
using System.Collections.Generic;

using Dorvevex;
using Dorvevex.Globalization;
using Dorvevex.Text.Segmentation;


namespace Dorvevex.Alignment
{
    public interface IAlignmentData
    {
        string SourceName { get; }
        string TargetName { get; }
        string BitextName { get; }
        string SourcePath { get; }
        string TargetPath { get; }
        string BitextPath { get; }
        Language SourceLang { get; }
        Language TargetLang { get; }
        /// <summary>
        /// Unlike the names and paths, the property maps and last-write times have setters, so they
        /// can be filled in after the object exists.
        /// </summary>
        IReadOnlyDictionary<string, string> SourceProperties { get; set; }
        IReadOnlyDictionary<string, string> TargetProperties { get; set; }
        DateTime SrcLastWrite { get; set; }
        DateTime TgtLastWrite { get; set; }
        IAlignment Alignment { get;}
    }


}

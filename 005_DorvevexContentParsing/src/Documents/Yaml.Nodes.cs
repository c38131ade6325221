using System;
using System.Collections.Generic;
using YamlDotNet.RepresentationModel;

namespace Dorvevex.ContentParsing.Documents
{
    static partial class Yaml
    {
        /// <summary>
        /// Hands on every scalar with text, in document order: the values of mappings (not their
        /// keys) and the items of sequences, at any depth. Extraction, the user document and
        /// reinsertion all count scalars in this order.
        /// </summary>
        private static void ParseYamlNodes(IEnumerable<YamlNode> nodes, Action<YamlScalarNode> handleScalar)
        {
            foreach (var node in nodes)
            {
                if (node is YamlScalarNode scalar)
                {
                    if (!string.IsNullOrWhiteSpace(scalar.Value))
                        handleScalar(scalar);
                }
                else if (node is YamlMappingNode mapping)
                    ParseYamlNodes(mapping.Children.Values, handleScalar);
                else if (node is YamlSequenceNode sequence)
                    ParseYamlNodes(sequence.Children, handleScalar);
            }
        }
    }
}

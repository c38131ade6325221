/*
 * Holds an Id, a PIDs list, and Data text settable only within this assembly.
 */
using System.Collections.Generic;
namespace Dorvevex.LogiTrans2
{
    public class Block
    {
        public string Id { get; set; }
        public string Data { get; internal set; }
        public IReadOnlyList<int> PIDs { get; set; }
    }
}

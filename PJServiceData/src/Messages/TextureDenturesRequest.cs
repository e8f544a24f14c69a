/*
 * Pairs a set of STL paths with one texture file path.
 */
using System.Collections.Generic;

namespace PJService.Data.Messages
{
    public class TextureDenturesRequest
    {
        public IEnumerable<string> StlPaths { get; set; }
        public string TexturePath { get; set; }

    }
}

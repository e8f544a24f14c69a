/*
 * Carries a CMYK color as a sequence of unsigned 16-bit channel values.
 */
using System.Collections.Generic;

namespace PJService.Data
{
    public class CMYKColorResult
    {
        public IEnumerable<ushort> CMYKColor { get; set; }
    }
}

/*
 * Read-only view of one variable: an int id plus min, max, value and a values array, all held as
 * strings.
 */
using ProtoBuf;

namespace Telnedex.Model
{
    /// <summary>
    /// VarValue.
    /// </summary>
    public interface VarValue
    {
        int id { get; }
        string min { get; }
        string max { get; }        
        string value { get; }
        string[] values { get; }
    }

} /* namespace Telnedex.Model */

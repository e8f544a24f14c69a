/*
 * Top-level parameter object that adds a Validate call to IParameter.
 */
using Newtonsoft.Json;
using Peldenor.Types.Parameter;

namespace Peldenor.Types.Interfaces
{
    public interface IParameterRoot : IParameter
    {
        void Validate();
    }
}

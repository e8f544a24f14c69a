/*
 * Returns the running assembly's version number as text, through the IAssemblyUtil interface.
 */
using System.Reflection;

namespace Gatherer.Facade
{
    public class AssemblyUtil : IAssemblyUtil
    {
        public string GetVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}

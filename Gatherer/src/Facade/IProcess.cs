/*
 * Declares a check by process name and two StartProcess overloads returning bool.
 */
namespace Gatherer.Facade {
    public interface IProcess {
        bool Exists(string processName);
        bool StartProcess(string path);
        bool StartProcess(string path, string arguments);
    }
}

/*
 * Declares scheduling of a TimerCallback after a due time given as long.
 */
using System.Threading;

namespace Gatherer.Facade {
    public interface IThreading {
        void Schedule(TimerCallback action, long dueTime);
    }
}

/*
 * Supplies the current time and a minimum DateTime through an interface.
 */
using System;

namespace JobManager.SlicerWrapper.Utils {
    public interface IClock {
        DateTime Now { get; }

        DateTime MinValue { get; }
    }
}

/*
 * Contract whose one method returns a sequence of file strings to gather.
 */
using System.Collections.Generic;

namespace JobManager.SlicerWrapper.Utils.EmbeddedFiles.GatheringStrategies {
    public interface IGatheringStrategy {
        IEnumerable<string> GetFiles();
    }
}

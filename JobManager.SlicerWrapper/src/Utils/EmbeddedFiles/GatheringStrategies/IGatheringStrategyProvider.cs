/*
 * Contract that picks a gathering strategy from a path, a maximum file count and a last-write
 * time.
 */
using System;

namespace JobManager.SlicerWrapper.Utils.EmbeddedFiles.GatheringStrategies {
    public interface IGatheringStrategyProvider {
        IGatheringStrategy GetGatheringStrategy(string path, int maxFileCount, DateTime lastWriteTimeThreshold);
    }
}

using Xunit;

// Two classes loading Telnedex at once can crash Mono's class loader, so the classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Telnedex.Tests
{
    public class CmbTowerHeightNameTests
    {
        [Fact]
        public void ALastSwapTowerHeightSavedByItsNameParsesBackToLastSwap()
        {
            var saved = CmbTowerHeight.LastSwap.Name();

            Assert.Equal(CmbTowerHeight.LastSwap, CmbTowerHeightExtensions.HeightFromName(saved));
        }
    }
}

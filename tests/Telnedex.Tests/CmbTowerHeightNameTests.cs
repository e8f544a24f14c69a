using Xunit;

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

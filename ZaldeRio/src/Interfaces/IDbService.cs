/*
 * Declares access to stored user assets: an official set, per-user sets, a merged view, saving,
 * and a flag for readiness.
 */
namespace ZaldeRio.Interfaces
{
    using ZaldeRio.DAL;
    public interface IDbService
    {
        bool IsDataReady { get; }

        UserAssets OfficialAssets { get; }

        UserAssets GetUserAssets(string userId);

        UserAssets GetMergedUserAssets(string userId);

        void SaveChanges(string userId, UserAssets userAssets);

        bool TryGetValue(string userId, out UserAssets userAssets);
    }
}

namespace ZaldeRio.DAL
{
    public enum DefaultType { Material, PrintEnvelope, PrintProfile, SupportProfile, PrintSetup, CureUnit }
}

/*
 * Contract for caching objects by eCachedDataType and reading them back typed, directly or through
 * an out parameter.
 */
using Common.Data.Enums;

namespace JobManager.Logic.Utils
{
    public interface ICacheDataManager
    {
        bool AddOrUpdateData(eCachedDataType type, object data);
        void Dispose();
        T GetData<T>(eCachedDataType type) where T : class;
        bool GetData<T>(eCachedDataType type, out T data, bool writeFailureToLog = true) where T : class;
    }
}

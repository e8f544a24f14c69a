// Stands in for Firebase.Storage (FirebaseStorage.net): the bucket is a folder on this machine.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Firebase.Storage
{
    public class FirebaseStorageOptions
    {
        public Func<Task<string>> AuthTokenAsyncFactory { get; set; }

        public bool ThrowOnCancel { get; set; }

        public TimeSpan HttpClientTimeout { get; set; } = TimeSpan.FromSeconds(100);
    }

    /// <summary>
    /// The bucket names a folder: a file URI or a rooted path is used as it is; any other name is a
    /// folder of that name under the user's local application data, in "FirebaseStorage".
    /// </summary>
    public class FirebaseStorage
    {
        public FirebaseStorage(string storageBucket, FirebaseStorageOptions options = null)
        {
            StorageBucket = storageBucket;
            Options = options ?? new FirebaseStorageOptions();
        }

        public string StorageBucket { get; }

        public FirebaseStorageOptions Options { get; }

        public FirebaseStorageReference Child(string childRoot)
        {
            return new FirebaseStorageReference(this, childRoot);
        }

        internal string BucketFolder()
        {
            if (Uri.TryCreate(StorageBucket, UriKind.Absolute, out var uri) && uri.IsFile)
            {
                return uri.LocalPath;
            }

            if (Path.IsPathRooted(StorageBucket))
            {
                return StorageBucket;
            }

            var name = string.Join("_", StorageBucket.Split(Path.GetInvalidFileNameChars()));
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FirebaseStorage", name);
        }
    }
}

// Stands in for Firebase.Storage (FirebaseStorage.net): a path of children inside the bucket folder.
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Firebase.Storage
{
    public class FirebaseStorageReference
    {
        private readonly FirebaseStorage storage;
        private readonly List<string> children;

        internal FirebaseStorageReference(FirebaseStorage storage, string childRoot)
            : this(storage, new List<string> { childRoot })
        {
        }

        private FirebaseStorageReference(FirebaseStorage storage, List<string> children)
        {
            this.storage = storage;
            this.children = children;
        }

        public FirebaseStorageReference Child(string name)
        {
            return new FirebaseStorageReference(storage, new List<string>(children) { name });
        }

        /// <summary>
        /// Copies the stream to the bucket folder; the task yields the stored file's URI.
        /// </summary>
        public FirebaseStorageTask PutAsync(Stream stream, CancellationToken cancellationToken = default(CancellationToken), string mimeType = null)
        {
            var target = Path.Combine(storage.BucketFolder(), Path.Combine(children.ToArray()));
            return new FirebaseStorageTask(storage.Options, target, stream, cancellationToken);
        }
    }
}

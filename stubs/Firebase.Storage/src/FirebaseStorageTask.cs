// Stands in for Firebase.Storage (FirebaseStorage.net): an upload in progress, awaitable for the download link.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Firebase.Storage
{
    public class FirebaseStorageTask
    {
        private const int ChunkSize = 512 * 1024;

        internal FirebaseStorageTask(FirebaseStorageOptions options, string target, Stream stream, CancellationToken cancellationToken)
        {
            Progress = new Progress<FirebaseStorageProgress>();
            TargetTask = Task.Run(() => Upload(options, target, stream, cancellationToken));
        }

        public Progress<FirebaseStorageProgress> Progress { get; }

        public Task<string> TargetTask { get; }

        public TaskAwaiter<string> GetAwaiter()
        {
            return TargetTask.GetAwaiter();
        }

        /// <summary>
        /// This stub never uses HttpClientTimeout, which the library applies to its HTTP client;
        /// the auth token is only checked for presence and is never sent.
        /// </summary>
        private async Task<string> Upload(FirebaseStorageOptions options, string target, Stream stream, CancellationToken cancellationToken)
        {
            var token = options.AuthTokenAsyncFactory == null ? null : await options.AuthTokenAsyncFactory().ConfigureAwait(false);
            if (options.AuthTokenAsyncFactory != null && string.IsNullOrEmpty(token))
            {
                throw new UnauthorizedAccessException("No auth token for the storage bucket.");
            }

            Directory.CreateDirectory(Path.GetDirectoryName(target));
            var length = stream.CanSeek ? stream.Length - stream.Position : 0;
            var buffer = new byte[ChunkSize];
            long position = 0;
            using (var output = File.Create(target))
            {
                int read;
                while ((read = await stream.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        if (options.ThrowOnCancel)
                        {
                            cancellationToken.ThrowIfCancellationRequested();
                        }

                        return null;
                    }

                    await output.WriteAsync(buffer, 0, read).ConfigureAwait(false);
                    position += read;
                    ((IProgress<FirebaseStorageProgress>)Progress).Report(new FirebaseStorageProgress(position, Math.Max(length, position)));
                }
            }

            // This gives a file URI to the local copy, whereas the library gives the storage
            // service's download URL.
            return new Uri(target).AbsoluteUri;
        }
    }

    public class FirebaseStorageProgress
    {
        public FirebaseStorageProgress(long position, long length)
        {
            Position = position;
            Length = length;
            Percentage = length == 0 ? 100 : (int)(position * 100 / length);
        }

        public long Position { get; }

        public long Length { get; }

        public int Percentage { get; }
    }
}

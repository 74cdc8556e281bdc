// Stand-in for the FirebaseStorage.net package (namespace Firebase.Storage): the file store.
// An upload copies the stream to QUAVOFEN_FILES (default $HOME/.quavofen/files) under its
// child path and answers the stored file's file:// URI as its download URL.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Firebase.Storage
{
    /// <summary>
    /// The store of one bucket.
    /// </summary>
    public class FirebaseStorage
    {
        public FirebaseStorage(string storageBucket)
        {
        }

        public FirebaseStorageReference Child(string childRoot)
        {
            return new FirebaseStorageReference(childRoot);
        }
    }

    /// <summary>
    /// A path in the store, to go further down or to upload to.
    /// </summary>
    public class FirebaseStorageReference
    {
        private readonly string path;

        internal FirebaseStorageReference(string path)
        {
            this.path = path;
        }

        public FirebaseStorageReference Child(string name)
        {
            return new FirebaseStorageReference(path + "/" + name);
        }

        /// <summary>
        /// Stores the stream's bytes at this path; yields the stored file's URL.
        /// </summary>
        public async Task<string> PutAsync(Stream stream)
        {
            string root = Environment.GetEnvironmentVariable("QUAVOFEN_FILES");
            if (string.IsNullOrEmpty(root))
            {
                string home = Environment.GetEnvironmentVariable("HOME")
                    ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                root = Path.Combine(home, ".quavofen", "files");
            }
            string target = Path.GetFullPath(Path.Combine(root, path.TrimStart('/')));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            using (FileStream file = File.Create(target))
            {
                await stream.CopyToAsync(file).ConfigureAwait(false);
            }
            return new Uri(target).AbsoluteUri;
        }
    }
}

// Stand-in for the Plugin.Media package (Xam.Plugin.Media): the photo picker. A pick prints
// one line asking for a photo and completes when the device stand-in hands over a file
// (its `photo PATH` command) through CrossMedia.GivePhoto; an empty path cancels the pick.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    /// <summary>
    /// Gives the device's photo picker, and takes the photo the user picks.
    /// </summary>
    public static class CrossMedia
    {
        private static readonly PhotoPicker current = new PhotoPicker();

        public static IMedia Current
        {
            get { return current; }
        }

        /// <summary>
        /// The device's hook: the user picked the file at path (null or empty: cancelled).
        /// Answers the open pick, or the next one when none is open.
        /// </summary>
        public static void GivePhoto(string path)
        {
            current.Give(path);
        }

        /// <summary>
        /// A picker waiting for the user's answer.
        /// </summary>
        private sealed class PhotoPicker : IMedia
        {
            private readonly object gate = new object();
            private TaskCompletionSource<MediaFile> pending;
            private bool hasAnswer;
            private MediaFile answer;

            public bool IsPickPhotoSupported
            {
                get { return true; }
            }

            public Task<bool> Initialize()
            {
                return Task.FromResult(true);
            }

            public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
            {
                lock (gate)
                {
                    if (hasAnswer)
                    {
                        hasAnswer = false;
                        return Task.FromResult(answer);
                    }
                    pending?.TrySetResult(null);
                    pending = new TaskCompletionSource<MediaFile>(TaskCreationOptions.RunContinuationsAsynchronously);
                    Console.WriteLine("[photos] pick a photo: type photo PATH");
                    return pending.Task;
                }
            }

            public void Give(string path)
            {
                MediaFile file = null;
                if (!string.IsNullOrEmpty(path))
                {
                    string fullPath = Path.GetFullPath(path);
                    if (!File.Exists(fullPath))
                    {
                        Console.WriteLine("[photos] no such file: " + path);
                        return;
                    }
                    file = new MediaFile(fullPath);
                }
                lock (gate)
                {
                    if (pending != null)
                    {
                        TaskCompletionSource<MediaFile> waiting = pending;
                        pending = null;
                        waiting.TrySetResult(file);
                    }
                    else
                    {
                        hasAnswer = true;
                        answer = file;
                    }
                }
            }
        }
    }
}

// Stand-in for Xam.Plugin.Media (the phone camera). There is no camera: a photo is a blank image,
// written as the options name it under the data folder (FOODSAFETY_DATA, else ./data). A caller
// may say the camera is missing, or that the user closes it without a photo.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaImplementation();
    }

    public class MediaImplementation : IMedia
    {
        // A 1 x 1 white PNG.
        private static readonly byte[] BlankImage = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");

        private bool _initialized;

        private static string DataFolder =>
            Environment.GetEnvironmentVariable("FOODSAFETY_DATA") is string folder && folder.Length > 0 ? folder : "data";

        public bool HasCamera { get; set; } = true;

        /// <summary>When true the next photo is cancelled: the user closes the camera.</summary>
        public bool CancelNextPhoto { get; set; }

        public bool IsCameraAvailable => _initialized && HasCamera;

        public bool IsTakePhotoSupported => _initialized && HasCamera;

        public Task<bool> Initialize()
        {
            _initialized = true;
            return Task.FromResult(true);
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            if (!IsCameraAvailable)
                throw new NotSupportedException("No camera available.");
            if (CancelNextPhoto)
            {
                CancelNextPhoto = false;
                return Task.FromResult<MediaFile>(null);
            }

            var invalid = Path.GetInvalidFileNameChars();
            var name = new string((options?.Name ?? "photo.jpg").Select(c => invalid.Contains(c) ? '-' : c).ToArray());
            var folder = Path.Combine(DataFolder, "Pictures", options?.Directory ?? string.Empty);
            Directory.CreateDirectory(folder);
            var path = Path.GetFullPath(Path.Combine(folder, name));
            File.WriteAllBytes(path, BlankImage);
            Console.WriteLine("[Camera] photo " + path);
            return Task.FromResult(new MediaFile(path));
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Small,
        Medium,
        Large,
        Full
    }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
        public PhotoSize PhotoSize { get; set; }
    }

    public interface IMedia
    {
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        Task<bool> Initialize();
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);

        public void Dispose()
        {
        }
    }
}

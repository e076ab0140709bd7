// Stand-in for Mono.Android: the Android types that the app, its head and the company library call,
// backed by the text device (TextDevice) instead of a phone. Written from the callers; no drawing.
using System;
using System.IO;
using Android.StandIn;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public string Label { get; set; }
    }

    public enum Result { Canceled = 0, Ok = -1 }

    public class Activity : Content.Context
    {
        protected virtual void OnCreate(OS.Bundle savedInstanceState)
        {
        }

        public virtual void OnLowMemory()
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Content.Intent data)
        {
        }

        public void StartActivityForResult(Content.Intent intent, int requestCode)
        {
            TextDevice.Current.StartActivityForResult(intent, (result, data) => OnActivityResult(requestCode, result, data));
        }

        internal void Create(OS.Bundle bundle) => OnCreate(bundle);
    }

    public static class Application
    {
        public static Content.Context Context => TextDevice.Current.Context;
    }
}

namespace Android.Content
{
    public class Context
    {
        public const string FingerprintService = "fingerprint";

        public Java.IO.File FilesDir => new Java.IO.File(TextDevice.Current.FilesFolder);
        public string PackageName => TextDevice.Current.Manifest.PackageName;
        public PM.PackageManager PackageManager { get; } = new PM.PackageManager();
        public ContentResolver ContentResolver { get; } = new ContentResolver();

        /// <summary>
        /// This stub gives a FingerprintManager only for "fingerprint" and null for any other name,
        /// whereas Android returns its other system services too.
        /// </summary>
        public object GetSystemService(string name) =>
            name == FingerprintService ? new Hardware.Fingerprints.FingerprintManager() : null;
    }

    public class ContentResolver
    {
        public Stream OpenInputStream(Net.Uri uri) => File.OpenRead(uri.Path);
    }

    public class Intent
    {
        public const string ActionPick = "android.intent.action.PICK";

        public Intent(string action = null)
        {
            Action = action;
        }

        public string Action { get; }
        public string Type { get; private set; }
        public Net.Uri Data { get; set; }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }
    }
}

namespace Android.Content.PM
{
    public class PackageInfo
    {
        public string VersionName { get; set; }
    }

    public class PackageManager
    {
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            var manifest = TextDevice.Current.Manifest;
            // An unknown package name throws InvalidOperationException in this stub, where Android
            // throws PackageManager.NameNotFoundException.
            if (packageName != manifest.PackageName)
            {
                throw new InvalidOperationException($"Package {packageName} is not installed");
            }

            return new PackageInfo { VersionName = manifest.VersionName };
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        Uri(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public static Uri FromFile(Java.IO.File file) => new Uri(file.AbsolutePath);
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    public static class Build
    {
        /// <summary>
        /// These are fixed values in this stub; on Android, Build reports the running device's
        /// maker, model and release.
        /// </summary>
        public static string Manufacturer => "Pelrevik";
        public static string Model => "Text Device";

        public static class VERSION
        {
            public static string Release => "8.1.0";
        }
    }

    public class CancellationSignal
    {
        internal event Action Canceled;

        public void Cancel() => Canceled?.Invoke();
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            public static string GetString(Content.ContentResolver resolver, string name) =>
                name == AndroidId ? TextDevice.Current.AndroidId : null;
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Info(string tag, string message) => TextDevice.Current.Log("I", tag, message);
        public static int Error(string tag, string message) => TextDevice.Current.Log("E", tag, message);
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast
    {
        readonly string _text;

        Toast(string text)
        {
            _text = text;
        }

        /// <summary>
        /// This stub ignores the context and the duration, which Android uses to show the toast.
        /// </summary>
        public static Toast MakeText(Content.Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => TextDevice.Current.ShowToast(_text);
    }
}

namespace Android.Graphics
{
    /// <summary>A decoded image, held for its size; the device never draws it.</summary>
    public class Bitmap
    {
        internal Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }

        /// <summary>
        /// This stub returns an empty bitmap of the requested size and ignores both the source and
        /// filter. Android scales the source's pixels into the new bitmap.
        /// </summary>
        public static Bitmap CreateScaledBitmap(Bitmap source, int width, int height, bool filter) => new Bitmap(width, height);
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeStream(Stream stream)
        {
            using (var image = SkiaSharp.SKBitmap.Decode(stream))
                return image == null ? null : new Bitmap(image.Width, image.Height);
        }
    }
}

namespace Android.Hardware.Fingerprints
{
    /// <summary>The device's fingerprint sensor: one finger is enrolled.</summary>
    public class FingerprintManager
    {
        /// <summary>
        /// Both are always true in this stub; Android reports whether a sensor exists and whether
        /// any fingers are enrolled.
        /// </summary>
        public bool IsHardwareDetected => true;
        public bool HasEnrolledFingerprints => true;

        public void Authenticate(object crypto, OS.CancellationSignal cancel, int flags, AuthenticationCallback callback, object handler)
        {
            TextDevice.Current.ListenForFinger(callback, cancel);
        }

        public class AuthenticationResult
        {
        }

        public abstract class AuthenticationCallback
        {
            public virtual void OnAuthenticationSucceeded(AuthenticationResult result)
            {
            }

            public virtual void OnAuthenticationFailed()
            {
            }

            public virtual void OnAuthenticationError(int errMsgId, string errString)
            {
            }
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }
        public bool IsApplication { get; set; }
    }
}

namespace Java.IO
{
    public class File
    {
        public File(string path)
        {
            AbsolutePath = Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }
    }
}

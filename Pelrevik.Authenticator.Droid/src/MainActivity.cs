/*
 * Android entry activity that starts Xamarin.Forms, the dialog and Insights libraries and the
 * shared helper services, registers the app's platform service, then loads the shared App. It also
 * turns a gallery pick into a task: PickImageAsync starts the pick activity, and OnActivityResult
 * completes the pending task with the chosen picture's stream or null.
 */
using System.IO;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.OS;
using Pelrevik.Authenticator.Droid.Services;
using Pelrevik.Authenticator.Services;
using Pelrevik.Xam.Library;
using Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Pelrevik.Authenticator.Droid
{
    [Activity(Label = "Pelrevik Authenticator", MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        private const int PickImageRequestCode = 1000;

        /// <summary>
        /// Pending gallery pick; each PickImageAsync call replaces it, and OnActivityResult
        /// completes whichever one is current.
        /// </summary>
        private TaskCompletionSource<Stream> _pickImage;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Forms.Init(this, bundle);
            UserDialogs.Init(this);
            Insights.Initialize(App.XamarinInsightApiKey, this);

            InitializeHelper.SetCurrentActivityResolver(() => this);
            InitializeHelper.InitializeAllServicesExcludingSpecified();
            InitializeHelper.InitializeAllRendererExcludingSpecified();
            // Registered before LoadApplication, so the service already exists when the App is
            // built on the next line.
            DependencyService.RegisterSingleton<IAppSpecificService>(new AppSpecificServiceImplementation(this));

            LoadApplication(new App(new AndroidInitializer()));
        }

        public override void OnLowMemory()
        {
            base.OnLowMemory();
            // Passes the system's low-memory signal on to the shared App.
            App.Instance.ReceivedMemoryWarning();
        }

        /// <summary>
        /// Opens the gallery; the task ends with the picked picture, or null when none is picked.
        /// </summary>
        internal Task<Stream> PickImageAsync()
        {
            _pickImage = new TaskCompletionSource<Stream>();
            StartActivityForResult(new Intent(Intent.ActionPick).SetType("image/*"), PickImageRequestCode);
            return _pickImage.Task;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == PickImageRequestCode)
            {
                // A cancelled pick or a result without data gives null; otherwise the caller gets
                // an open content stream and must dispose it. TrySetResult leaves an already
                // completed task untouched.
                _pickImage?.TrySetResult(resultCode == Result.Ok && data?.Data != null ? ContentResolver.OpenInputStream(data.Data) : null);
            }
        }
    }
}

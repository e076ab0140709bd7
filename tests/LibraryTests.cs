/*
 * Checks the shared library's Android start-up pieces on the text device: service and renderer
 * registration through InitializeHelper, the current-activity resolver, and the crypto, exception
 * and secure-storage services. xUnit runs the constructor before each fact; it starts the device,
 * initializes Forms and empties DependencyService's private registration tables by reflection, so
 * every fact begins with nothing registered. Private members such as GetCurrentActivity and each
 * renderer's IsInitialized are also reached by reflection, so renaming them breaks these tests,
 * not the build.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Pelrevik.Xam.Library;
using Pelrevik.Xam.Library.Controls;
using Pelrevik.Xam.Library.Droid.Renderers;
using Pelrevik.Xam.Library.Droid.Services;
using Pelrevik.Xam.Library.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace Pelrevik.Tests
{
    public class LibraryTests
    {
        public LibraryTests()
        {
            Phone.StartDevice();
            Forms.Init(null, null);
            // Nothing is registered yet, as in a new process.
            Func<string, object> registered = name => typeof(DependencyService).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            ((IDictionary)registered("DependencyImplementations")).Clear();
            ((IList)registered("DependencyTypes")).Clear();
        }

        [Fact]
        public void AllServicesButTheExcludedOnesAreRegistered()
        {
            // Excluding the share implementation must leave IShareService unregistered while every
            // other service resolves.
            InitializeHelper.InitializeAllServicesExcludingSpecified(new[] { typeof(ShareServiceImplementation) });

            Assert.Null(DependencyService.Get<IShareService>());
            Assert.IsType<CryptoServiceImplementation>(DependencyService.Get<ICryptoService>());
            foreach (var service in new[] { typeof(IBiometricsService), typeof(ICompressorService), typeof(IDeviceSpecificService), typeof(IEmailService),
                typeof(IExceptionEnlightenmentService), typeof(IFileStorageService), typeof(IHardwareAuthenticationService), typeof(IPlatformLoggerFactory),
                typeof(IPlatformLogger), typeof(ISecureStorageService), typeof(ISettingsService), typeof(ITextToSpeechService) })
            {
                // DependencyService.Get<T> is generic, so a closed method is built for each type
                // by reflection; GlobalInstance asks for the shared instance rather than a new
                // one.
                var get = typeof(DependencyService).GetMethod("Get").MakeGenericMethod(service);
                Assert.IsAssignableFrom(service, get.Invoke(null, new object[] { DependencyFetchTarget.GlobalInstance }));
            }
        }

        [Fact]
        public void AServiceOutsideTheTableIsRefused()
        {
            // Only the types in InitializeHelper's table are accepted; string is not one of them,
            // and the error is a plain Exception with exactly this message.
            var error = Assert.Throws<Exception>(() => InitializeHelper.InitializeSpecifiedServices(new[] { typeof(string) }));
            Assert.Equal("Invalid Service String specified for initialization", error.Message);
        }

        [Fact]
        public void EveryRendererIsRegisteredForItsControl()
        {
            InitializeHelper.InitializeAllRendererExcludingSpecified();

            // NavigationPage and TextCell are Forms' own types, yet they must map to the library's
            // renderers too, so those renderers replace the defaults.
            var expected = new (Type Control, Type Renderer)[] {
                (typeof(ColorProgressBar), typeof(ColorProgressBarRenderer)), (typeof(ExtendedButton), typeof(ExtendedButtonRenderer)),
                (typeof(ExtendedEditor), typeof(ExtendedEditorRenderer)), (typeof(ExtendedEntry), typeof(ExtendedEntryRenderer)),
                (typeof(ExtendedFrame), typeof(ExtendedFrameRenderer)), (typeof(ExtendedLabel), typeof(ExtendedLabelRenderer)),
                (typeof(ExtendedTabbedPage), typeof(ExtendedTabbedRenderer)), (typeof(ExtendedViewCell), typeof(ExtendedViewCellRenderer)),
                (typeof(ExtendedWebView), typeof(ExtendedWebViewRenderer)), (typeof(Hyperlink), typeof(HyperlinkRenderer)),
                (typeof(Pelrevik.Xam.Library.Controls.ImageButton), typeof(ImageButtonRenderer)), (typeof(PullToRefreshLayout), typeof(PullToRefreshLayoutRenderer)),
                (typeof(SegmentedControl), typeof(SegmentedControlRenderer)), (typeof(NavigationPage), typeof(ExtendedNavigationRenderer)),
                (typeof(TextCell), typeof(ExtendedTextCellRenderer)) };
            foreach (var (control, renderer) in expected)
            {
                // Each control must map to exactly this renderer in the Forms registrar, and that
                // renderer's private static IsInitialized must read true after the call.
                Assert.Equal(renderer, Registrar.Registered.GetHandlerType(control));
                Assert.True((bool)renderer.GetProperty("IsInitialized", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
            }
        }

        [Fact]
        public void TheCurrentActivityNeedsAResolver()
        {
            // GetCurrentActivity is private, so it is called by reflection, which wraps anything
            // it throws in a TargetInvocationException.
            var getCurrentActivity = typeof(InitializeHelper).GetMethod("GetCurrentActivity", BindingFlags.NonPublic | BindingFlags.Static);
            InitializeHelper.SetCurrentActivityResolver(null);
            var error = Assert.Throws<TargetInvocationException>(() => getCurrentActivity.Invoke(null, null)).InnerException;
            // StartsWith leaves room for further text after this opening sentence of the message.
            Assert.StartsWith("Resolver for the current activity is not set.", error.Message);

            var activity = new Android.App.Activity();
            InitializeHelper.SetCurrentActivityResolver(() => activity);
            // The resolver's result is returned as is: the very same activity instance.
            Assert.Same(activity, getCurrentActivity.Invoke(null, null));
        }

        [Fact]
        public void CryptoServiceHashesAndEncrypts()
        {
            var crypto = new CryptoServiceImplementation();
            const string fox = "The quick brown fox jumps over the lazy dog";

            // The expected value has 40 lower-case hex digits, a 20-byte digest; the string
            // overload must return it as lower-case hex and the byte overload as the same bytes.
            Assert.Equal("de7c9b85b8b78aa6bc8a7a36f70a90701c9db4d9", crypto.ComputeHmacShaHash("key", fox));
            Assert.Equal(Convert.FromHexString("de7c9b85b8b78aa6bc8a7a36f70a90701c9db4d9"),
                crypto.ComputeHmacShaHash(System.Text.Encoding.UTF8.GetBytes("key"), System.Text.Encoding.UTF8.GetBytes(fox)));

            // Encryption must change the text and round-trip with the same phrase.
            var encrypted = crypto.EncryptStringAes(fox, "phrase");
            Assert.NotEqual(fox, encrypted);
            Assert.Equal(fox, crypto.DecryptStringAes(encrypted, "phrase"));
            // An empty cipher text or an empty phrase decrypts to an empty string instead of
            // throwing.
            Assert.Equal("", crypto.DecryptStringAes("", "phrase"));
            Assert.Equal("", crypto.DecryptStringAes(encrypted, ""));
        }

        [Fact]
        public void RethrowKeepsTheOriginalStackTrace()
        {
            Exception caught = null;
            // The exception is thrown and caught first so that it carries a stack trace reaching
            // into ThrowDeep.
            try
            {
                ThrowDeep();
            }
            catch (Exception ex)
            {
                caught = ex;
            }

            // PrepareForRethrow must throw the same exception type, with ThrowDeep still named in
            // its trace.
            var rethrown = Assert.Throws<InvalidOperationException>(() => new ExceptionEnlightenmentServiceImplementation().PrepareForRethrow(caught));
            Assert.Contains(nameof(ThrowDeep), rethrown.StackTrace);
        }

        /// <summary>
        /// A separate method, so that its name appears in the captured trace.
        /// </summary>
        static void ThrowDeep() => throw new InvalidOperationException("deep");

        [Fact]
        public void SecureStorageKeepsValuesEncryptedOnTheDevice()
        {
            // Crypto is set up before the storage is created; the fact then checks that a missing
            // key reads as null and that a stored value reads back as set.
            CryptoServiceImplementation.Initialize();
            var storage = new SecureStorageServiceImplementation();

            Assert.Null(storage.GetValue("secret"));
            storage.SetValue("secret", "JBFHX9CSUMMI2IFV");

            Assert.Equal("JBFHX9CSUMMI2IFV", storage.GetValue("secret"));
            // The value is kept in secret.secure under the app's files folder, and that file's
            // text must not contain the plain value.
            Assert.DoesNotContain("JBFHX9CSUMMI2IFV", File.ReadAllText(Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "secret.secure")));
        }
    }
}

/*
 * Startup entry point for the library on Android: it registers service implementations with
 * DependencyService and custom renderers with the Xamarin.Forms registrar, and holds process-wide
 * settings. Two tables map each implementation type to its interface and each renderer type to the
 * control it draws; callers choose entries by implementation or renderer type, either all minus an
 * exclusion list or only a given list. Services start through each implementation's Initialize
 * method, renderers through reflection into Xamarin.Forms internals, with a RegisterAll fallback
 * when no Registered.Register method is found. SetCurrentActivityResolver must be called before
 * any code reaches GetCurrentActivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Android.App;

using Pelrevik.Xam.Library.Controls;
using Pelrevik.Xam.Library.Droid.Renderers;
using Pelrevik.Xam.Library.Droid.Services;
using Pelrevik.Xam.Library.Helpers;
using Pelrevik.Xam.Library.Services;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Pelrevik.Xam.Library.Services.NullImplementations;

namespace Pelrevik.Xam.Library
{
    public static class InitializeHelper
    {
        /// <summary>
        /// Set at startup; GetCurrentActivity throws while it is null.
        /// </summary>
        static Func<Activity> _activityResolver;
        static bool _fingerprintDialogEnabled = true;

        /// <summary>
        /// Keys are implementation types and values the interface each provides; InitService
        /// accepts only types present as keys.
        /// </summary>
        static readonly IDictionary<Type, Type> _availableServicesDetails = new Dictionary<Type, Type> {
            { typeof(BiometricsServiceImplementation), typeof(IBiometricsService) },
            { typeof(NullCompressorServiceImplementation), typeof(ICompressorService) },
            { typeof(CryptoServiceImplementation), typeof(ICryptoService) },
            { typeof(DeviceSpecificServiceImplementation), typeof(IDeviceSpecificService) },
            { typeof(EmailServiceImplementation), typeof(IEmailService) },
            { typeof(ExceptionEnlightenmentServiceImplementation), typeof(IExceptionEnlightenmentService) },
            { typeof(FileStorageServiceImplementation), typeof(IFileStorageService) },
            { typeof(HardwareAuthenticationServiceImplementation), typeof(IHardwareAuthenticationService) },
            { typeof(PlatformLoggerFactoryImplementation), typeof(IPlatformLoggerFactory) },
            { typeof(PlatformLoggerImplementation), typeof(IPlatformLogger) },
            { typeof(SecureStorageServiceImplementation), typeof(ISecureStorageService) },
            { typeof(SettingsServiceImplementation), typeof(ISettingsService) },
            { typeof(ShareServiceImplementation), typeof(IShareService) },
            { typeof(TextToSpeechServiceImplementation), typeof(ITextToSpeechService) }
        };

        /// <summary>
        /// Keys are renderer types and values the control each renders; the last two entries
        /// register renderers for built-in Xamarin.Forms types rather than library controls.
        /// </summary>
        static readonly IDictionary<Type, Type> _availableRendererDetails = new Dictionary<Type, Type> {
            { typeof(ColorProgressBarRenderer), typeof(ColorProgressBar) },
            { typeof(ExtendedButtonRenderer), typeof(ExtendedButton) },
            { typeof(ExtendedEditorRenderer), typeof(ExtendedEditor) },
            { typeof(ExtendedEntryRenderer), typeof(ExtendedEntry) },
            { typeof(ExtendedFrameRenderer), typeof(ExtendedFrame) },
            { typeof(ExtendedLabelRenderer), typeof(ExtendedLabel) },
            { typeof(ExtendedTabbedRenderer), typeof(ExtendedTabbedPage) },
            { typeof(ExtendedViewCellRenderer), typeof(ExtendedViewCell) },
            { typeof(ExtendedWebViewRenderer), typeof(ExtendedWebView) },
            { typeof(HyperlinkRenderer), typeof(Hyperlink) },
            { typeof(ImageButtonRenderer), typeof(Pelrevik.Xam.Library.Controls.ImageButton) },
            { typeof(PullToRefreshLayoutRenderer), typeof(PullToRefreshLayout) },
            { typeof(SegmentedControlRenderer), typeof(SegmentedControl) },
            { typeof(ExtendedNavigationRenderer), typeof(Xamarin.Forms.NavigationPage) },
            { typeof(ExtendedTextCellRenderer), typeof(TextCell) }
        };

        public static void SetCurrentActivityResolver(Func<Activity> activityResolver)
        {
            _activityResolver = activityResolver;
        }

        /// <summary>
        /// Invokes the resolver on every call, so it returns whatever activity the resolver
        /// considers current at that moment.
        /// </summary>
        internal static Activity GetCurrentActivity()
        {
            if (_activityResolver == null)
            {
                throw new InvalidOperationException($"Resolver for the current activity is not set. Call InitializeHelper.SetCurrentActivityResolver somewhere in your startup code.");
            }

            return _activityResolver();
        }

        public static bool BiometricsFingerprintDialogEnabled {
            get { return _fingerprintDialogEnabled; }
            set { _fingerprintDialogEnabled = value; }
        }

        /// <summary>
        /// Passes straight through to PlatformLoggerHelper, so this and the helper's own property
        /// are one setting.
        /// </summary>
        public static string LogFolder {
            get { return PlatformLoggerHelper.LogFolder; }
            set { PlatformLoggerHelper.LogFolder = value; }
        }

        public static string LogPrependNamespace {
            get { return PlatformLoggerHelper.PrependNamespace; }
            set { PlatformLoggerHelper.PrependNamespace = value; }
        }

        /// <summary>
        /// Null excludes nothing, so every listed implementation is initialized; the filter
        /// compares implementation types, so passing an interface type excludes nothing.
        /// </summary>
        public static void InitializeAllServicesExcludingSpecified(Type[] excludingService = null)
        {
            var types = _availableServicesDetails.Keys.Where(x => excludingService == null || !excludingService.Contains(x));
            InitService(types);
        }

        /// <summary>
        /// Null initializes nothing; each given type must be an implementation type from the table
        /// or InitService throws.
        /// </summary>
        public static void InitializeSpecifiedServices(Type[] includingService = null)
        {
            InitService(includingService ?? new Type[0]);
        }

        internal static void InitService(Type service)
        {
            InitService(new[] { service });
        }

        static void InitService(IEnumerable<Type> serviceList)
        {
            // Validation happens per entry inside the loop, so an unknown type in the middle
            // throws after the earlier services have already been initialized.
            foreach (var service in serviceList) {
                if (!_availableServicesDetails.ContainsKey(service)) {
                    throw new Exception($"Invalid Service {service.Name} specified for initialization");
                }

                // Each case pairs an interface with that implementation's Initialize; the default
                // action does nothing.
                TypeSwitch.Do(service,
                    TypeSwitch.Case<IBiometricsService>(BiometricsServiceImplementation.Initialize),
                    TypeSwitch.Case<ICompressorService>(NullCompressorServiceImplementation.Initialize),
                    TypeSwitch.Case<ICryptoService>(CryptoServiceImplementation.Initialize),
                    TypeSwitch.Case<IDeviceSpecificService>(DeviceSpecificServiceImplementation.Initialize),
                    TypeSwitch.Case<IEmailService>(EmailServiceImplementation.Initialize),
                    TypeSwitch.Case<IExceptionEnlightenmentService>(ExceptionEnlightenmentServiceImplementation.Initialize),
                    TypeSwitch.Case<IFileStorageService>(FileStorageServiceImplementation.Initialize),
                    TypeSwitch.Case<IHardwareAuthenticationService>(HardwareAuthenticationServiceImplementation.Initialize),
                    TypeSwitch.Case<IPlatformLoggerFactory>(PlatformLoggerFactoryImplementation.Initialize),
                    TypeSwitch.Case<IPlatformLogger>(PlatformLoggerImplementation.Initialize),
                    TypeSwitch.Case<ISecureStorageService>(SecureStorageServiceImplementation.Initialize),
                    TypeSwitch.Case<ISettingsService>(SettingsServiceImplementation.Initialize),
                    TypeSwitch.Case<IShareService>(ShareServiceImplementation.Initialize),
                    TypeSwitch.Case<ITextToSpeechService>(TextToSpeechServiceImplementation.Initialize),
                    TypeSwitch.Default(() => { })
                );
            }
        }

        /// <summary>
        /// Same rules as the service variant: null excludes nothing, and exclusions are matched
        /// against renderer types.
        /// </summary>
        public static void InitializeAllRendererExcludingSpecified(Type[] excludingRenderer = null)
        {
            var allRendererTypes = _availableRendererDetails.Keys.Where(rendererDetails => excludingRenderer == null || !excludingRenderer.Contains(rendererDetails));
            InitRenderer(allRendererTypes);
        }

        /// <summary>
        /// Null registers nothing; each entry must be a renderer type from the table.
        /// </summary>
        public static void InitializeSpecifiedRenderer(Type[] includingRenderer = null)
        {
            InitRenderer(includingRenderer ?? new Type[0]);
        }

        internal static void InitRenderer(Type trenderer)
        {
            InitRenderer(new[] { trenderer });
        }

        static void InitRenderer(IEnumerable<Type> trendererList)
        {
            // Reaches the Xamarin.Forms assembly through a known public type so the internal
            // Registrar type can be found by name.
            var xamarinFormsAssembly = typeof(Xamarin.Forms.Image).Assembly;

            // Tries the Internals namespace first, then the top-level name, and fails only if
            // neither exists.
            var registrarType = xamarinFormsAssembly.GetType("Xamarin.Forms.Internals.Registrar") ?? xamarinFormsAssembly.GetType("Xamarin.Forms.Registrar");
            if (registrarType == null) {
                throw new Exception("Reflection error: Unable to get type for static class Xamarin.Forms.Registrar");
            }

            var handlerEntries = registrarType.GetProperty("Registered", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
            // If the Registered property is missing, the null-conditional leaves this null and the
            // RegisterAll path below is taken.
            var registerMethodInfo = handlerEntries?.PropertyType.GetMethod("Register", new[] { typeof(Type), typeof(Type) });
            object registrarRegistered;
            if (registerMethodInfo == null) {
                var registerAllMethodInfo = registrarType.GetMethod("RegisterAll", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
                if (registerAllMethodInfo == null) {
                    throw new Exception("Reflection error: Unable to get public instance method Xamarin.Forms.Registrar.Registered.Register RegisterAll");
                }

                // Only renderer types from the table are passed to RegisterAll; unlike the path
                // below, unknown types raise no "Invalid Rendered" exception here.
                registerAllMethodInfo.Invoke(null, new object[] { trendererList.Where(x => _availableRendererDetails.ContainsKey(x)).ToArray() });
                foreach (var trenderer in trendererList) {
                    // Each renderer must declare a static non-public IsInitialized property, which
                    // is set to true once registration has run.
                    trenderer.GetProperty("IsInitialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
                }

                // Returns so the per-type Register path below does not run as well.
                return;
            }

            // Registered is static, so GetValue takes a null target and returns the registry
            // object that Register is invoked on.
            registrarRegistered = handlerEntries.GetValue(null);
            foreach (var trenderer in trendererList) {
                if (!_availableRendererDetails.ContainsKey(trenderer)) {
                    throw new Exception($"Invalid Rendered {trenderer.Name} specified for initialization");
                }

                // Passes the control type first and the renderer type second to the two-Type
                // Register overload found above.
                registerMethodInfo.Invoke(registrarRegistered, new object[] { _availableRendererDetails[trenderer], trenderer });
                trenderer.GetProperty("IsInitialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            }
        }
    }
}

/*
 * Starts the app and sets up its look. The Prism base class calls RegisterTypes to fill the Unity
 * container with the dialog service and every page type, then OnInitialized sets up AutoMapper,
 * installs the styles built by AppTheme and navigates to the loading page. The constructor listens
 * for unobserved task exceptions. Each one is marked observed, reported, and shown by replacing
 * MainPage with a CrashPage on the UI thread. The AppPages names only work because pages are
 * registered under their class names. AppTheme.GetStyle only finds keyed styles after
 * SetupGlobalStyle has replaced Application.Resources.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Acr.UserDialogs;
using AutoMapper;
using Microsoft.Practices.Unity;
using Prism.Unity;
using Pelrevik.Authenticator.Helpers;
using Pelrevik.Authenticator.Views;
using Pelrevik.Authenticator.Views.Abstracts;
using Pelrevik.Xam.Library.Controls;
using Xamarin.Forms;
using ImageButton = Pelrevik.Xam.Library.Controls.ImageButton;

namespace Pelrevik.Authenticator
{
    /// <summary>
	/// Startup class
	/// </summary>
    public class App : PrismApplication
    {
        public const string XamarinInsightApiKey = "YOUR_XAMARIN_INSIGHTS_API_KEY";

        /// <summary>
        /// Backing field for AssetAssembly; it stays null until the property is first read.
        /// </summary>
        private static Assembly _assetAssembly;

        /// <summary>
        /// The initializer is optional and is passed to the base class unchanged, so null is
        /// allowed. The event handler is attached only after the base constructor has run.
        /// </summary>
        public App(IPlatformInitializer initializer = null)

            : base(initializer)
        {
            // UnobservedTaskException is a static event, so it holds a reference to this App
            // instance. It fires when a faulted task whose exception was never read is finalized,
            // which usually happens on the finalizer thread rather than the UI thread.
            TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;
        }

        /// <summary>
        /// Order matters here: AutoMapper profiles and global styles must exist before the first
        /// page and its view model are created. The NavigateAsync task is not awaited, so this
        /// method returns before the loading page is shown.
        /// </summary>
        protected override void OnInitialized()
        {
            Mapper.Initialize(cfg => cfg.AddProfile<AutoMapperProfile>());
            AppTheme.SetupGlobalStyle();
            NavigationService.NavigateAsync(AppPages.NameLoadingPage);
        }
        /// <summary>
        /// Services are registered before pages, so everything pages and view models depend on is
        /// already in the container when navigation resolves them.
        /// </summary>
        protected override void RegisterTypes()
        {

            RegisterServices();
            RegisterAllPages();

        }

        /// <summary>
        /// Only this one existing object is registered. With ContainerControlledLifetimeManager,
        /// every resolve of its type returns that same UserDialogs.Instance.
        /// </summary>
        private void RegisterServices()
        {
            //UserDialog to access from xmls
            this.Container.RegisterInstance(UserDialogs.Instance, new ContainerControlledLifetimeManager());
        }

        /// <summary>
        /// NavigationPage and RootMasterDetailPage are registered by hand; the rest are found by
        /// reflection over this app's assembly only. Each concrete page is registered under its
        /// class Name. For example, a class named TOTPListPage gets the key "TOTPListPage", the
        /// same string as AppPages.NameTOTPListPage, so renaming a page class breaks navigation by
        /// that constant.
        /// </summary>
        private void RegisterAllPages()
        {
            Container.RegisterTypeForNavigation<NavigationPage>();
            Container.RegisterTypeForNavigation<RootMasterDetailPage>();

            var pageBaseTypeInfo = typeof(BasePageBase).GetTypeInfo();
            // IsAssignableFrom also matches BasePageBase itself and any subclass. The IsClass and
            // !IsAbstract filters keep only types the container can actually construct.
            var viewItems = GetType().GetTypeInfo().Assembly.DefinedTypes.Where(x => x.IsClass && pageBaseTypeInfo.IsAssignableFrom(x) && !x.IsAbstract);
            foreach (var viewItem in viewItems)
            {
                Container.RegisterTypeForNavigation(viewItem.AsType(), viewItem.Name);
            }

        }

        /// <summary>
        /// Casts Application.Current, so this throws InvalidCastException if the running
        /// application is not an App, and returns null before any application exists.
        /// </summary>
        public static App Instance
        {
            get { return (App)Application.Current; }
        }

        /// <summary>
        /// Reads the assembly once and then reuses it. A race between two first reads only stores
        /// the same assembly twice.
        /// </summary>
        public static Assembly AssetAssembly => _assetAssembly ?? (_assetAssembly = typeof(App).GetTypeInfo().Assembly);

        /// <summary>
        /// The exception is created only to carry a message; it is never thrown. It is passed to
        /// the Report extension with Critical severity.
        /// </summary>
        public void ReceivedMemoryWarning()
        {
            new Exception("Memory Warning").Report(Xamarin.Insights.Severity.Critical);
        }


        /// <summary>
        /// The early return skips exceptions another handler has already observed. SetObserved
        /// keeps the runtime from escalating this exception under a policy that would otherwise end
        /// the process. Flatten merges nested AggregateExceptions and GetBaseException returns the
        /// innermost cause. For example, an AggregateException wrapping another AggregateException
        /// that wraps an InvalidOperationException yields the InvalidOperationException and its
        /// message.
        /// </summary>
        private void TaskSchedulerOnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            if (e.Observed) return;
            e.SetObserved();
            ShowCrashPage(e.Exception.Flatten().GetBaseException());
        }
        /// <summary>
        /// With a null exception, the null-conditional operators skip the report and give CrashPage
        /// a null message. MainPage is set through BeginInvokeOnMainThread because the caller may
        /// be on a background or finalizer thread. Replacing MainPage drops the whole navigation
        /// stack.
        /// </summary>
        private void ShowCrashPage(Exception ex = null)
        {
            ex?.Report(Xamarin.Insights.Severity.Critical);
            Device.BeginInvokeOnMainThread(() =>
            {
                MainPage = new CrashPage(ex?.Message);
            });


        }
    }

    //use in PCL project to directly access View from ViewModel
    static class AppPages
    {
        /// <summary>
        /// Each value must equal a page class name, because RegisterAllPages registers pages under
        /// viewItem.Name.
        /// </summary>
        internal static string NameLoadingPage = "LoadingPage";
        internal static string NameRootMasterDetailPage = "RootMasterDetailPage";
        internal static string NameTOTPListPage = "TOTPListPage";
        internal static string NameTOTPEditPage = "TOTPEditPage";
        internal static string NameZXingScannerPage = "ZXingScannerPage";
    }

    /// <summary>
    /// Colors and font sizes for the app, plus the builder that turns them into the
    /// application-wide style dictionary.
    /// </summary>
    static class AppTheme
    {
        /// <summary>
        /// Holds 14 only until SetupGlobalStyle replaces it with the device-derived size, cut down
        /// to an int.
        /// </summary>
        internal static int NormalFontSize = 14;


        public static Color TopBarColor = Color.FromHex("054467");
        public static Color BottomBarColor = Color.FromHex("054467");
        public static Color GreyBackgroundColor = Color.FromHex("DDDDDD");
        public static Color NormalForeColor = Color.FromHex("000000");
        public static Color DisabledForeColor = Color.FromHex("767779");

        public static Color NormalBackgroundColor = Color.FromHex("FFFFFF");
        public static Color DisabledBackgroundColor = Color.FromHex("F7F7F7");

        public static Color NormalButtonColor = Color.FromHex("2d4054");
        public static Color NormalButtonTextColor = Color.FromHex("FFFFFF");

        public static Color DisabledButtonColor = Color.FromHex("a0a9b2");
        public static Color LighterButtonColor = Color.FromHex("f49b1d");

        public static Color ErrorTextColor = Color.FromHex("FF0000");
        public static Color PassedTextColor = Color.FromHex("008000");
        public static Color SubtleTextColor = Color.FromHex("99AABB");
        public static Color HyperLinkColor = Color.FromHex("358DCC");
        public static Color GreyTextColor = Color.FromHex("A9AAAF");
        public static Color TabBarTintColor = Color.FromHex("007AFF"); //system blue
        public static Color LightGreyColor = Color.FromHex("D3D3D3");
        public static Color SuperLightGreyColor = Color.FromHex("F0F1F3");
        public static Color SendBackgroundGreyColor = Color.FromHex("EEEEEE");

        /// <summary>
        /// Normal returns null, so callers get no explicit style and the implicit per-type style
        /// from SetupGlobalStyle still applies. The other cases index Application.Current.Resources
        /// by key; Error maps to the key "ErrorLabel", not "Error". Before SetupGlobalStyle has
        /// run, or after Resources has been replaced, these lookups throw KeyNotFoundException.
        /// Values outside the enum throw ArgumentOutOfRangeException.
        /// </summary>
        public static Style GetStyle(MainStyleType mainStyleType = MainStyleType.Normal)
        {
            switch (mainStyleType)
            {
                case MainStyleType.Normal:
                    return null;
                case MainStyleType.Header1:
                    return (Style)Xamarin.Forms.Application.Current.Resources["Header1"];
                case MainStyleType.Header2:
                    return (Style)Xamarin.Forms.Application.Current.Resources["Header2"];
                case MainStyleType.Header3:
                    return (Style)Xamarin.Forms.Application.Current.Resources["Header3"];
                case MainStyleType.Header4:
                    return (Style)Xamarin.Forms.Application.Current.Resources["Header4"];
                case MainStyleType.Smaller:
                    return (Style)Xamarin.Forms.Application.Current.Resources["Smaller"];
                case MainStyleType.SmallerBold:
                    return (Style)Xamarin.Forms.Application.Current.Resources["SmallerBold"];
                case MainStyleType.Error:
                    return (Style)Xamarin.Forms.Application.Current.Resources["ErrorLabel"];
                default:
                    throw new ArgumentOutOfRangeException(nameof(mainStyleType));
            }

        }

        /// <summary>
        /// The base text size is the platform's Medium label size minus 3. If Medium is 17.5,
        /// styles use 14.5 while NormalFontSize becomes 14 after the int cast. Headers and smaller
        /// text are offsets from this base; with 14 they come to Header1 34, Header2 24, Header3
        /// 18, Header4 14 bold, and Smaller or SmallerBold 10.
        /// </summary>
        internal static void SetupGlobalStyle()
        {
            //someone suggested to use this instead
            var normalTextFontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) - 3;
            NormalFontSize = (int)normalTextFontSize; //instead of using 14


            // Entries without a key are implicit styles. They apply only to controls whose type
            // exactly matches TargetType, not to derived types, which is why related types such as
            // Label and ExtendedLabel each get their own implicit entry. Keyed entries apply only
            // when a control names them or GetStyle returns them.
            var resDic = new ResourceDictionary
            {
                //All button
                {new Style(typeof(Button)) {
                        // Every plain Button stretches horizontally and gets the rounded,
                        // borderless normal button colors unless it sets its own Style.
                        Setters = {
                            new Setter { Property = Button.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                            new Setter { Property = Button.BackgroundColorProperty, Value = NormalButtonColor },
                            new Setter { Property = Button.BorderColorProperty, Value = Color.Black },
                            new Setter { Property = Button.BorderRadiusProperty, Value = 5 },
                            new Setter { Property = Button.BorderWidthProperty, Value = 0 },
                            new Setter { Property = Button.TextColorProperty, Value = NormalButtonTextColor },
                            
                        }
                    }
                },

                //specify button style
                {"ButtonNoBackgroundColor", new Style(typeof(Button)) {
                        Setters = {
                            new Setter { Property = Button.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                            new Setter { Property = Button.TextColorProperty, Value = Color.Blue },
                            new Setter { Property = Button.FontAttributesProperty, Value = FontAttributes.Bold },
                        }
                    }
                },

               //specify button style
                {"ButtonDisable", new Style(typeof(Button)) {
                        Setters = {
                            new Setter { Property = Button.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                            new Setter { Property = Button.BackgroundColorProperty, Value = DisabledButtonColor },
                            new Setter { Property = Button.BorderColorProperty, Value = Color.Black },
                            new Setter { Property = Button.BorderRadiusProperty, Value = 5 },
                            new Setter { Property = Button.BorderWidthProperty, Value = 0 },
                            new Setter { Property = Button.TextColorProperty, Value = NormalButtonTextColor },
                        },
                        Triggers = {
                            new Trigger(typeof(Button)) {
                                // While the button is disabled, this trigger sets the text color
                                // to NormalButtonTextColor, the same value as the base setter, so
                                // disabled buttons keep that text color.
                                Property = Button.IsEnabledProperty,
                                Value = false,
                                Setters = {
                                    new Setter { Property = Button.TextColorProperty, Value = NormalButtonTextColor },
                                }
                            }
                        }
                    }
                },

                //All Extended image button
                {new Style(typeof(ImageButton)) {
                        // ImageButton here is the library control chosen by the using alias, not
                        // the Xamarin.Forms type. Its font size uses the unrounded double base
                        // size.
                        Setters = {
                            new Setter { Property = Button.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                            new Setter { Property = Button.BackgroundColorProperty, Value = NormalButtonColor },
                            new Setter { Property = Button.BorderColorProperty, Value = Color.Black },
                            new Setter { Property = Button.BorderRadiusProperty, Value = 5 },
                            new Setter { Property = Button.BorderWidthProperty, Value = 0 },
                            new Setter { Property = Button.TextColorProperty, Value = NormalButtonTextColor },
                            new Setter { Property = Button.FontSizeProperty, Value = normalTextFontSize },
                        }
                    }
                },

                //specify extendedEditor style
                {"ExtendedEditor", new Style(typeof(ExtendedEditor)) {
                        Setters = {
                            new Setter { Property = ExtendedEditor.BorderTypeProperty, Value = Constants.BorderType.Rounded },
                            new Setter { Property = Editor.FontSizeProperty, Value = normalTextFontSize },
                            new Setter { Property = Editor.TextColorProperty, Value = NormalForeColor },
                        }
                    }
                },

               //All ExtendedEditor
                {new Style(typeof(ExtendedEditor)) {
                        // These setters are the same as the keyed "ExtendedEditor" style, so an
                        // editor looks the same whether or not it names that key.
                        Setters = {
                            new Setter { Property = ExtendedEditor.BorderTypeProperty, Value = Constants.BorderType.Rounded },
                            new Setter { Property = Editor.FontSizeProperty, Value = normalTextFontSize },
                            new Setter { Property = Editor.TextColorProperty, Value = NormalForeColor },
                        }
                    }
                },


                //All extended label
                {new Style(typeof(ExtendedLabel)) {
                        // Needed next to the Label entry, because an implicit Label style does not
                        // reach ExtendedLabel instances.
                        Setters = {
                            new Setter { Property = Label.TextColorProperty, Value = NormalForeColor },
                            new Setter { Property = Label.FontSizeProperty, Value = normalTextFontSize },
                        }
                    }
                },

                //All label
                {new Style(typeof(Label)) {
                        // Every plain Label gets the normal text color and base size. The keyed
                        // Header and Smaller styles replace this implicit style, so the ones that
                        // set no color fall back to the control's default color.
                        Setters = {
                            new Setter { Property = Label.TextColorProperty, Value = NormalForeColor },
                            new Setter { Property = Label.FontSizeProperty, Value = normalTextFontSize },
                        }
                    }
                },

                {"Header1", new Style(typeof(Label)) {
                        Setters = {
                            new Setter { Property = Label.FontSizeProperty, Value = normalTextFontSize+20 },
                            new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                        }
                    }
                },

                {"Header2", new Style(typeof(Label)) {
                        Setters = {
                            new Setter { Property = Label.FontSizeProperty, Value = normalTextFontSize+10 },
                            new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                        }
                    }
                },

                {"Header3", new Style(typeof(Label)) {
                        Setters = {
                            new Setter { Property = Label.FontSizeProperty, Value = normalTextFontSize+4 },
                            new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                        }
                    }
                },

                {"Header4", new Style(typeof(Label)) {
                        Setters = {
                            new Setter { Property = Label.FontSizeProperty, Value = normalTextFontSize },
                            new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                        }
                    }
                },

                {"Smaller", new Style(typeof(Label)) {
                        Setters = {
                            new Setter { Property = Label.FontSizeProperty, Value = normalTextFontSize-4 },
                        }
                    }
                },

                {"SmallerBold", new Style(typeof(Label)) {
                        Setters = {
                            new Setter { Property = Label.FontSizeProperty, Value = normalTextFontSize-4 },
                            new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },

                        }
                    }
                },

                {"ErrorLabel", new Style(typeof(Label)) {
                        Setters = {
                            new Setter { Property = Label.TextColorProperty, Value = ErrorTextColor },
                            
                        },
                        Triggers =
                        {
                            new Trigger(typeof(Label))
                            {
                                // Hides an error label while its Text equals the empty string, so
                                // the label takes no space until a message is set.
                                Property = Label.TextProperty,
                                Value = "",
                                Setters =
                                {
                                    new Setter {Property = VisualElement.IsVisibleProperty, Value = false},
                                   
                                }
                            }
                        }
                    }
                },

                 //All hyperlink
                {new Style(typeof(Hyperlink)) {
                        // Every Hyperlink gets the link color. The keyed "HyperlinkSmaller" style
                        // also shrinks the text by 2, so 14 becomes 12.
                        Setters = {
                            new Setter { Property = Label.TextColorProperty, Value = HyperLinkColor },
                        }
                    }
                },


                 //specify hyperlink style
                {"HyperlinkSmaller", new Style(typeof(Hyperlink)) {
                        Setters = {
                            new Setter { Property = Label.TextColorProperty, Value = HyperLinkColor },
                             new Setter { Property = Label.FontSizeProperty, Value = normalTextFontSize-2 },
                        }
                    }
                },

                
            };
            // Assigning a new dictionary replaces all earlier application resources instead of
            // merging with them. GetStyle and every implicit style depend on this assignment
            // having happened.
            Xamarin.Forms.Application.Current.Resources = resDic;

        }
    }
}

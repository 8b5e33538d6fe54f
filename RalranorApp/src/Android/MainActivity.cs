/*
 * Hosts a locally bundled web UI in a WebView and connects it to a RalranorEngine. OnCreate builds
 * the settings storage and engine on a background task while the WebView loads the page. When the
 * page finishes loading, the bridge waits for that task, creates the JavaScript handler, registers
 * the named functions the page can call, and injects a ready flag. Engine events reach the page as
 * injected events, and a language change rebuilds the engine while keeping its saved model.
 * Messages from the page come in through the "Xamarin" JavaScript interface, and scripts go back
 * as javascript: URLs; keyboard and back-button changes are also reported to the page.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Threading.Tasks;
using Android;
using Android.App;
using AndroidX.Core.Content;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Net;
using Java.Interop;
using Xamarin.Essentials;
using RALRANOR_3RW.Model.Application;
using RALRANOR_3RW.Presenter;
using RALRANOR_3RW.Presenter.Interface;
using Ralranor.App.Shared;
using Ralranor.Engine;
using JavaSystem = Java.Lang.JavaSystem;
using Object = Java.Lang.Object;
using RALRANOR_3RW.ViewAbstraction;


namespace Ralranor.App.Android
{
    /// <summary>
    /// Because orientation and screen-size changes are listed here, Android does not recreate the
    /// activity for them, so the WebView and engine survive rotation. Portrait is forced only until
    /// the page sends UIReady.
    /// </summary>
    [Activity(MainLauncher = true, Theme = "@style/Ralranor.SplashTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.Portrait,  LaunchMode = LaunchMode.SingleTop )]

    public class MainActivity : Activity, IWebView, ViewTreeObserver.IOnGlobalLayoutListener
    {
        private IDispatcher dispatcher;
        private WebView webView;
        private AndroidApplicationSettingStorage storage;
        /// <summary>
        /// Assigns storage and engine; code that reads either field must wait on this task first,
        /// as InitializeJsBridge does.
        /// </summary>
        private Task initialEngineConstruction;
        
        private JsBridge jsBridge;
        private RalranorEngineJsHandler jsHandler;
        private RalranorEngine engine;
        /// <summary>
        /// Holds the last known keyboard state so OnGlobalLayout sends an event only when that
        /// state changes.
        /// </summary>
        private Boolean isKeyboardOpen;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Platform.Init(this, savedInstanceState);

            SetContentView(Resource.Layout.activity_main_webview);

            dispatcher = new DroidDispatcher(this);
            // Runs on the thread pool, so the engine is built in parallel with the WebView setup
            // and page load below.
            initialEngineConstruction = Task.Run(() =>
            {
                storage = new AndroidApplicationSettingStorage(Application.Context);
                HandleCultureAndLocale();
                
                engine = NewRalranorEngine();
            });
            
            
            // The WebView must be configured before StartUI, because StartUI loads the page into
            // it.
            ConfigureWebView();
            StartUI();

            /* Check if We have Permissions before running method */
            if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.WriteExternalStorage) != Permission.Granted)
            {
                /* Storage permissions are not explicitly granted for everybody.
                 * We have to request the OS to get us those permissions */
                RequestPermissions(new String[] { Manifest.Permission.ReadExternalStorage , Manifest.Permission.WriteExternalStorage }, 0);
            }
        }
        
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Forwards the result to Xamarin.Essentials so its own permission requests can
            // complete, then to the base activity.
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        private void HandleCultureAndLocale()
        {
            // This will allow the default UI Locale to properly be saved, in order to format number accordingly, even without any change in application language.
            storage.SaveKey("UILocale", CultureInfo.CurrentUICulture.Name);

            // Runs after UILocale is saved, on the same background task.
            SaveOsLanguageIfNoPreference();
        }

        private void SaveOsLanguageIfNoPreference()
        {
            // If the language key previously existed, it shouldn't be overriden
            var languageInStorage = storage.GetKey<String>("UILanguage");

            // An empty stored value counts as no preference and is overwritten.
            if (!String.IsNullOrEmpty(languageInStorage))
            {
                return;
            }

            // Because we don't NEED to have the UILanguage to be the same as UICulture it's the 2 ISO letters code we should use.
            storage.SaveKey("UILanguage", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
        }

        private void ConfigureWebView()
        {
            webView = FindViewById<WebView>(Resource.Id.activity_main_webview);
            webView.Settings.DomStorageEnabled = true;
            webView.Settings.JavaScriptEnabled = true;
            webView.Settings.AllowUniversalAccessFromFileURLs = true;
            webView.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
            webView.OverScrollMode = OverScrollMode.Never;
            // A scale of 0 leaves the WebView to pick its default zoom.
            webView.SetInitialScale(0);
            webView.VerticalScrollBarEnabled = false;
            webView.Settings.JavaScriptCanOpenWindowsAutomatically = true;
            webView.Settings.SetLayoutAlgorithm(WebSettings.LayoutAlgorithm.Normal);
            webView.Settings.SaveFormData = false;   // Disable autocomplete dropdowns
            // The software layer is replaced with a hardware layer by EnableHardwareAcceleration,
            // which runs at the end of this method.
            webView.SetLayerType(LayerType.Software, null);
            
            var callBack = new WebViewCallBack();
            // OnPageFinished raises this after every completed page load, so InitializeJsBridge
            // runs once per load.
            callBack.PageLoadFinished += PageLoadFinished;

            webView.SetWebViewClient(callBack);
            // Exposes XamarinInterface to the page as window.Xamarin, so the page calls
            // Xamarin.call(message), the name given by BridgeFuncName.
            webView.AddJavascriptInterface(new XamarinInterface(this), "Xamarin");
            // Registers this activity as the layout listener that detects the soft keyboard.
            webView.ViewTreeObserver.AddOnGlobalLayoutListener(this);
            EnableHardwareAcceleration(this);
        }
        
        private void InitializeJsBridge()
        {
            try
            {
                jsBridge = new JsBridge(this, dispatcher);

                // Blocks the calling thread until the background engine construction ends; if that
                // task threw, Wait throws, and the error is logged and rethrown below.
                initialEngineConstruction.Wait();

                // The handler starts disabled and is enabled only when the page calls UIReady.
                InitializeJsHandler(false);
                RegisterToUIEvents();

                // Injected last, so the page sees the flag only after the handler and all
                // functions are registered.
                jsBridge.InjectJavaScript("var RalranorEngineReady = true;");
            }
            catch(Exception e)
            {
                System.Console.WriteLine("JsBridge fatal error : {0}", e);
                throw;
            }
        }
        
        /// <summary>
        /// Called at startup and again after a language change, when jsBridge.Cleanup has run.
        /// </summary>
        private void RegisterToUIEvents()
        {
            RegisterUIReadyAction();
            RegisterCopyToClipboardAction();
            RegisterUrlHandleAction();
            RegisterExitAppAction();
            RegisterSaveFilenameAction();
        }
        
        private void InitializeJsHandler(Boolean isEnabled)
        {
            try
            {
                jsHandler = new RalranorEngineJsHandler(jsBridge, engine, isEnabled);
            }
            catch(Exception e)
            {
                System.Console.WriteLine("Initialize JavaScript handler fatal error: {0}", e);
                throw;
            }
        }
        
        private RalranorEngine NewRalranorEngine()
        {
            
            // Reads storage, so it must run after storage is assigned; both happen in order on the
            // same background task.
            var dependencies = new RalranorEngineDependencies
            {
                ApplicationPlatform = RalranorApplicationPlatform.Android,
                ApplicationVersion = Application.Context.PackageManager.GetPackageInfo(Application.Context.PackageName, 0).VersionName,
                SettingStorage = storage,
                OrderService = new OrderSoftStarterService(this),
                ReportHandler = new AndroidReportHandler(dispatcher, this),
                FileDialogService = new FileDialogService(storage,dispatcher)
            };
            
            var newEngine = new RalranorEngine(dependencies, false);
            // These lambdas read the jsBridge field when the event fires, so they reach whichever
            // bridge is current at that moment.
            newEngine.NewSimulationEvent += (s, e) => jsBridge.InjectEvent("newSimulation");
            newEngine.PresenterResetEvent += (s, e) => jsBridge.InjectEvent("presentersReset");
            newEngine.FilterHappened += (s, e) => jsBridge.InjectEvent("filterHappened");
            newEngine.CalculationModelChanged += (s, e) => jsBridge.InjectEvent("calculationModelChanged");
            newEngine.LanguageChangedEvent += this.LanguageChangeHandler;
            
            return newEngine;
        }
        
        private void LanguageChangeHandler(object o,String language)
        {
            // The rebuild is posted to the UI thread. The saved model is read before the old
            // engine is disposed and written into the new engine after the handler and functions
            // are registered.
            dispatcher.RunOnUiThread(() =>
            {
                var newSimulationState = new SimulationState { SavedModel = engine.GetSimulationState().SavedModel };
                engine.Dispose();
                jsBridge.Cleanup();
                engine = NewRalranorEngine();
                // Passes true because the page is already loaded, so there will be no second
                // UIReady to enable the handler.
                InitializeJsHandler(true);
                RegisterToUIEvents();
                engine.GetSimulationState().SavedModel = newSimulationState.SavedModel;
            });

            // Called directly, not inside the posted block, so it does not wait for the rebuild.
            InjectLanguageChange();
        }
        
        public void InjectLanguageChange()
        {
            // Does nothing until the first page load has created the bridge.
            jsBridge?.InjectEvent(nameof(JsEvents.validLanguageChange));
        }
        
        private void RegisterUIReadyAction()
        {
            jsBridge.RegisterFunction("UIReady", s =>
            {
                // Swaps the splash background for white and unlocks orientation; these window
                // changes are made on the UI thread.
                dispatcher.RunOnUiThread(() =>
                {
                    Window.SetBackgroundDrawableResource(global::Android.Resource.Color.White);
                    RequestedOrientation = ScreenOrientation.Unspecified;
                });

                jsHandler.IsEnabled = true;
                return false;
            });
        }
        
        private void RegisterCopyToClipboardAction()
        {
            jsBridge.RegisterFunction("CopyToClipboard", s =>
            {
                dispatcher.RunOnUiThread(() =>
                {
                    var clipboard = (ClipboardManager)this.GetSystemService(ClipboardService);
                    // Copies the string sent by the page as plain text with no label.
                    clipboard.PrimaryClip = ClipData.NewPlainText(null, s);
                });

                return true;
            });
        }
        
        private void RegisterUrlHandleAction()
        {
            jsBridge.RegisterAction("HandleUrl"
                , (string url) =>
                    {
                        // Opens the URL in whichever activity handles ACTION_VIEW for it, such as
                        // a browser.
                        var uri = global::Android.Net.Uri.Parse(url);
                        var intent = new Intent(Intent.ActionView);
                        intent.SetData(uri);
                        StartActivity(intent);
                    });
        }
        
        private void RegisterExitAppAction()
        {
            jsBridge.RegisterAction("ExitApp", (s) =>
            {
                try
                {
                    // Ends the process with status 0; any exception is only logged.
                    JavaSystem.Exit(0);
                }
                catch(Exception e)
                {
                    System.Console.WriteLine("Error while exiting application : {0}", e);
                }
            });
        }
        
        private void RegisterSaveFilenameAction()
        {
            jsBridge.RegisterAction("SaveProjectFilename", (s) =>
            {
                try
                {
                    // Stores the project filename sent by the page; a failure is logged and not
                    // passed on.
                    storage.SaveKey("saveProjectFilename", s);
                }
                catch(Exception e)
                {
                    System.Console.WriteLine("Error while saving the SaveProjectFilename key : {0}", e);
                }
            });
        }
        
        private void StartUI()
        {
            try
            {
                var uiPath = "android_asset/www/index.html";
                webView.LoadUrl(String.Format(CultureInfo.InvariantCulture, "file:///{0}", uiPath));
            }
            catch(Exception e)
            {
                System.Console.WriteLine("Load URL fatal error: {0}", e);
                throw;
            }
        }
        
        private void PageLoadFinished(object sender, EventArgs args)
        {
            InitializeJsBridge();
        }
        
        private void EnableHardwareAcceleration(Activity activity)
        {

            webView.SetLayerType(LayerType.Hardware, null);

            // Enable hardware acceleration for the WebView.
            // This is suitable when the entire app uses the WebView for rendering. Do this after instantiating the WebView.
            activity.Window.SetFlags(WindowManagerFlags.HardwareAccelerated, WindowManagerFlags.HardwareAccelerated);
        }
        
        /* Keyboard handler for Android */
        public void OnGlobalLayout()
        {
            var statusBarHeight = 0;
            // Looks up the system status-bar height; statusBarHeight stays 0 if the resource is
            // not found.
            var resourceId = Resources.GetIdentifier("status_bar_height", "dimen", "android");

            if (resourceId > 0)
            {
                statusBarHeight = Resources.GetDimensionPixelSize(resourceId);
            }

            var rect = new Rect();

            webView.GetWindowVisibleDisplayFrame(rect);

            var screenHeight = webView.RootView.Height - statusBarHeight;
            // Example: root height 2000 px, status bar 80 px and a visible frame 1100 px tall give
            // 2000 − 80 − 1100 = 820 px, which is treated as an open keyboard.
            var keyboardHeight = screenHeight - (rect.Bottom - rect.Top);

            // A difference above 100 pixels counts as the keyboard being open; anything smaller
            // counts as closed.
            if (keyboardHeight > 100)
            {
                if (!isKeyboardOpen)
                {
                    // Sends the height in dp as the payload fragment 'keyboardHeight':N.
                    jsBridge?.InjectEvent(
                        nameof(JsEvents.keyboardOpen), 
                         "'keyboardHeight':" + DpFromPx(keyboardHeight)
                    );
                }

                isKeyboardOpen = true;
            }
            else if (isKeyboardOpen)
            {
                jsBridge?.InjectEvent(nameof(JsEvents.keyboardClosed));

                isKeyboardOpen = false;
            }
        }

        public float DpFromPx(float px)
        {
            // Divides by screen density and truncates: 821 px at density 2.5 gives 328.4, returned
            // as 328.
            return  (int) (px / Resources.DisplayMetrics.Density);
        }

        /* JS DOM must handle "backbutton" event if Android version is greater or equal to 10 */
        public override void OnBackPressed()
        {
            // Example: "9.0" gives 9, so the keyboard check below applies; "11" gives 11, so the
            // page always gets the event.
            var deviceOsVersion = getDeviceOSVersion();

            // if OS version was found and is greater or equal to Android 10
            if(deviceOsVersion != -1 && deviceOsVersion >= 10) // that is because the back button has been moved to the bottom of the screen, so back/forward gesture appear
            {
                jsBridge?.InjectEvent("hardwareBackButtonClicked");
            }
            else if(isKeyboardOpen)
            {
                // Below Android 10 with the keyboard open, the back press gets the default
                // activity handling instead of going to the page.
                base.OnBackPressed();
            }
            else
            {
                jsBridge?.InjectEvent("hardwareBackButtonClicked");
            }
        }
        
        private int getDeviceOSVersion()
        {
            // Keeps only the major number: "9.0" becomes "9", and "10" stays "10".
            var versionString = DeviceInfo.VersionString.Split('.')[0];
            
            try
            {
                return Convert.ToInt32(versionString);
            }
            catch (FormatException)
            {
                // A major part that is not a number gives −1, and OnBackPressed then falls through
                // to the keyboard check.
                return -1;
            }
         }
        
        public void Inject(String script)
        {
            if(webView != null)
            {
                // Runs the script in the page by loading it as a javascript: URL.
                webView.LoadUrl(String.Format(CultureInfo.InvariantCulture, "javascript: {0}", script));
                
                // Logs at most the first 400 characters of the script, followed by "...".
                Console.WriteLine("Inject: {0}", script.Length > 400 ? script.Substring(0, 400) + "..." : script);
            }
        }
        
        public void AddUserScript(String script)
        {
            // Injects at once; there is no separate store of user scripts.
            Inject(script);
        }

        /// <summary>
        /// Raised by XamarinInterface.Call each time the page calls Xamarin.call.
        /// </summary>
        public event EventHandler<ScriptEventArgs> OnScriptMessage;
        public string BridgeFuncName => "Xamarin.call";

        internal class XamarinInterface : Object
        {
            /// <summary>
            /// A weak reference, so the interface object kept by the WebView does not keep the
            /// activity alive.
            /// </summary>
            private readonly WeakReference<MainActivity> webHybrid;

            public XamarinInterface(MainActivity webHybrid)
            {
                this.webHybrid = new WeakReference<MainActivity>(webHybrid);
            }

            [JavascriptInterface]
            [Export("call")]
            public void Call(string message)
            {
                // If the activity has already been collected, the message is dropped.
                if (webHybrid != null && webHybrid.TryGetTarget(out var hybrid))
                {
                    hybrid.OnScriptMessage?.Invoke(this, new ScriptEventArgs(message));
                }
            }
        }
    }

    [Obfuscation(Exclude = false, Feature = "-rename")]
    class WebViewCallBack : WebViewClient
    {
        /// <summary>
        /// A public delegate field rather than an event; MainActivity subscribes with +=.
        /// </summary>
        public EventHandler PageLoadFinished;

        [Obfuscation(Exclude = false, Feature = "-rename")]
        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);

            Console.WriteLine("OnPageFinished: {0}", url);

            // Raised after the base handling, for every URL that finishes loading.
            PageLoadFinished?.Invoke(this, EventArgs.Empty);
        }
    }
}

using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;
using Sytazo.IO.Log;
using Sytazo.Windows;
using Sytazo.EasiSign.Utils;
using Sytazo.IO.Configuration;
using EasiSign.Business;
using EasiSign.Foundation.Services;

namespace EasiSign.Shell
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : SingleInstanceApp, IExtensibleObject<App>
    {
        /// <summary>
        /// construct App
        /// </summary>
        public App() : base("EasiSign 3.0")
        {
            try
            {
                OtherInstanceStartedUp += OnOtherInstanceStartedUp;
                Extensions = new ExtensionCollection<App>(this);
            }
            catch (Exception e)
            {
                LogService.WriteError(e.ToString());
            }
        }

        private void OnOtherInstanceStartedUp(object sender, OtherInstanceStartedUpEventArgs otherInstanceStartedUpEventArgs)
        {
            MessageBox.Show(Lang.Get("Lang.MainWindow.SoftwareIsRun"));
        }

        /// <summary>
        /// Extensions
        /// </summary>
        public IExtensionCollection<App> Extensions { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                var dir = new DirectoryInfo(AppDomain.CurrentDomain.SetupInformation.ApplicationBase);
                //if editor exists in application folder, close launcher
                if (dir.GetFiles().Any(x => x.Name.Equals("EasiSign.Editor.exe")))
                {
                    Environment.Exit(0);
                }
                InitData();
                base.OnStartup(e);
                Extensions.Add(new ShellBootExtension());
                Extensions.Add(new DebugExtension());
                DispatcherUnhandledException += OnDispatcherUnhandledException;
                Exit += delegate (object sender, ExitEventArgs args)
                {
                    ///清理未使用的资源
                    EasiSignStorageManager.ClearUnusedResources();
                    LogService.WriteInfo("结束应用程序" + args.ApplicationExitCode);
                };
                SessionEnding += delegate(object sender, SessionEndingCancelEventArgs args)
                {
                    ServiceManager.OnSaveData();
                };
            }
            catch (Exception exception)
            {
                LogService.WriteFatal(exception);
            }
        }

        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs dispatcherUnhandledExceptionEventArgs)
        {
            ServiceManager.OnSaveData();
            LogService.WriteFatal(dispatcherUnhandledExceptionEventArgs.Exception);
            dispatcherUnhandledExceptionEventArgs.Handled = true;
        }

        /// <summary>
        /// Data initialization
        /// </summary>
        private void InitData()
        {
            InitPath();
            var dir = new DirectoryInfo(EditorServiceManager.AppConfigService.AppStoragePath);
            if (dir.GetFiles().Any())
            {
                ServiceManager.IsReOpen = true;
                UpdateImagePathInList();
            }
            InitShowingMode();
            InitLanguage();
            InitBrush();
            InitPassword();
        }

        /// <summary>
        /// Initialize password
        /// </summary>
        private void InitPassword()
        {
            //在这里解密勾选记住密码
            var sourceString = EditorServiceManager.AppConfigService.EasiSignConfigurator.Get(EditorServiceManager.AppConfigService.PwdString, "null");            
            if (sourceString.Equals("null") || string.IsNullOrEmpty(sourceString))
            {
                ServiceManager.PassWord = "null";           
            }
            else
            {
                ServiceManager.PassWord = EncryptHelper.DecryptString(sourceString, EditorServiceManager.AppConfigService.EasiSignConfigurator.Get("key", (string)null));             
            }
        }

        /// <summary>
        /// Initialize showing mode
        /// </summary>
        private void InitShowingMode()
        {
            if (EditorServiceManager.AppConfigService.EasiSignConfigurator.Get("ShowingMode", "Double").Equals("Double"))
            {
                ServiceManager.EasiSignShowMode = ShowingMode.Double;
            }
            else
            {
                ServiceManager.EasiSignShowMode = ShowingMode.Single;
            }
        }

        private void InitBrush()
        {
            try
            {
                UpdateImagePathInConfig();
                ServiceManager.MainBackgroundPath = EditorServiceManager.AppConfigService.EasiSignConfigurator.Get(EditorServiceManager.AppConfigService.ContentBackgroundString, (string)null);
                if (ServiceManager.EasiSignShowMode == ShowingMode.Double)
                {
                    ServiceManager.CoverBrush = new ImageBrush(new BitmapImage(new Uri(EditorServiceManager.AppConfigService.EasiSignConfigurator.Get(EditorServiceManager.AppConfigService.DoubleCoverString, (string)null), UriKind.RelativeOrAbsolute))) { Stretch = Stretch.Fill };
                    ServiceManager.DoublePageContentBrush = new ImageBrush(
                        new BitmapImage(
                            new Uri(
                                EditorServiceManager.AppConfigService.EasiSignConfigurator.Get(
                                    EditorServiceManager.AppConfigService.DoublePageContentString, (string)null), UriKind.RelativeOrAbsolute))) { Stretch = Stretch.Fill };
                }
                else
                {
                    ServiceManager.CoverBrush = new ImageBrush(new BitmapImage(new Uri(EditorServiceManager.AppConfigService.EasiSignConfigurator.Get(EditorServiceManager.AppConfigService.SingleCoverString, (string)null), UriKind.RelativeOrAbsolute))) { Stretch = Stretch.Fill };
                    ServiceManager.SinglePageContentBrush = new ImageBrush(
                        new BitmapImage(
                            new Uri(
                                EditorServiceManager.AppConfigService.EasiSignConfigurator.Get(
                                    EditorServiceManager.AppConfigService.SinglePageContentString, (string)null), UriKind.RelativeOrAbsolute))) { Stretch = Stretch.Fill };
                }
            }
            catch (Exception e)
            {
                LogService.WriteError(e);
            }
        }

        private void InitPath()
        {
            EditorServiceManager.AppConfigService.AppDataFolderPath = EditorServiceManager.AppConfigService.AppStartDir;
        }

        /// <summary>
        /// Initialize language settings
        /// </summary>
        private void InitLanguage()
        {
            try
            {
                var directory = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, @"Resources\Lang");
                CultureManager.CultureDirectory = directory;
                CultureManager.LanguageConfigFile = Path.Combine(directory, "Lang.ini");
                CultureManager.SetCurrentCulture(GetLanguage());
            }
            catch (Exception e)
            {
                LogService.WriteError(e);
            }
        }
        
        /// <summary>
        /// Update image path in list
        /// </summary>
        private void UpdateImagePathInList()
        {
            var xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            var xmlName = EditorServiceManager.AppConfigService.EasiSignConfigurator.GetString(EditorServiceManager.AppConfigService.NewestListString, "list1.xml");
            var fileName = Path.Combine(EditorServiceManager.AppConfigService.AppStoragePath, xmlName);
            try
            {
                xmlDoc.Load(fileName);
                UpdateImagePathInner(xmlDoc);
            }
            catch (Exception e)
            {
                LogService.WriteError("list wrong        " + e);
                return;
            }
            xmlDoc.Save(fileName);
        }

        private static void UpdateImagePathInner(XmlDocument xmlDoc)
        {
            foreach (var child in xmlDoc.SelectSingleNode("ArrayOfPageData").ChildNodes)
            {
                var element = (XmlElement) child;
                foreach (XmlElement ele in element.ChildNodes)
                {
                    if (ele.Name.Equals("ImagePath") || ele.Name.Equals("NormalImagePath"))
                    {
                        ele.InnerText = Path.Combine(EditorServiceManager.AppConfigService.AppDataFolderPath, ele.InnerText.Substring(ele.InnerText.LastIndexOf("Temp", StringComparison.Ordinal)));
                    }
                }
            }
        }

        /// <summary>
        /// Update image path in configuration
        /// </summary>
        private void UpdateImagePathInConfig()
        {
            try
            {
                if (ServiceManager.IsReOpen)
                {
                    var defaultContentBackgroundPath = EditorServiceManager.AppConfigService.EasiSignConfigurator.Get(EditorServiceManager.AppConfigService.DefaultContentBackgroundString, (string)null);
                    EditorServiceManager.AppConfigService.EasiSignConfigurator.SetString(EditorServiceManager.AppConfigService.DefaultContentBackgroundString, Path.Combine(EditorServiceManager.AppConfigService.AppStartDir, defaultContentBackgroundPath.Substring(defaultContentBackgroundPath.LastIndexOf("Temp"))));
                }
                //Warning! Careful! 注意！小心！Don't change the order!
                var contentBackground = EditorServiceManager.AppConfigService.EasiSignConfigurator.Get(EditorServiceManager.AppConfigService.ContentBackgroundString, (string)null);
                EditorServiceManager.AppConfigService.EasiSignConfigurator.SetString(EditorServiceManager.AppConfigService.ContentBackgroundString, Path.Combine(EditorServiceManager.AppConfigService.AppStartDir, contentBackground.Substring(contentBackground.LastIndexOf("Temp"))));
                if (ServiceManager.EasiSignShowMode == ShowingMode.Double)
                {
                    var doubleCover = EditorServiceManager.AppConfigService.EasiSignConfigurator.Get(EditorServiceManager.AppConfigService.DoubleCoverString, (string)null);
                    EditorServiceManager.AppConfigService.EasiSignConfigurator.SetString(EditorServiceManager.AppConfigService.DoubleCoverString, Path.Combine(EditorServiceManager.AppConfigService.AppStartDir, doubleCover.Substring(doubleCover.LastIndexOf("Temp"))));

                }
                else
                {
                    var singleCover = EditorServiceManager.AppConfigService.EasiSignConfigurator.Get(EditorServiceManager.AppConfigService.SingleCoverString, (string)null);
                    EditorServiceManager.AppConfigService.EasiSignConfigurator.SetString(EditorServiceManager.AppConfigService.SingleCoverString, Path.Combine(EditorServiceManager.AppConfigService.AppStartDir, singleCover.Substring(singleCover.LastIndexOf("Temp"))));
                }
                var SinglePageContent = EditorServiceManager.AppConfigService.EasiSignConfigurator.Get(EditorServiceManager.AppConfigService.SinglePageContentString, "null");
                if (!SinglePageContent.Equals("null"))
                {
                    EditorServiceManager.AppConfigService.EasiSignConfigurator.SetString(EditorServiceManager.AppConfigService.SinglePageContentString, Path.Combine(EditorServiceManager.AppConfigService.AppStartDir, SinglePageContent.Substring(SinglePageContent.LastIndexOf("Temp"))));
                }
                var DoublePageContent = EditorServiceManager.AppConfigService.EasiSignConfigurator.Get(EditorServiceManager.AppConfigService.DoublePageContentString, "null");
                if (!DoublePageContent.Equals("null"))
                {
                    EditorServiceManager.AppConfigService.EasiSignConfigurator.SetString(EditorServiceManager.AppConfigService.DoublePageContentString, Path.Combine(EditorServiceManager.AppConfigService.AppStartDir, DoublePageContent.Substring(DoublePageContent.LastIndexOf("Temp"))));
                }
            }
            catch (Exception e)
            {
                LogService.WriteError(e);
            }
        }

        private string GetLanguage()
        {
            var lang = EditorServiceManager.AppConfigService.EasiSignConfigurator.Get(EditorServiceManager.AppConfigService.LanguageString, "");
            EditorServiceManager.AppConfigService.AppLang = lang;
            return lang;
        }
    }

    namespace Properties
    {

        [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
        internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
        {
            private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

            public static Settings Default
            {
                get
                {
                    return defaultInstance;
                }
            }
        }

    }

}

/*
 * Runs the editor window where the user picks a content background, covers and book pages for a
 * single-page or double-page sign, then saves it to a folder. Each image arrives through
 * InsertImage or through a template. It is applied to one of six brush properties, its button is
 * marked as set, a flag is raised in the Background, Cover and Content dictionary for its mode,
 * and its path is handed to EditorStorage. Four borders (single or double, each as cover or
 * content) are shown one at a time through SwitchBorder. SwitchBorder reads the border's name to
 * set the current content mode and showing mode, and it writes the showing mode to config. Save
 * first writes the title settings to config, then refuses to go on while any flag for the current
 * mode is false, and only then asks for a folder for EasiSignCreator. Loading shows the double
 * cover, refreshes button captions and, after a delay, may open the template chooser.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using Sytazo.EasiSign.Editor.Views;
using Sytazo.EasiSign.Utils;
using Sytazo.EasiSign.Utils.Storage;
using Sytazo.Windows;
using Sytazo.Windows.Media;
using EasiSign.Business.CheckUpdate;
using Microsoft.Win32;
using Sytazo.IO.Configuration;

namespace Sytazo.EasiSign.Editor
{
    /// <summary>
    /// EditorMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EditorMainWindow
    {
        /// <summary>
        /// Default content background is an image packed in the assembly, stretched to fill. As
        /// with any WPF metadata default, one brush instance serves every window until a value is
        /// set.
        /// </summary>
        public static readonly DependencyProperty ContentBackgroundBrushProperty =
            DependencyProperty.Register("ContentBackgroundBrush", typeof (Brush), typeof (EditorMainWindow),
                new PropertyMetadata(new ImageBrush(new BitmapImage(new Uri(@"pack://application:,,,/EasiSign.Editor;component/Resources/Editor/content_bg.png",
                    UriKind.RelativeOrAbsolute)))
                {
                    Stretch = Stretch.Fill
                }));

        /// <summary>
        /// Default single-page cover. It stays in use until a cover image is inserted or a template
        /// is applied.
        /// </summary>
        public static readonly DependencyProperty SinglePageCoverBrushProperty =
            DependencyProperty.Register("SinglePageCoverBrush", typeof (Brush), typeof (EditorMainWindow),
                new PropertyMetadata(new ImageBrush(new BitmapImage(new Uri(@"pack://application:,,,/EasiSign.Editor;component/Resources/Editor/cover_Single_bg.png",
                    UriKind.RelativeOrAbsolute)))
                {
                    Stretch = Stretch.Fill
                }));

        /// <summary>
        /// Default double-page cover. The page-flip animations also use it as the front face of the
        /// turning page.
        /// </summary>
        public static readonly DependencyProperty DoublePageCoverBrushProperty =
            DependencyProperty.Register("DoublePageCoverBrush", typeof (Brush), typeof (EditorMainWindow),
                new PropertyMetadata(new ImageBrush(new BitmapImage(new Uri(@"pack://application:,,,/EasiSign.Editor;component/Resources/Editor/cover_bg.png",
                    UriKind.RelativeOrAbsolute)))
                {
                    Stretch = Stretch.Fill
                }));

        /// <summary>
        /// Default single-page content image. It is replaced by InsertSinglePageContentButton or
        /// ChangeTemplate.
        /// </summary>
        public static readonly DependencyProperty SinglePageContentBrushProperty =
            DependencyProperty.Register("SinglePageContentBrush", typeof (Brush), typeof (EditorMainWindow),
                new PropertyMetadata( new ImageBrush(new BitmapImage(new Uri(@"pack://application:,,,/EasiSign.Editor;component/Resources/Editor/image_single_content.png",
                    UriKind.RelativeOrAbsolute)))
                {
                    Stretch = Stretch.Fill
                }));

        /// <summary>
        /// Default left half of the open double-page book. The flip animations clone it and mirror
        /// the clone, so this value itself is never mirrored.
        /// </summary>
        public static readonly DependencyProperty DoublePageContentLeftBrushProperty =
            DependencyProperty.Register("DoublePageContentLeftBrush", typeof (Brush), typeof (EditorMainWindow),
                new PropertyMetadata(new ImageBrush(new BitmapImage(new Uri(@"pack://application:,,,/EasiSign.Editor;component/Resources/Editor/image_content_left.png",
                    UriKind.RelativeOrAbsolute)))
                {
                    Stretch = Stretch.Fill
                }));

        /// <summary>
        /// Default right half of the open double-page book. It is set together with the left half
        /// from the same image file.
        /// </summary>
        public static readonly DependencyProperty DoublePageContentRightBrushProperty =
            DependencyProperty.Register("DoublePageContentRightBrush", typeof (Brush), typeof (EditorMainWindow),
                new PropertyMetadata(new ImageBrush(new BitmapImage(new Uri(@"pack://application:,,,/EasiSign.Editor;component/Resources/Editor/image_content_right.png",
                    UriKind.RelativeOrAbsolute)))
                {
                    Stretch = Stretch.Fill
                }));

        /// <summary>
        /// Tracks whether Background, Cover and Content have been set for double mode. Save blocks
        /// while any value is false. Each key is also joined to "EasiSign.Editor." to form a Lang
        /// key in the save warning, so renaming a key changes the text that is looked up.
        /// </summary>
        private readonly Dictionary<string, bool> _doubleSettingItemDictionary;

        /// <summary>
        /// Same three flags for single mode. Background is raised in both dictionaries at once
        /// because one content background serves both modes.
        /// </summary>
        private readonly Dictionary<string, bool> _singleSettingItemDictionary;

        /// <summary>
        /// Initial folder for the image open dialog. It starts at Resources/Material under the
        /// application base. After each image passes the extension check, it becomes that file's
        /// folder, so the next dialog opens where the user last picked.
        /// </summary>
        private string _defaultDir = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "Resources", "Material");

        /// <summary>
        /// The one border among the four that is currently visible. It is null until the first
        /// SwitchBorder call in Loaded, which is why SwitchBorder checks for null.
        /// </summary>
        private Border _currentBorder;

        /// <summary>
        /// Cover or Content, set only by SwitchBorder from the visible border's name.
        /// SwitchShowingMode reads it to keep the same kind of view when changing modes.
        /// </summary>
        private ShowingContentMode _currentShowingContentMode;

        /// <summary>
        /// Single or Double, set through ChangeCurrentShowingMode whenever a border is shown. Save
        /// uses it to choose which dictionary to check, and the template window receives it.
        /// </summary>
        private ShowingMode _currentShowingMode;

        /// <summary>
        /// The dictionaries are filled here, before Loaded, so every insert handler and
        /// ChangeTemplate finds all three keys when it sets a flag.
        /// </summary>
        public EditorMainWindow()
        {
            InitializeComponent();
            // Work that touches named elements and config waits for Loaded. It shows the double
            // cover first, which also stores Double as the showing mode.
            Loaded += (sender, args) =>
            {
                SwitchBorder(DoublePageTopCoverBorder);
                DynamicChangeLanguage();
                Closing += (o, eventArgs) =>
                {
                    // Disposes CheckUpdate when the window closes. The handler is attached only
                    // once Loaded has run.
                    CheckUpdate.Dispose();
                };
                // The template chooser is scheduled through DispatcherTask with 500, so the main
                // window appears before the modal chooser.
                DispatcherTask.Start(500, ShowTemplateWin);
                // A language change re-runs the caption refresh so each insert button keeps its
                // set or unset wording in the new language.
                EditorServiceManager.AppConfigService.LanguageChanged += lang =>
                {
                    DynamicChangeLanguage();
                };
            };
            Deactivated += OnDeactivated;
            Activated += OnActivated;
            // All flags start false, so Save refuses until every part has been set for the current
            // mode.
            _doubleSettingItemDictionary = new Dictionary<string, bool>
                {
                    {"Background", false},
                    {"Cover", false},
                    {"Content", false}
                };
            _singleSettingItemDictionary = new Dictionary<string, bool>
                {
                    {"Background", false},
                    {"Cover", false},
                    {"Content", false}
                };
        }

        /// <summary>
        /// Undoes both effects of OnDeactivated: it restores the active title bar colour and hides
        /// the dim overlay.
        /// </summary>
        private void OnActivated(object sender, EventArgs eventArgs)
        {
            TitleBar.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f1af36"));
            CoverGrid.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Another window of this app taking activation gets the dim overlay. A switch to another
        /// application only gets the lighter title bar. With the main window plus one
        /// EasiSignDialog, windowCount is 2 and the overlay shows. With the main window plus an
        /// UpdateWindow, windowCount is 2 - 1 = 1 and it does not. An open TipsWindow also
        /// suppresses the overlay.
        /// </summary>
        private void OnDeactivated(object sender, EventArgs eventArgs)
        {
            // This count includes this main window itself, which is why a count of 1 means no
            // other window of the app is open.
            var windowCount = Application.Current.Windows.Count;
            if (Application.Current.Windows.OfType<UpdateWindow>().Any())
            {
                windowCount--;
            }
            if (windowCount == 1||(Application.Current.Windows.OfType<TipsWindow>().Any())) //已没有更新弹窗
            {
                TitleBar.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#edb859"));
                return;
            }
            // Reached only when another window of this app, other than an UpdateWindow or
            // TipsWindow, is open; the editor is then dimmed behind it.
            CoverGrid.Visibility = Visibility.Visible;
        }

        public Brush ContentBackgroundBrush
        {
            get { return (Brush) GetValue(ContentBackgroundBrushProperty); }
            set { SetValue(ContentBackgroundBrushProperty, value); }
        }

        public Brush SinglePageCoverBrush
        {
            get { return (Brush) GetValue(SinglePageCoverBrushProperty); }
            set { SetValue(SinglePageCoverBrushProperty, value); }
        }

        public Brush DoublePageCoverBrush
        {
            get { return (Brush) GetValue(DoublePageCoverBrushProperty); }
            set { SetValue(DoublePageCoverBrushProperty, value); }
        }

        public Brush SinglePageContentBrush
        {
            get { return (Brush) GetValue(SinglePageContentBrushProperty); }
            set { SetValue(SinglePageContentBrushProperty, value); }
        }

        public Brush DoublePageContentLeftBrush
        {
            get { return (Brush) GetValue(DoublePageContentLeftBrushProperty); }
            set { SetValue(DoublePageContentLeftBrushProperty, value); }
        }

        public Brush DoublePageContentRightBrush
        {
            get { return (Brush) GetValue(DoublePageContentRightBrushProperty); }
            set { SetValue(DoublePageContentRightBrushProperty, value); }
        }

        #region 窗体的的基础效果

        /// <summary>
        /// Caps the title length by its rendered size. Once TitleTextBox is at least 605 wide, any
        /// key other than Delete, Backspace, Left or Right is swallowed. Example: at width 610 with
        /// nothing selected, pressing A is handled and no character is inserted. With text
        /// selected, typing still passes, so the selection can be replaced. RenderSize comes from
        /// the last layout pass, so the check lags by one keystroke.
        /// </summary>
        private void TitleTextBox_OnPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            var isEditingKey = e.Key == System.Windows.Input.Key.Delete || e.Key == System.Windows.Input.Key.Back ||
                               e.Key == System.Windows.Input.Key.Left || e.Key == System.Windows.Input.Key.Right;
            if (TitleTextBox.RenderSize.Width >= 605 &&
                !isEditingKey &&  string.IsNullOrEmpty(TitleTextBox.SelectedText))
            {
                e.Handled = true;
            }
        }

        #endregion

        #region 聚焦点的上移机制，主要为应用全局聚焦和注销聚焦功能

        /// <summary>
        /// Any mouse press on the window moves focus to FocusGotter, which pulls focus off the
        /// title box and runs FocusGotter_OnGotFocus.
        /// </summary>
        private void EditorMainWindow_OnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            FocusGotter.Focus();
        }

        /// <summary>
        /// Clicks routed to the window do the same as a mouse press, so buttons that take the press
        /// still end title editing.
        /// </summary>
        private void EditorMainWindow_OnClick(object sender, RoutedEventArgs e)
        {
            FocusGotter.Focus();
        }

        /// <summary>
        /// 当全局获取聚焦，也表示输入框以及字体编辑取消了聚焦，此时实现的效果，是隐藏选定的字体框，隐藏输入框的框，
        /// 隐藏提示语句，实现让输入框的表现看起来像 TextBlock
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FocusGotter_OnGotFocus(object sender, RoutedEventArgs e)
        {
            TitleTextBorder.BorderBrush = new SolidColorBrush(Colors.Transparent);
            TextEditorPanel.Visibility = Visibility.Hidden;
            // Fades the template tips out over one second. ShowTemplateWin is the code that fades
            // them back in.
            TemplateTipsBorder.BeginAnimation(OpacityProperty, new DoubleAnimation(0, TimeSpan.FromSeconds(1)));
        }

        /// <summary>
        /// 请求聚焦输入框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TitleTextBox_OnGotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            TitleTextBorder.BorderBrush =
                new SolidColorBrush((Color) ColorConverter.ConvertFromString("#f09c34"));
            //UP UI
            TextEditorPanel.Visibility = Visibility.Visible;
            // The watermark is hidden for the whole editing session. The lost-focus handler
            // decides whether it comes back.
            TitleWaterMarkTextBlock.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 输入框失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TitleTextBox_OnLostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            //UI RESTORE
            if (string.IsNullOrEmpty(TitleTextBox.Text.Trim()))
            {
                // Text of only whitespace counts as empty, so the watermark returns over it.
                TitleWaterMarkTextBlock.Visibility = Visibility.Visible;
            }
        }

        private void TitleTextBox_OnMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Hover feedback is skipped while editing, so the orange focus border set on keyboard
            // focus is not overwritten by black or transparent.
            if (TitleTextBox.IsKeyboardFocused)
            {
                return;
            }
            TitleTextBorder.BorderBrush = new SolidColorBrush((Colors.Black));
        }

        private void TitleTextBox_OnMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (TitleTextBox.IsKeyboardFocused)
            {
                return;
            }
            //UI RESTORE
            TitleTextBorder.BorderBrush = new SolidColorBrush((Colors.Transparent));
        }

        #endregion

        #region 工具栏点击

        /// <summary>
        /// The panel's font family, size, colour and weight go straight onto TitleTextBox. Save
        /// reads them back from the box to store in config.
        /// </summary>
        private void TextEditorPanel_OnFontFamilyEdited(object sender, TextEditArgs e)
        {
            TitleTextBox.FontFamily = e.FontFamily;
        }

        private void TextEditorPanel_OnFontSizeEdited(object sender, TextEditArgs e)
        {
            TitleTextBox.FontSize = e.FontSize;
        }

        private void TextEditorPanel_OnForegroundEdited(object sender, TextEditArgs e)
        {
            TitleTextBox.Foreground = e.ForegroundBrush;
        }

        private void TextEditorPanel_OnFontWeightEdited(object sender, TextEditArgs e)
        {
            TitleTextBox.FontWeight = e.FontWeight;
        }

        private void TitleBarUC_OnOnMinimized(object sender, EventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Asks before exiting. The window closes only when the dialog reports true; any other
        /// result leaves the editor open.
        /// </summary>
        private void TitleBarUC_OnOnClosed(object sender, EventArgs e)
        {
            var dia = new EasiSignDialog
            {
                LeftButtonContent = Lang.Get("EasiSign.Editor.Yes"),
                RightButtonContent = Lang.Get("EasiSign.Editor.No"),
                TextContent = Lang.Get("EasiSign.Editor.ExitConfirm"),
                ButtonType = 1,
                Owner = Application.Current.MainWindow
            };
            dia.EasiSignDialogResult += (n) =>
                                        {
                                            if (n)
                                            {
                                                Close();
                                            }
                                        };
            dia.ShowDialog();
        }

        /// <summary>
        /// Opens the lottery password window as a modal. On a false result, UnCheckFromOuterFlag is
        /// set on the toolbar just before the check box is cleared.
        /// </summary>
        private void ToolBarUC_OnOnLotterySettingChecked(object sender, EventArgs e)
        {
            var settingWindow = new LotteryPasswordSettingWindow()
            {
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            settingWindow.PasswordSettingResult += (b) =>
                                                   {
                                                       if (!b)
                                                       {
                                                           ToolBarUc.UnCheckFromOuterFlag = true;
                                                           ToolBarUc.LotterySettingCheckBox.IsChecked = false;
                                                       }
                                                   };
            settingWindow.ShowDialog();
        }

        /// <summary>
        /// Turning the lottery setting off stores the literal text "null" as the password value and
        /// shows a tip saying the password was cancelled.
        /// </summary>
        private void ToolBarUC_OnOnLotterySettingUnChecked(object sender, EventArgs e)
        {
            EditorServiceManager.AppConfigService.EasiSignConfigurator.SetString(EditorServiceManager.AppConfigService.PwdString, "null");
            EditorServiceManager.ShowTipsWindow(Lang.Get("EasiSign.Editor.PasswordSettingCancel"));
        }

        /// <summary>
        /// Title text, font family, size, weight and foreground are written to config before any
        /// check, so they are stored even when the save stops early. CameraInterval is always
        /// written as 500.
        /// </summary>
        private void ToolBarUC_OnOnSaved(object sender, EventArgs e)
        {
            EditorServiceManager.AppConfigService.EasiSignConfigurator.SetString(EditorServiceManager.AppConfigService.TitleString,
                TitleTextBox.Text);
            EditorServiceManager.AppConfigService.EasiSignConfigurator.SetString(EditorServiceManager.AppConfigService.TitleFontFamilyString,
                TitleTextBox.FontFamily.Source);
            EditorServiceManager.AppConfigService.EasiSignConfigurator.SetString(
                EditorServiceManager.AppConfigService.TitleFontSizeString,
                TitleTextBox.FontSize.ToString());
            EditorServiceManager.AppConfigService.EasiSignConfigurator.SetString(
                EditorServiceManager.AppConfigService.TitleFontWeightString, TitleTextBox.FontWeight.ToString());
            // For a SolidColorBrush, ToString gives its colour as #AARRGGBB text, which is what
            // ends up in config.
            EditorServiceManager.AppConfigService.EasiSignConfigurator.SetString(EditorServiceManager.AppConfigService.TitleForegroundString,
                TitleTextBox.Foreground.ToString());
            EditorServiceManager.AppConfigService.EasiSignConfigurator.SetInt32("CameraInterval", 500);
            var dia = new EasiSignDialog
                {
                    ButtonType = 0,
                    OneButtonContent = Lang.Get("EasiSign.Editor.Confirm")
                };
            var sb = new StringBuilder();
            // Only the current mode's dictionary is checked. Unset parts of the other mode never
            // block saving.
            if (_currentShowingMode == ShowingMode.Double)
            {
                if (_doubleSettingItemDictionary.Values.Any(x => !x))
                {
                    // Builds the warning from the unset keys, each looked up in Lang and followed
                    // by "、". Example: in double mode with Cover and Content unset, the text is
                    // the Cover text, "、", the Content text, a space, then the UnSet text.
                    foreach (var keyValuePair in _doubleSettingItemDictionary)
                    {
                        if (keyValuePair.Value == false)
                        {
                            sb.Append(Lang.Get("EasiSign.Editor." + keyValuePair.Key) + "、");
                        }
                    }
                    // Drops the trailing "、". The Any check above guarantees at least one key was
                    // appended, so the builder is never empty here.
                    sb.Remove(sb.Length - 1, 1);
                    sb.Append(" ");
                    sb.Append(Lang.Get("EasiSign.Editor.UnSet"));
                    dia.TextContent = sb.ToString();
                    dia.Owner = Application.Current.MainWindow;
                    dia.ShowDialog();
                    return;
                }
            }
            if (_currentShowingMode == ShowingMode.Single)
            {
                if (_singleSettingItemDictionary.Values.Any(x => !x))
                {
                    foreach (var keyValuePair in _singleSettingItemDictionary)
                    {
                        if (keyValuePair.Value == false)
                        {
                            sb.Append(Lang.Get("EasiSign.Editor." + keyValuePair.Key) + "、");
                        }
                    }
                    sb.Remove(sb.Length - 1, 1);
                    sb.Append(" ");
                    sb.Append(Lang.Get("EasiSign.Editor.UnSet"));
                    dia.TextContent = sb.ToString();
                    dia.Owner = Application.Current.MainWindow;
                    dia.ShowDialog();
                    return;
                }
            }
            dia.Close();
            // The folder is chosen with the Windows Forms dialog. Anything but OK returns without
            // creating output.
            var folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            if (folderBrowser.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            // The sign is built only after the config writes above and only when every part for
            // the current mode is set.
            EasiSignCreator.CreateEasiSign(folderBrowser.SelectedPath);
        }

        private void ToolBarUC_OnOnSetting(object sender, EventArgs e)
        {
            var setting = new SettingWindow()
            {
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            setting.ShowDialog();
        }

        /// <summary>
        /// About opens modeless with Show, so the editor stays usable while it is open; it is still
        /// owned by the main window.
        /// </summary>
        private void ShowAbout(object sender, EventArgs e)
        {
            Window about = new AboutWindow();
            about.Owner = Application.Current.MainWindow;
            about.Show();
        }

        #endregion

        #region 插入图片的回调函数

        /// <summary>
        /// InsertImage returns an empty string on cancel or on a bad file, so nothing changes then.
        /// Otherwise the brush is replaced, the caption switches to its modify wording, Background
        /// is raised for both modes, and the path is stored as ContentBackground.
        /// </summary>
        private void InsertContentBackgroundButton_OnInsertImageClick(object sender, RoutedEventArgs e)
        {
            var path = InsertImage();
            if (string.IsNullOrEmpty(path)) return;
            ContentBackgroundBrush = new ImageBrush(new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute)))
            {
                Stretch = Stretch.Fill
            };
            InsertContentBackgroundButton.BeenSet = true;
            InsertContentBackgroundButton.Text = Lang.Get("EasiSign.Editor.ModifyContentBackground");
            _doubleSettingItemDictionary["Background"] = true;
            _singleSettingItemDictionary["Background"] = true;
            EditorServiceManager.EditorStorage.SaveImage(path, ImageCatchType.ContentBackground);
        }

        /// <summary>
        /// The chosen image is loaded into a MainPageUC that never joins the visual tree. The cover
        /// brush is built from what TakeWhileNotOnVisualTree returns for that control. Only the
        /// single-mode Cover flag is raised.
        /// </summary>
        private void InsertSinglePageTopCoverButton_OnInsertImageClick(object sender, RoutedEventArgs e)
        {
            var path = InsertImage();
            if (string.IsNullOrEmpty(path)) return;
            var page = new MainPageUC
            {
                PageImageBrush = new ImageBrush(new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute)))
                {
                    Stretch = Stretch.Fill
                }
            };
            SinglePageCoverBrush = new ImageBrush(page.TakeWhileNotOnVisualTree())
            {
                Stretch = Stretch.Fill
            };
            InsertSinglePageTopCoverButton.BeenSet = true;
            InsertSinglePageTopCoverButton.Text = Lang.Get("EasiSign.Editor.ModifyCover");
            _singleSettingItemDictionary["Cover"] = true;
            EditorServiceManager.EditorStorage.SaveImage(path, ImageCatchType.SingleCover);
        }

        /// <summary>
        /// Same path for the double cover, using a RightFlipPageUC. Only the double-mode Cover flag
        /// changes.
        /// </summary>
        private void InsertDoublePageTopCoverButton_OnInsertImageClick(object sender, RoutedEventArgs e)
        {
            var path = InsertImage();
            if (string.IsNullOrEmpty(path)) return;
            var page = new RightFlipPageUC
            {
                PageImageBrush = new ImageBrush(new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute)))
                {
                    Stretch = Stretch.Fill
                }
            };
            DoublePageCoverBrush = new ImageBrush(page.TakeWhileNotOnVisualTree());
            InsertDoublePageTopCoverButton.BeenSet = true;
            InsertDoublePageTopCoverButton.Text = Lang.Get("EasiSign.Editor.ModifyCover");
            _doubleSettingItemDictionary["Cover"] = true;
            EditorServiceManager.EditorStorage.SaveImage(path, ImageCatchType.DoubleCover);
        }

        /// <summary>
        /// Single content goes through a MainPageUC like the single cover and raises only the
        /// single-mode Content flag.
        /// </summary>
        private void InsertSinglePageContentButton_OnInsertImageClick(object sender, RoutedEventArgs e)
        {
            var path = InsertImage();
            if (string.IsNullOrEmpty(path)) return;
            var page = new MainPageUC
            {
                PageImageBrush = new ImageBrush(new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute)))
                {
                    Stretch = Stretch.Fill
                }
            };
            SinglePageContentBrush = new ImageBrush(page.TakeWhileNotOnVisualTree());
            InsertSinglePageContentButton.BeenSet = true;
            InsertSinglePageContentButton.Text = Lang.Get("EasiSign.Editor.ModifyBookBackground");
            _singleSettingItemDictionary["Content"] = true;
            EditorServiceManager.EditorStorage.SaveImage(path, ImageCatchType.SingleContent);
        }

        /// <summary>
        /// One file feeds both a left and a right page control. This yields two brushes for the
        /// open book but a single stored DoubleContent path.
        /// </summary>
        private void InsertDoublePageContentButton_OnInsertImageClick(object sender, RoutedEventArgs e)
        {
            var path = InsertImage();
            if (string.IsNullOrEmpty(path)) return;
            var rightPage = new RightFlipPageUC
            {
                PageImageBrush = new ImageBrush(new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute)))
                {
                    Stretch = Stretch.Fill
                }
            };
            var leftPage = new LeftFlipPageUC
            {
                PageImageBrush = new ImageBrush(new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute)))
                {
                    Stretch = Stretch.Fill
                }
            };
            DoublePageContentLeftBrush = new ImageBrush(leftPage.TakeWhileNotOnVisualTree());
            DoublePageContentRightBrush = new ImageBrush(rightPage.TakeWhileNotOnVisualTree());
            InsertDoublePageContentButton.BeenSet = true;
            InsertDoublePageContentButton.Text = Lang.Get("EasiSign.Editor.ModifyBookBackground");
            _doubleSettingItemDictionary["Content"] = true;
            EditorServiceManager.EditorStorage.SaveImage(path, ImageCatchType.DoubleContent);
        }

        #endregion

        #region 切换按钮的点击事件处理

        /// <summary>
        /// Returning in single mode switches straight back to the cover border, with no animation.
        /// </summary>
        private void SinglePageReturnImageButton_OnClick(object sender, RoutedEventArgs e)
        {
            SwitchBorder(SinglePageTopCoverBorder);
        }

        private void DoublePageReturnImageButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The left content half is hidden while the page turns, so the turning page is not
            // drawn over a duplicate. The completion handler shows it again.
            DoublePageContentLeftGrid.Visibility = Visibility.Hidden;
            // The left brush is cloned before mirroring, so the ScaleTransform of -1 on X about
            // its centre never alters DoublePageContentLeftBrush itself.
            var leftBrush = DoublePageContentLeftBrush.CloneCurrentValue();
            leftBrush.RelativeTransform = new ScaleTransform(-1, 1)
                {
                    CenterX = .5,
                    CenterY = .5
                };
            // Turns the page from 180 to 360. The border switches back to the cover only when the
            // animation completes, unlike opening, which switches first.
            var mv3D = new BookPageMv3D(DoublePageCoverBrush, leftBrush)
            {
                AngleStart = 180,
                AngleEnd = 360
            };
            // The quad is sized from the cover grid's current layout; see GetPagePositions.
            mv3D.MeshGeometry3DPositions = GetPagePositions();
            mv3D.OnAnimationCompleted += () =>
            {
                DoublePageContentLeftGrid.Visibility = Visibility.Visible;
                // The 3D model is removed after each run, so repeated clicks do not pile models
                // into RootViewport3D.
                RootViewport3D.Children.Remove(mv3D.ModelVisual3DInstance);
                SwitchBorder(DoublePageTopCoverBorder);
            };
            mv3D.InitData();
            RootViewport3D.Children.Add(mv3D.ModelVisual3DInstance);
            mv3D.GoAnimation();
        }

        /// <summary>
        /// Opening switches to the content border first, so the book is behind the page as it
        /// turns. The same mirrored clone of the left half and the same mesh are used, but with
        /// BookPageMv3D's own default angles.
        /// </summary>
        private void OpenDoublePageBookImageButton_OnClick(object sender, RoutedEventArgs e)
        {
            DoublePageContentLeftGrid.Visibility = Visibility.Hidden;
            SwitchBorder(DoublePageContentBorder);
            var leftBrush = DoublePageContentLeftBrush.CloneCurrentValue();
            leftBrush.RelativeTransform = new ScaleTransform(-1, 1)
            {
                CenterX = .5,
                CenterY = .5
            };
            var mv3D = new BookPageMv3D(DoublePageCoverBrush, leftBrush);
            mv3D.MeshGeometry3DPositions = GetPagePositions();
            mv3D.InitData();
            mv3D.OnAnimationCompleted += () =>
            {
                DoublePageContentLeftGrid.Visibility = Visibility.Visible;
                RootViewport3D.Children.Remove(mv3D.ModelVisual3DInstance);
            };
            RootViewport3D.Children.Add(mv3D.ModelVisual3DInstance);
            mv3D.GoAnimation();
        }

        /// <summary>
        /// Opening in single mode only swaps borders, with no page-turn animation.
        /// </summary>
        private void OpenSinglePageBookImageButton_OnClick(object sender, RoutedEventArgs e)
        {
            SwitchBorder(SinglePageContentBorder);
        }

        /// <summary>
        /// Both mode buttons go through SwitchShowingMode, which keeps the cover or content view
        /// the user was on.
        /// </summary>
        private void SwitchSinglePageImageButton_OnClick(object sender, RoutedEventArgs e)
        {
            SwitchShowingMode(ShowingMode.Single);
        }

        private void SwitchDoublePageImageButton_OnClick(object sender, RoutedEventArgs e)
        {
            SwitchShowingMode(ShowingMode.Double);
        }

        #endregion

        #region Utilities functions

        /// <summary>
        /// The chooser is shown only while the IsNextTimeNotShow config value equals "false", and a
        /// missing value reads as "false". Every branch ends by fading the template tips in: a 500
        /// ms animation to opacity 1 that starts after one second.
        /// </summary>
        private void ShowTemplateWin()
        {
            if (EditorServiceManager.AppConfigService.EasiSignConfigurator.Get(EditorServiceManager.AppConfigService.IsNextTimeNotShowString, "false")
                .Equals("false"))
            {

                var templateChangeWin = new ContentTemplateChangeWindow
                    {
                        ShowingMode = _currentShowingMode,
                        Owner = Application.Current.MainWindow
                    };
                // After a template is applied, the tips appear one second later. Cancel gives the
                // same fade without changing any images.
                templateChangeWin.OnTemplateSelected += template =>
                    {
                        ChangeTemplate(template);
                        var tipsAnimation = new DoubleAnimation(1, TimeSpan.FromMilliseconds(500))
                        {
                            BeginTime = TimeSpan.FromSeconds(1)
                        };
                        TemplateTipsBorder.BeginAnimation(OpacityProperty, tipsAnimation);
                    };
                templateChangeWin.OnTemplateSelectCancel += () =>
                    {
                        var tipsAnimation = new DoubleAnimation(1, TimeSpan.FromMilliseconds(500))
                        {
                            BeginTime = TimeSpan.FromSeconds(1)
                        };
                        TemplateTipsBorder.BeginAnimation(OpacityProperty, tipsAnimation);
                    };
                templateChangeWin.ShowDialog();
            }
            else
            {
                var tipsAnimation = new DoubleAnimation(1, TimeSpan.FromMilliseconds(500))
                {
                    BeginTime = TimeSpan.FromSeconds(1)
                };
                TemplateTipsBorder.BeginAnimation(OpacityProperty, tipsAnimation);
            }
        }

        /// <summary>
        /// Returns the four corners of the flipping page quad. The quad lies in the plane x = 0,
        /// spanning half the cover height above and below y = 0 and running from z = 0 back to
        /// z = -width. For a 400×600 cover grid the
        /// corners are (0,-300,0), (0,300,0), (0,300,-400) and (0,-300,-400).
        /// </summary>
        private Point3DCollection GetPagePositions()
        {
            // ActualHeight and ActualWidth are 0 before layout, which would give a quad with no
            // size.
            double halfHeight = DoublePageCoverGrid.ActualHeight/2;
            double width = DoublePageCoverGrid.ActualWidth;
            var p1 = new Point3D(0, -halfHeight, 0);
            var p2 = new Point3D(0, halfHeight, 0);
            var p3 = new Point3D(0, halfHeight, -width);
            var p4 = new Point3D(0, -halfHeight, -width);
            return new Point3DCollection(new[] {p1, p2, p3, p4});
        }

        /// <summary>
        /// Changes mode while keeping the kind of view. Example: in Single showing content, asking
        /// for Double shows DoublePageContentBorder. Asking for the current mode does nothing. The
        /// mode field itself is updated inside SwitchBorder, not here.
        /// </summary>
        private void SwitchShowingMode(ShowingMode modeToShow)
        {
            if (_currentShowingMode == modeToShow)
            {
                return;
            }
            if (_currentShowingMode == ShowingMode.Single)
            {
                if (_currentShowingContentMode == ShowingContentMode.Content)
                {
                    SwitchBorder(DoublePageContentBorder);
                }
                else
                {
                    SwitchBorder(DoublePageTopCoverBorder);
                }
            }
            else
            {
                if (_currentShowingContentMode == ShowingContentMode.Content)
                {
                    SwitchBorder(SinglePageContentBorder);
                }
                else
                {
                    SwitchBorder(SinglePageTopCoverBorder);
                }
            }
        }

        /// <summary>
        /// Sets the mode and checks its toggle button so the button state follows border changes
        /// made elsewhere. A value other than Single or Double changes nothing.
        /// </summary>
        private void ChangeCurrentShowingMode(ShowingMode showingMode)
        {
            if (showingMode == ShowingMode.Double)
            {
                _currentShowingMode = ShowingMode.Double;
                SwitchDoublePageImageButton.IsChecked = true;
            }
            else if (showingMode == ShowingMode.Single)
            {
                _currentShowingMode = ShowingMode.Single;
                SwitchSinglePageImageButton.IsChecked = true;
            }
        }

        /// <summary>
        /// Exactly one border stays visible: the previous one is hidden before the new one is shown
        /// and remembered.
        /// </summary>
        private void SwitchBorder(Border borderToShow)
        {
            if (_currentBorder != null)
            {
                _currentBorder.Visibility = Visibility.Hidden;
            }
            borderToShow.Visibility = Visibility.Visible;
            _currentBorder = borderToShow;
            // Both modes come from the border's Name. "Content" in the name means content view and
            // "Single" means single mode. Example: DoublePageTopCoverBorder contains neither, so
            // it gives Cover and Double. Renaming a border in XAML changes these results.
            if (_currentBorder.Name.Contains("Content"))
            {
                _currentShowingContentMode = ShowingContentMode.Content;
            }
            else
            {
                _currentShowingContentMode = ShowingContentMode.Cover;
            }
            if (_currentBorder.Name.Contains("Single"))
            {
                ChangeCurrentShowingMode(ShowingMode.Single);
                // The showing mode is written to config on every switch, including the first
                // switch at load.
                EditorServiceManager.AppConfigService.EasiSignConfigurator.SetString(EditorServiceManager.AppConfigService.ShowingModeString,EditorServiceManager.AppConfigService.SingleModeString);
            }
            else
            {
                ChangeCurrentShowingMode(ShowingMode.Double);
                EditorServiceManager.AppConfigService.EasiSignConfigurator.SetString(EditorServiceManager.AppConfigService.ShowingModeString, EditorServiceManager.AppConfigService.DoubleModeString);
            }
        }

        /// <summary>
        /// Returns the chosen file's full path, or an empty string on cancel, on an extension not
        /// found in the filter, or on an image that fails to load. Callers check for empty before
        /// changing anything.
        /// </summary>
        private string InsertImage()
        {
            var openFileDialog = new OpenFileDialog
                {
                    Filter = Lang.Get("EasiSign.Editor.ImageFilter"),
                    RestoreDirectory = true,
                    InitialDirectory = _defaultDir,
                    CheckFileExists = true,
                    CheckPathExists = true
                };
            if (openFileDialog.ShowDialog(Application.Current.MainWindow) != true)
            {
                return string.Empty;
            }
            var extension = Path.GetExtension(openFileDialog.FileName);
            // The lowercased extension must appear somewhere in the filter text. Example:
            // "photo.PNG" gives ".png", which is searched for in the localized filter. A file with
            // no extension is rejected.
            if (string.IsNullOrEmpty(extension) || !openFileDialog.Filter.Contains(extension.ToLower()))
            {
                // This warning is shown modeless with Show, while the load-failure warning below
                // is modal.
                new EasiSignDialog
                {
                    OneButtonContent = Lang.Get("EasiSign.Editor.Confirm"),
                    Owner = Application.Current.MainWindow,
                    ButtonType = 0,
                    TextContent = Lang.Get("EasiSign.Editor.InsetImageError")
                }.Show();
                return string.Empty;
            }
            // The next initial folder is updated before the load test, so a file that fails to
            // decode still moves it.
            _defaultDir = Path.GetDirectoryName(openFileDialog.FileName);
            try
            {
                // Building the BitmapImage here is only a probe: a file that cannot be decoded
                // throws and is rejected. The brush is discarded.
                new ImageBrush(new BitmapImage(new Uri(openFileDialog.FileName, UriKind.RelativeOrAbsolute)));
            }
            catch (Exception)
            {
                new EasiSignDialog
                    {
                        ButtonType = 0,
                        TextContent = Lang.Get("EasiSign.Editor.WrongPicFormat"),
                        OneButtonContent = Lang.Get("EasiSign.Editor.Confirm"),
                        Owner = Application.Current.MainWindow
                    }.ShowDialog();
                return string.Empty;
            }
            return openFileDialog.FileName;
        }

        /// <summary>
        /// Opened from the toolbar, the chooser reflects the saved "do not show next time" state in
        /// its check box. A selection goes through OnTemplateSelected; no tips fade is run on this
        /// path.
        /// </summary>
        private void ToolBarUc_OnOnContentTemplateChecked(object sender, EventArgs e)
        {
            var templateChangeWin = new ContentTemplateChangeWindow
                {
                    ShowingMode = _currentShowingMode,
                    Owner = Application.Current.MainWindow
                };
            templateChangeWin.OnTemplateSelected += OnTemplateSelected;
            if (EditorServiceManager.AppConfigService.EasiSignConfigurator.Get(EditorServiceManager.AppConfigService.IsNextTimeNotShowString, "false")
                    .Equals("true"))
            {
                templateChangeWin.NotShowNextTimeCheckBox.IsChecked = true;
            }
            templateChangeWin.ShowDialog();
        }

        private void OnTemplateSelected(PageTemplate pageTemplate)
        {
            ChangeTemplate(pageTemplate);
        }

        /// <summary>
        /// Applies every part at once. All three flags are raised in both dictionaries, so Save's
        /// check passes in either mode afterward. Each part's path is stored with its own
        /// ImageCatchType.
        /// </summary>
        private void ChangeTemplate(PageTemplate pageTemplate)
        {
            // Only the background path is read with RelativeOrAbsolute. The other template paths
            // are created as relative URIs.
            ContentBackgroundBrush = new ImageBrush(new BitmapImage(new Uri(pageTemplate.BackgroundPath, UriKind.RelativeOrAbsolute)))
            {
                Stretch = Stretch.Fill
            };
            InsertContentBackgroundButton.BeenSet = true;
            InsertContentBackgroundButton.Text = Lang.Get("EasiSign.Editor.ModifyContentBackground");
            _doubleSettingItemDictionary["Background"] = true;
            _singleSettingItemDictionary["Background"] = true;
            EditorServiceManager.EditorStorage.SaveImage(pageTemplate.BackgroundPath, ImageCatchType.ContentBackground);

            var singleCoverPage = new MainPageUC
                {
                    PageImageBrush = new ImageBrush(new BitmapImage(new Uri(pageTemplate.SingleCoverPath, UriKind.Relative)))
                        {
                            Stretch = Stretch.Fill
                        }
                };
            SinglePageCoverBrush = new ImageBrush(singleCoverPage.TakeWhileNotOnVisualTree())
                {
                    Stretch = Stretch.Fill
                };
            InsertSinglePageTopCoverButton.BeenSet = true;
            InsertSinglePageTopCoverButton.Text = Lang.Get("EasiSign.Editor.ModifyCover");
            _singleSettingItemDictionary["Cover"] = true;
            EditorServiceManager.EditorStorage.SaveImage(pageTemplate.SingleCoverPath, ImageCatchType.SingleCover);

            var doubleCoverPage = new RightFlipPageUC
                {
                    PageImageBrush = new ImageBrush(new BitmapImage(new Uri(pageTemplate.DoubleCoverPath, UriKind.Relative)))
                        {
                            Stretch = Stretch.Fill
                        }
                };
            DoublePageCoverBrush = new ImageBrush(doubleCoverPage.TakeWhileNotOnVisualTree());
            InsertDoublePageTopCoverButton.BeenSet = true;
            InsertDoublePageTopCoverButton.Text = Lang.Get("EasiSign.Editor.ModifyCover");
            _doubleSettingItemDictionary["Cover"] = true;
            EditorServiceManager.EditorStorage.SaveImage(pageTemplate.DoubleCoverPath, ImageCatchType.DoubleCover);

            var singleContentPage = new MainPageUC
            {
                PageImageBrush = new ImageBrush(new BitmapImage(new Uri(pageTemplate.SingleContentPath, UriKind.Relative)))
                {
                    Stretch = Stretch.Fill
                }
            };
            SinglePageContentBrush = new ImageBrush(singleContentPage.TakeWhileNotOnVisualTree());
            InsertSinglePageContentButton.BeenSet = true;
            InsertSinglePageContentButton.Text = Lang.Get("EasiSign.Editor.ModifyBookBackground");
            _singleSettingItemDictionary["Content"] = true;
            EditorServiceManager.EditorStorage.SaveImage(pageTemplate.SingleContentPath, ImageCatchType.SingleContent);

            // As with inserting, one DoubleContentPath feeds both the right and the left page
            // control.
            var doubleContentRightPage = new RightFlipPageUC
                {
            PageImageBrush = new ImageBrush(new BitmapImage(new Uri(pageTemplate.DoubleContentPath, UriKind.Relative)))
                    {
                        Stretch = Stretch.Fill
                    }
                };
            var doubleContentLeftPage = new LeftFlipPageUC
                {
            PageImageBrush = new ImageBrush(new BitmapImage(new Uri(pageTemplate.DoubleContentPath, UriKind.Relative)))
                    {
                        Stretch = Stretch.Fill
                    }
                };
            DoublePageContentLeftBrush = new ImageBrush(doubleContentLeftPage.TakeWhileNotOnVisualTree());
            DoublePageContentRightBrush = new ImageBrush(doubleContentRightPage.TakeWhileNotOnVisualTree());
            InsertDoublePageContentButton.BeenSet = true;
            InsertDoublePageContentButton.Text = Lang.Get("EasiSign.Editor.ModifyBookBackground");
            _doubleSettingItemDictionary["Content"] = true;
            EditorServiceManager.EditorStorage.SaveImage(pageTemplate.DoubleContentPath, ImageCatchType.DoubleContent);
        }

        /// <summary>
        /// Picks each button's caption from its BeenSet state: modify wording once an image is set,
        /// insert or change wording otherwise. It runs at load and on every language change, so
        /// captions never fall back to the unset wording after a switch.
        /// </summary>
        private void DynamicChangeLanguage()
        {
            InsertContentBackgroundButton.Text = InsertContentBackgroundButton.BeenSet
                                                     ? Lang.Get("EasiSign.Editor.ModifyContentBackground")
                                                     : Lang.Get("EasiSign.Editor.ChangeContentBackground");
            InsertSinglePageTopCoverButton.Text = InsertSinglePageTopCoverButton.BeenSet
                                                      ? Lang.Get("EasiSign.Editor.ModifyCover")
                                                      : Lang.Get("EasiSign.Editor.InsertCover");
            InsertDoublePageTopCoverButton.Text = InsertDoublePageTopCoverButton.BeenSet
                                                      ? Lang.Get("EasiSign.Editor.ModifyCover")
                                                      : Lang.Get("EasiSign.Editor.InsertCover");
            InsertSinglePageContentButton.Text = InsertSinglePageContentButton.BeenSet
                                                     ? Lang.Get("EasiSign.Editor.ModifyBookBackground")
                                                     : Lang.Get("EasiSign.Editor.InsertBookBackground");
            InsertDoublePageContentButton.Text = InsertDoublePageContentButton.BeenSet
                                                     ? Lang.Get("EasiSign.Editor.ModifyBookBackground")
                                                     : Lang.Get("EasiSign.Editor.InsertBookBackground");
        }
        #endregion
    }
}

/*
 * The signing window. Its constructor reads the background, cover and page brushes from
 * ServiceManager and the title from the editor configuration, and reloads saved pages when
 * reopening. Clicking the cover shows the page, where Keep renders the whole page and the ink
 * alone to PNG files, adds them to PageList and saves the list. The lottery is either open or
 * guarded by a password overlay, and it shows a random saved page image.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using EasiSign.Foundation.Services;
using Sytazo.EasiSign.Utils;
using Sytazo.IO.Configuration;
using Sytazo.IO.Log;

namespace EasiSign.Shell
{
    /// <summary>
    /// 签到主窗口：背景、封面，打开后在当前模式的内容页上签名；签好的页保存并列出；抽奖。
    /// </summary>
    public partial class MainWindow
    {
        private readonly Random _random = new Random();

        public MainWindow()
        {
            InitializeComponent();
            Title = Lang.Get("Lang.MainWindow.Title");
            KeepButton.Content = Lang.Get("Lang.MainWindow.Keep");
            ClearButton.Content = Lang.Get("Lang.MainWindow.Clear");
            LotteryButton.Content = Lang.Get("Lang.MainWindow.Lottery");
            PasswordTextBlock.Text = Lang.Get("Lang.MainWindow.Password");
            PasswordOkButton.Content = Lang.Get("Lang.MainWindow.Confirm");
            PasswordCancelButton.Content = Lang.Get("Lang.MainWindow.Cancel");
            if (!string.IsNullOrEmpty(ServiceManager.MainBackgroundPath))
            {
                // A relative or absolute path both work; nothing is set when no background is
                // configured.
                RootGrid.Background = new ImageBrush(new BitmapImage(new Uri(ServiceManager.MainBackgroundPath, UriKind.RelativeOrAbsolute))) { Stretch = Stretch.Fill };
            }
            CoverBorder.Background = ServiceManager.CoverBrush;
            InitTitle();
            if (ServiceManager.EasiSignShowMode == ShowingMode.Double)
            {
                // The double-page layout is twice as wide. For example, 1200 units wide gives 600
                // per side.
                PageGrid.Width = 1200;
                // 双页内容图在左右两页上各显示一次
                if (ServiceManager.DoublePageContentBrush is TileBrush doublePageBrush)
                {
                    // Viewport (0,0,0.5,1), in units relative to the bounding box, makes one tile
                    // half the grid wide. With TileMode.Tile it repeats once, filling both halves.
                    // This changes the shared brush held by ServiceManager. A brush that is not a
                    // TileBrush, such as a solid colour, is used unchanged.
                    doublePageBrush.TileMode = TileMode.Tile;
                    doublePageBrush.Viewport = new Rect(0, 0, 0.5, 1);
                }
                PageGrid.Background = ServiceManager.DoublePageContentBrush;
            }
            else
            {
                PageGrid.Background = ServiceManager.SinglePageContentBrush;
            }
            if (ServiceManager.IsReOpen)
            {
                try
                {
                    // If loading fails, the error is logged and the window opens with whatever
                    // Pages already holds.
                    PageList.Load();
                }
                catch (Exception e)
                {
                    LogService.WriteError(e);
                }
            }
            // This is set after Load because Load replaces the list object. KeepButton adds to
            // this same list and calls Items.Refresh, since List<T> raises no change
            // notifications.
            PageListBox.ItemsSource = PageList.Pages;
        }

        /// <summary>
        /// 编辑器保存的标题，以保存的字体、字号（按当前区域格式写入）、粗细和颜色显示；未保存标题时不显示
        /// </summary>
        private void InitTitle()
        {
            var config = EditorServiceManager.AppConfigService;
            var title = config.EasiSignConfigurator.Get(config.TitleString, string.Empty);
            if (string.IsNullOrEmpty(title))
            {
                // With no saved title, the TextBlock keeps its XAML text and style.
                return;
            }
            TitleTextBlock.Text = title;
            // Each setting falls back to the TextBlock's current value, so a missing key leaves
            // that part as it is.
            TitleTextBlock.FontFamily = new FontFamily(config.EasiSignConfigurator.Get(config.TitleFontFamilyString, TitleTextBlock.FontFamily.Source));
            TitleTextBlock.FontSize = config.EasiSignConfigurator.Get(config.TitleFontSizeString, TitleTextBlock.FontSize);
            TitleTextBlock.FontWeight = (FontWeight)new FontWeightConverter().ConvertFromString(config.EasiSignConfigurator.Get(config.TitleFontWeightString, "Normal"));
            TitleTextBlock.Foreground = (Brush)new BrushConverter().ConvertFromString(config.EasiSignConfigurator.Get(config.TitleForegroundString, "#FF000000"));
        }

        #region 签名

        private void CoverBorder_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The cover hides and the signing page appears; Keep does nothing until this has
            // happened.
            CoverBorder.Visibility = Visibility.Collapsed;
            PageGrid.Visibility = Visibility.Visible;
        }

        private void KeepButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Keep ignores clicks while the cover is showing or when nothing has been drawn.
            if (PageGrid.Visibility != Visibility.Visible || SignInkCanvas.Strokes.Count == 0)
            {
                return;
            }
            // Format "N" gives 32 hex digits without hyphens. The two files share that base name,
            // as "<guid>.png" and "<guid>_ink.png".
            var name = Path.Combine(EditorServiceManager.AppConfigService.AppStoragePath, Guid.NewGuid().ToString("N"));
            var page = new PageData { ImagePath = name + ".png", NormalImagePath = name + "_ink.png" };
            // The first image is rendered from the whole page grid and the second from the ink
            // canvas alone. Both files exist before the page is added and the list saved.
            SavePng(PageGrid, page.ImagePath);
            SavePng(SignInkCanvas, page.NormalImagePath);
            PageList.Pages.Add(page);
            ServiceManager.OnSaveData();
            SignInkCanvas.Strokes.Clear();
            // Strokes are cleared only after both renders, because clearing them first would save
            // empty ink.
            PageListBox.Items.Refresh();
        }

        private void ClearButton_OnClick(object sender, RoutedEventArgs e)
        {
            SignInkCanvas.Strokes.Clear();
        }

        private static void SavePng(FrameworkElement element, string path)
        {
            // The size is truncated to whole pixels at 96 DPI, so one device-independent unit is
            // one pixel. For example, a 1200.6-wide grid gives a 1200-pixel image.
            var bitmap = new RenderTargetBitmap((int)element.ActualWidth, (int)element.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(element);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (var stream = File.Create(path))
            {
                encoder.Save(stream);
            }
        }

        #endregion

        #region 抽奖

        private void LotteryButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The text "null" means no password is set, and the lottery opens at once.
            if (ServiceManager.PassWord == "null")
            {
                ShowLottery();
                return;
            }
            // The box is emptied every time the overlay opens, so no earlier attempt carries over.
            LotteryPasswordBox.Clear();
            PasswordBorder.Visibility = Visibility.Visible;
            LotteryPasswordBox.Focus();
        }

        private void PasswordOkButton_OnClick(object sender, RoutedEventArgs e)
        {
            // A wrong password empties the box and leaves the overlay open for another try.
            if (LotteryPasswordBox.Password != ServiceManager.PassWord)
            {
                LotteryPasswordBox.Clear();
                return;
            }
            PasswordBorder.Visibility = Visibility.Collapsed;
            ShowLottery();
        }

        private void PasswordCancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            PasswordBorder.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 随机显示一张已签名的页
        /// </summary>
        private void ShowLottery()
        {
            // With no pages there is nothing to draw, and the early return also avoids indexing an
            // empty list.
            if (PageList.Pages.Count == 0)
            {
                return;
            }
            // Next(n) returns 0 to n-1; for example, 3 pages give index 0, 1 or 2, each equally
            // likely.
            var page = PageList.Pages[_random.Next(PageList.Pages.Count)];
            LotteryImage.Source = new BitmapImage(new Uri(page.ImagePath, UriKind.RelativeOrAbsolute));
            LotteryBorder.Visibility = Visibility.Visible;
        }

        private void LotteryBorder_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            LotteryBorder.Visibility = Visibility.Collapsed;
        }

        #endregion
    }
}

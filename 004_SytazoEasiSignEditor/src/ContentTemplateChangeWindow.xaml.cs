/*
 * Lists every folder under Resources/Template in the program folder as a clickable item previewing
 * that template's cover for the current ShowingMode. Clicking an item selects it and clears the
 * others. OK closes the window and then raises OnTemplateSelected. Every close saves the "don't
 * show next time" checkbox, and a close without a confirmed choice raises OnTemplateSelectCancel.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Sytazo.EasiSign.Utils;

namespace Sytazo.EasiSign.Editor
{
    /// <summary>
    /// 选择页面模板：程序文件夹下 Resources/Template 的每个文件夹是一个模板
    /// </summary>
    public partial class ContentTemplateChangeWindow
    {
        /// <summary>
        /// This stays null until an item is clicked, and OK ignores clicks while it is null.
        /// </summary>
        private PageTemplate _selectedTemplate;

        /// <summary>
        /// 已选定模板并通知，关闭时不再通知取消
        /// </summary>
        private bool _isSelected;

        public ContentTemplateChangeWindow()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            Closing += OnClosing;
        }

        /// <summary>
        /// 当前的显示模式：模板项预览该模式的封面
        /// </summary>
        public ShowingMode ShowingMode { get; set; }

        public event Action<PageTemplate> OnTemplateSelected;

        public event Action OnTemplateSelectCancel;

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var appStartDir = EditorServiceManager.AppConfigService.AppStartDir;
            var templateDir = Path.Combine(appStartDir, "Resources", "Template");
            if (!Directory.Exists(templateDir))
            {
                // Without the folder, the panel stays empty and only Cancel or closing does
                // anything.
                return;
            }
            // All folders share one parent, so ordering by full path sorts them by folder name.
            foreach (var dir in Directory.GetDirectories(templateDir).OrderBy(d => d))
            {
                var template = new PageTemplate(Path.GetFileName(dir));
                // The cover path is relative, so it is combined with the program folder. For
                // example, in Double mode a template "A" previews
                // "<start>/Resources/Template/A/double_cover.png".
                var cover = ShowingMode == ShowingMode.Single ? template.SingleCoverPath : template.DoubleCoverPath;
                var item = new ContentTemplateItem
                    {
                        Width = 150,
                        Height = 200,
                        Margin = new Thickness(8),
                        Tag = template,
                        ContentTemplateBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#edb859")),
                        Background = new ImageBrush(new BitmapImage(new Uri(Path.Combine(appStartDir, cover))))
                            {
                                Stretch = Stretch.Fill
                            }
                    };
                item.TemplateItemClick += Item_OnTemplateItemClick;
                TemplatePanel.Children.Add(item);
            }
        }

        private void Item_OnTemplateItemClick(object sender, RoutedEventArgs e)
        {
            var item = (ContentTemplateItem)sender;
            // Only one item may look checked, so every other item clears its check state. The
            // clicked item handles its own state.
            foreach (var other in TemplatePanel.Children.OfType<ContentTemplateItem>().Where(i => i != item))
            {
                other.HiddenCheckState();
            }
            // A later click simply replaces the selection.
            _selectedTemplate = (PageTemplate)item.Tag;
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (_selectedTemplate == null)
            {
                return;
            }
            // The flag is set before Close, so the closing handler does not raise the cancel
            // event. The selection event fires only after the window has closed.
            _isSelected = true;
            Close();
            OnTemplateSelected?.Invoke(_selectedTemplate);
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            // The setting is written on every close, including Cancel and the title-bar button,
            // and is stored as "true" or "false".
            EditorServiceManager.AppConfigService.EasiSignConfigurator.SetString(
                EditorServiceManager.AppConfigService.IsNextTimeNotShowString,
                NotShowNextTimeCheckBox.IsChecked == true ? "true" : "false");
            if (!_isSelected)
            {
                // This also fires when the window is closed from the title bar without confirming.
                OnTemplateSelectCancel?.Invoke();
            }
        }
    }
}

/*
 * The title text editing panel. It fills the size and colour lists, handles clicks inside itself,
 * and turns each picker change into its own event. Each event carries a TextEditArgs with only
 * that one property set, so the handler must read only the property matching the event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Sytazo.EasiSign.Editor
{
    /// <summary>
    /// 标题文字编辑面板：字体、字号、颜色、加粗
    /// </summary>
    public partial class TextEditorUC
    {
        public TextEditorUC()
        {
            InitializeComponent();
            // Sizes are boxed doubles, which lets the selection handler cast SelectedItem straight
            // to double.
            FontSizeComboBox.ItemsSource = new double[] { 12, 14, 16, 18, 20, 24, 28, 32, 36, 48, 60, 72 };
            ForegroundComboBox.ItemsSource = new[]
                {
                    Brushes.Black, Brushes.White, Brushes.Red, Brushes.Orange, Brushes.Yellow, Brushes.Green,
                    Brushes.Blue, Brushes.Purple
                };
            // Clicks of the pickers (the combo boxes' drop-down toggles too) are handled here, so the main
            // window's ButtonBase.Click does not end the title editing and hide this panel.
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((sender, e) => e.Handled = true));
        }

        #region 事件

        public event TextEditEventHandler FontFamilyEdited;

        public event TextEditEventHandler FontSizeEdited;

        public event TextEditEventHandler ForegroundEdited;

        public event TextEditEventHandler FontWeightEdited;

        #endregion

        private void FontFamilyComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only FontFamily is filled in here, and the other properties keep their defaults.
            FontFamilyEdited?.Invoke(this, new TextEditArgs { FontFamily = (FontFamily)FontFamilyComboBox.SelectedItem });
        }

        private void FontSizeComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FontSizeEdited?.Invoke(this, new TextEditArgs { FontSize = (double)FontSizeComboBox.SelectedItem });
        }

        private void ForegroundComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ForegroundEdited?.Invoke(this, new TextEditArgs { ForegroundBrush = (Brush)ForegroundComboBox.SelectedItem });
        }

        private void BoldToggleButton_OnClick(object sender, RoutedEventArgs e)
        {
            FontWeightEdited?.Invoke(this, new TextEditArgs
                {
                    FontWeight = BoldToggleButton.IsChecked == true ? FontWeights.Bold : FontWeights.Normal
                });
        }
    }
}

using System.Windows.Controls;

namespace Sytazo.Windows.Controls
{
    /// <summary>
    /// 图片单选按钮。
    /// </summary>
    public class RadioImageButton : RadioButton
    {
    }
}

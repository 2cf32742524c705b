/*
 * Attaching to the App creates the signing MainWindow, makes it the application's main window and
 * shows it. Detaching does nothing.
 */
using System.ServiceModel;

namespace EasiSign.Shell
{
    /// <summary>
    /// 启动扩展：加入 App 时创建并显示主窗口
    /// </summary>
    public class ShellBootExtension : IExtension<App>
    {
        public void Attach(App owner)
        {
            owner.MainWindow = new MainWindow();
            owner.MainWindow.Show();
        }

        public void Detach(App owner)
        {
        }
    }
}

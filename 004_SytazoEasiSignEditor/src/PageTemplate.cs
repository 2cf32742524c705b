/*
 * Builds the five image paths of one template folder as relative paths with forward slashes. For
 * example, name "Red" gives "Resources/Template/Red/background.png". Whether the files exist is
 * not checked; callers combine the paths with the program folder.
 */
namespace Sytazo.EasiSign.Editor
{
    /// <summary>
    /// 页面模板：Resources/Template/&lt;名称&gt;/ 下的五张图片，路径相对于程序文件夹
    /// </summary>
    public class PageTemplate
    {
        /// <param name="name">模板文件夹的名称</param>
        public PageTemplate(string name)
        {
            var folder = "Resources/Template/" + name + "/";
            BackgroundPath = folder + "background.png";
            SingleCoverPath = folder + "single_cover.png";
            DoubleCoverPath = folder + "double_cover.png";
            SingleContentPath = folder + "single_content.png";
            DoubleContentPath = folder + "double_content.png";
        }

        public string BackgroundPath { get; private set; }

        public string SingleCoverPath { get; private set; }

        public string DoubleCoverPath { get; private set; }

        public string SingleContentPath { get; private set; }

        public string DoubleContentPath { get; private set; }
    }
}

/*
 * A XAML markup extension that turns {local:Lang key} into a one-way binding to a shared indexer
 * source. The source returns Lang.Get(key) and, whenever the editor language changes, announces
 * "Item[]". That makes WPF re-read every such binding at once, so the texts switch language
 * without reopening windows.
 */
using System;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Markup;
using Sytazo.EasiSign.Utils;
using Sytazo.IO.Configuration;

namespace Sytazo.EasiSign.Editor
{
    /// <summary>
    /// XAML 中的多语言文本 {local:Lang 键}：绑定到 Lang.Get(键)，切换语言后随之更新
    /// </summary>
    public class LangExtension : MarkupExtension
    {
        public LangExtension(string key)
        {
            Key = key;
        }

        /// <summary>
        /// 文本的键
        /// </summary>
        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The key becomes an indexer path. For example, key "Lang.MainWindow.Title" gives the
            // path "[Lang.MainWindow.Title]".
            return new Binding("[" + Key + "]") { Source = LangSource.Instance, Mode = BindingMode.OneWay }
                .ProvideValue(serviceProvider);
        }

        /// <summary>
        /// 绑定源：索引器返回当前语言的文本，语言改变时通知全部索引
        /// </summary>
        public sealed class LangSource : INotifyPropertyChanged
        {
            /// <summary>
            /// The single instance subscribes to LanguageChanged once, when LangSource is first
            /// used. AppConfigService must exist by then.
            /// </summary>
            public static readonly LangSource Instance = new LangSource();

            private LangSource()
            {
                EditorServiceManager.AppConfigService.LanguageChanged +=
                    lang => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
            }

            public string this[string key]
            {
                get { return Lang.Get(key); }
            }

            public event PropertyChangedEventHandler PropertyChanged;
        }
    }
}

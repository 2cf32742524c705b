/*
 * XAML markup extension that binds a target property to the shared AuthorizationService.State, so
 * markup can give a path such as IsActivated without naming a source. Each use builds a new
 * Binding with the given path and optional converter, and lets that Binding produce the value.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using Sytazo.Windows.Annotations;

namespace Sytazo.Platform
{
    /// <summary>
    /// 表示用于将 <see cref="ActivationState"/> 中的属性绑定到其他对象的属性。
    /// </summary>
    public class ActivationBindingExtension : MarkupExtension
    {
        /// <summary>
        /// 说明绑定源的位置和源的上下文中可用的内容的路径。
        /// </summary>
        /// <value>
        /// 指向绑定源的路径，有关详细信息，请参见备注。
        /// </value>
        [ConstructorArgument("path")]
        public PropertyPath Path { get; set; }

        /// <summary>
        /// 获取或设置将应用于绑定源值的转换器。
        /// </summary>
        /// <value>
        /// 类型为 <see cref="T:System.Windows.Data.IValueConverter"/> 的值，该值是将应用于绑定源值的转换器。
        /// </value>
        [DefaultValue(null)]
        public IValueConverter Converter { get; set; }

        /// <summary>
        /// Parameterless form for XAML that sets Path as a property. If Path is left null, the
        /// binding targets the State object itself.
        /// </summary>
        public ActivationBindingExtension()
        {
        }

        /// <summary>
        /// 使用指定的路径初始化 <see cref="ActivationBindingExtension"/> 类的新实例。
        /// </summary>
        /// <param name="path">绑定源属性的路径。</param>
        public ActivationBindingExtension([NotNull] PropertyPath path)
        {
            if (path == null)
                throw new ArgumentNullException("path");
            Path = path;
        }

        /// <summary>
        /// 在派生类中实现时，返回要设置为属性目标属性值的对象。
        /// </summary>
        /// <param name="serviceProvider">可为标记扩展提供服务的服务提供程序帮助程序。</param>
        /// <returns>
        /// 要在提供二进制文件的属性上设置的对象值。
        /// </returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Reading State creates it if needed and does not require
            // AuthorizationService.CurrentClient to be set yet.
            var binding = new Binding
            {
                Source = AuthorizationService.State,
                Path = Path,
                Converter = Converter
            };
            // Binding.ProvideValue returns a BindingExpression for a dependency-property target,
            // or the Binding itself inside templates and styles.
            return binding.ProvideValue(serviceProvider);
        }
    }
}

/*
 * Searches depth-first below an element for the first visual of type T; the starting element
 * itself is never tested.
 */
using System.Windows;
using System.Windows.Media;

namespace Sytazo.Windows.Trees
{
    /// <summary>
    /// 可视化树的扩展方法。
    /// </summary>
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// 返回第一个类型为 T 的可视化子孙元素；没有时返回 null。
        /// </summary>
        public static T FindVisualDescendant<T>(this DependencyObject element) where T : DependencyObject
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                // Each child is tested before its own subtree, so a T deep in the first branch
                // wins over a T that is a later sibling.
                var found = child as T ?? child.FindVisualDescendant<T>();
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}

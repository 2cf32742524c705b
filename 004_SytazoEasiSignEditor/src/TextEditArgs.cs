/*
 * Carries one title-text change. Any property not set keeps its default: null font family and
 * brush, size 0 and the default FontWeight.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Sytazo.EasiSign.Editor
{
    /// <summary>
    /// 标题文字编辑的参数：每个事件只填写它所改的一项
    /// </summary>
    public class TextEditArgs : EventArgs
    {
        public FontFamily FontFamily { get; set; }

        public double FontSize { get; set; }

        public Brush ForegroundBrush { get; set; }

        public FontWeight FontWeight { get; set; }
    }
}

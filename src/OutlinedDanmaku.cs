/*
 * Builds an outlined text element at 36 px with a black stroke and a fill drawn at random from its
 * color list, then measures and arranges it at its natural size during construction so its
 * DesiredSize is usable before it joins any layout.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows;

namespace Rain
{
    public class OutlinedDanmaku : OutlinedTextBlock
    {
        private List<string> ForeColors = new List<string>() {
            "#13a1d0",
            "#f66c35",
            "#e96363",
            "#27b3bc",
            "#ec8618",
            "#c564b6",
            "#37c38d",
            "#dfbe26",
            "#8059ba",
            "#5cc45b",
            "#a4cc2b",
            "#1368d0"
        };
        private Random r = new Random();
        public OutlinedDanmaku(string text)
        {
            FontSize = 36;
            Text = text;
            this.Fill = new System.Windows.Media.SolidColorBrush(
                (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(ForeColors[r.Next(0, ForeColors.Count)]));
            this.Stroke = System.Windows.Media.Brushes.Black;
            // An unbounded size lets the text take its full single-line width.
            this.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            this.Arrange(new Rect(0, 0, this.DesiredSize.Width, this.DesiredSize.Height));
        }
    }
}

/*
 * Builds a plain text element at 36 px whose foreground is drawn at random from the second color
 * list, with a black drop shadow, and measures and arranges it at its natural size during
 * construction. Its size is thus known at once; each instance draws its color from its own Random.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace Rain
{
    public class ShadowDanmaku:TextBlock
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
        private List<string> ForeColors2 = new List<string>() {
            "#ff0000",
            "#ff6600",
            "#ff9f00",
            "#ffec00",
            "#33ff00",
            "#8c20ff",
            "#ff0089"
        };
        private Random r = new Random();
        public ShadowDanmaku(string text)
        {
            FontSize = 36;
            Text = text;
            // Only the second list feeds the color.
            this.Foreground = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(ForeColors2[r.Next(0, ForeColors2.Count)]));

            // Performance bias is chosen for the shadow's rendering quality.
            this.Effect = new DropShadowEffect
            {
                Color = Colors.Black,
                BlurRadius = 4,
                ShadowDepth = 1,
                Opacity = 1,
                RenderingBias = RenderingBias.Performance
            };
            this.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            this.Arrange(new Rect(0, 0, this.DesiredSize.Width, this.DesiredSize.Height));
        }

    }
}

/*
 * Text element used in DanmakuManager's ring: 36 px text with a thin white outline, a fill drawn
 * at random from the second color list, and a black drop shadow, measured and arranged at its
 * natural size when built. LineIndex, anim and clock are owned by the manager, which sets and
 * clears them while the element is reused for new text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows;
using System.Windows.Media.Effects;
using System.Windows.Controls;

namespace Rain
{
    public class ShadowDanmaku2 : TextPath
    {
        /// <summary>
        /// Lane currently holding this element; -1 means none, and the manager resets it when the
        /// shot ends.
        /// </summary>
        public int LineIndex = -1;
        /// <summary>
        /// Created once by the manager with its Completed handler, then reused for every later
        /// shot.
        /// </summary>
        public DoubleAnimation anim;
        /// <summary>
        /// The clock of the latest shot; the manager ignores Completed from earlier ones.
        /// </summary>
        public AnimationClock clock;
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
        /// <summary>
        /// Shared by every instance, so each new element draws the next value of one sequence.
        /// </summary>
        private static Random r = new Random();
        public ShadowDanmaku2(string text)
        {
            FontSize = 36;
            Text = text;
            // A 0.75 white outline around the colored fill.
            this.Stroke = new SolidColorBrush(Colors.White);
            this.StrokeThickness = 0.75;
            this.Fill = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(ForeColors2[r.Next(0, ForeColors2.Count)]));
            this.Effect = new DropShadowEffect
            {
                Color = Colors.Black,
                BlurRadius = 3,
                ShadowDepth = 2,
                Opacity = 1,
                RenderingBias = RenderingBias.Performance
            };
            this.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            this.Arrange(new Rect(0, 0, this.DesiredSize.Width, this.DesiredSize.Height));
        }
    }
}

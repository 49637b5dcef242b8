using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Rain
{
    /// <summary>
    /// Text drawn as geometry, filled with Fill and outlined by a one-unit pen of Stroke.
    /// </summary>
    public class OutlinedTextBlock : FrameworkElement
    {
        public static readonly DependencyProperty TextProperty = TextPath.TextProperty.AddOwner(typeof(OutlinedTextBlock),
            new FrameworkPropertyMetadata { AffectsMeasure = true, AffectsRender = true });

        public static readonly DependencyProperty FontSizeProperty = TextElement.FontSizeProperty.AddOwner(typeof(OutlinedTextBlock),
            new FrameworkPropertyMetadata { AffectsMeasure = true, AffectsRender = true });

        public static readonly DependencyProperty FillProperty = Shape.FillProperty.AddOwner(typeof(OutlinedTextBlock),
            new FrameworkPropertyMetadata { AffectsMeasure = true, AffectsRender = true });

        public static readonly DependencyProperty StrokeProperty = Shape.StrokeProperty.AddOwner(typeof(OutlinedTextBlock),
            new FrameworkPropertyMetadata { AffectsMeasure = true, AffectsRender = true });

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        public Brush Stroke
        {
            get { return (Brush)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }

        private FormattedText FormatText()
        {
            return new FormattedText(Text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                new Typeface(TextElement.GetFontFamily(this), TextElement.GetFontStyle(this),
                    TextElement.GetFontWeight(this), TextElement.GetFontStretch(this)),
                FontSize, Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            FormattedText ft = FormatText();
            return new Size(ft.Width, ft.Height);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawGeometry(Fill, new Pen(Stroke, 1), FormatText().BuildGeometry(new Point(0, 0)));
        }
    }
}

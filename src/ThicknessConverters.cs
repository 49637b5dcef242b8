using System;
using System.Windows;
using System.Windows.Data;

namespace Rain
{
    /// <summary>
    /// 根据DataGrid高度，调整窗体边距
    /// </summary>
    [ValueConversion(typeof(double), typeof(Thickness))]
    public class VerticalThicknessScaleConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts one or more source objects to a target object using a specified culture.
        /// </summary>
        /// <param name="values">The source data being passed to the target.</param>
        /// <param name="targetType">The Type of data expected by the target dependency property.</param>
        /// <param name="parameter">An optional parameter to be used in the converter logic.</param>
        /// <param name="culture">The culture of the conversion.</param>
        /// <returns>
        /// A converted value.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // values[0] is the design-size margin at the 1366x768 base; it is applied to both top
            // and bottom.
            double d = System.Convert.ToDouble(values[0]);
            double height = d;
            // When the height binding has not resolved yet, the unscaled margin is used rather
            // than failing the conversion.
            if (values[1] == DependencyProperty.UnsetValue)
            {
                return new Thickness(0,height,0,height);
            }
            double h = System.Convert.ToDouble(values[1]);
            //窗体高度大于0的时候按比例缩放
            if (h > 0)
            {
                // Scales against the 768 design height, e.g. d = 20 in a 1152-high window gives 20
                // * 1152 / 768 = 30.
                height = d * h / 768;
                return new Thickness(0,height,0,height);
            }
            else
            {
                // A zero or negative height, as before first layout, falls back to the unscaled
                // margin so the result never collapses to zero.
                return new Thickness(0,height,0,height);
            }
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// 根据DataGrid宽度，调整窗体边距
    /// </summary>
    [ValueConversion(typeof(double), typeof(Thickness))]
    public class HorizontalThicknessScaleConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts one or more source objects to a target object using a specified culture.
        /// </summary>
        /// <param name="values">The source data being passed to the target.</param>
        /// <param name="targetType">The Type of data expected by the target dependency property.</param>
        /// <param name="parameter">An optional parameter to be used in the converter logic.</param>
        /// <param name="culture">The culture of the conversion.</param>
        /// <returns>
        /// A converted value.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // values[0] is the design-size margin at the 1366x768 base; it is applied to both left
            // and right.
            double d = System.Convert.ToDouble(values[0]);
            double width = d;
            // When the width binding has not resolved yet, the unscaled margin is used.
            if (values[1] == DependencyProperty.UnsetValue)
            {
                return new Thickness(width,0,width,0);
            }
            double w = System.Convert.ToDouble(values[1]);
            //窗体宽度大于0的时候按比例缩放
            if (w > 0)
            {
                // Scales against the 1366 design width, e.g. d = 40 in a 683-wide window gives 40
                // * 683 / 1366 = 20.
                width = d * w / 1366;
                return new Thickness(width,0,width,0);
            }
            else
            {
                // A zero or negative width keeps the unscaled margin.
                return new Thickness(width,0,width,0);
            }
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// 根据窗体高度缩放上下边距
    /// </summary>
    [ValueConversion(typeof(double), typeof(Thickness))]
    public class HeightScaleThicknessConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts one or more source objects to a target object using a specified culture.
        /// </summary>
        /// <param name="values">The source data being passed to the target.</param>
        /// <param name="targetType">The Type of data expected by the target dependency property.</param>
        /// <param name="parameter">An optional parameter to be used in the converter logic.</param>
        /// <param name="culture">The culture of the conversion.</param>
        /// <returns>
        /// A converted value.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // values[0] is applied to top and bottom; left and right stay 0.
            double edge = System.Convert.ToDouble(values[0]);
            Thickness thickness = new Thickness(0,edge,0,edge);
            double left = thickness.Left;
            double top = thickness.Top;
            double right = thickness.Right;
            double bottom = thickness.Bottom;
            // An unresolved height binding returns the margin unscaled.
            if (values[1] == DependencyProperty.UnsetValue)
            {
                return thickness;
            }
            double height = System.Convert.ToDouble(values[1]);
            //窗体高度大于0的时候按比例缩放
            if (height > 0)
            {
                // The edges keep their proportion to the window height; e.g. 30 at 384 high
                // gives 15.
                left = left * height / 768;
                right = right * height / 768;
                top = top*height/768;
                bottom = bottom*height/768;
            }
            return new Thickness(left,top,right,bottom);
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// 根据窗体宽度缩放边距
    /// </summary>
    [ValueConversion(typeof(double), typeof(Thickness))]
    public class WidthScaleThicknessConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts one or more source objects to a target object using a specified culture.
        /// </summary>
        /// <param name="values">The source data being passed to the target.</param>
        /// <param name="targetType">The Type of data expected by the target dependency property.</param>
        /// <param name="parameter">An optional parameter to be used in the converter logic.</param>
        /// <param name="culture">The culture of the conversion.</param>
        /// <returns>
        /// A converted value.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // values[0] must be a boxed Thickness; any other type makes this cast throw.
            Thickness thickness = (Thickness)values[0];
            double left = thickness.Left;
            double top = thickness.Top;
            double right = thickness.Right;
            double bottom = thickness.Bottom;
            if (values[1] == DependencyProperty.UnsetValue)
            {
                return thickness;
            }
            double width = System.Convert.ToDouble(values[1]);
            //窗体宽度大于0的时候按比例缩放
            if (width > 0)
            {
                // All four edges follow the width ratio, e.g. 10 at 2732 wide gives 20 on every
                // side.
                left = left * width / 1366;
                right = right * width / 1366;
                top = top * width / 1366;
                bottom = bottom * width / 1366;
            }
            return new Thickness(left,top,right,bottom);
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// 内部按比例缩小厚度
    /// </summary>
    [ValueConversion(typeof(double), typeof(Thickness))]
    public class ThicknessNarrowConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts one or more source objects to a target object using a specified culture.
        /// </summary>
        /// <param name="values">The source data being passed to the target.</param>
        /// <param name="targetType">The Type of data expected by the target dependency property.</param>
        /// <param name="parameter">An optional parameter to be used in the converter logic.</param>
        /// <param name="culture">The culture of the conversion.</param>
        /// <returns>
        /// A converted value.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects three values: the design Thickness, then the width, then the height; either
            // size unresolved returns the input unchanged.
            Thickness thickness = (Thickness)values[0];
            double left = thickness.Left;
            double top = thickness.Top;
            double right = thickness.Right;
            double bottom = thickness.Bottom;
            if (values[1] == DependencyProperty.UnsetValue || values[2] == DependencyProperty.UnsetValue)
            {
                return thickness;
            }
            double width = System.Convert.ToDouble(values[1]);
            //窗体尺寸小于基准尺寸的时候按比例缩小
            if (width > 0 && (width/1366 < 1))
            {
                left = left * width / 1366;
                right = right * width / 1366;
            }
            double height = System.Convert.ToDouble(values[2]);
            // Top and bottom shrink by height only below 768 and are never enlarged.
            if (height > 0 && (height/768 < 1))
            {
                top = top*height/768;
                bottom = bottom*height/768;
            }
            return new Thickness(left,top,right,bottom);
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// 根据窗体宽度高度缩放边距
    /// </summary>
    [ValueConversion(typeof(double), typeof(Thickness))]
    public class ThicknessScaleConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts one or more source objects to a target object using a specified culture.
        /// </summary>
        /// <param name="values">The source data being passed to the target.</param>
        /// <param name="targetType">The Type of data expected by the target dependency property.</param>
        /// <param name="parameter">An optional parameter to be used in the converter logic.</param>
        /// <param name="culture">The culture of the conversion.</param>
        /// <returns>
        /// A converted value.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Same three inputs as the narrowing converter, but scales both up and down.
            Thickness thickness = (Thickness)values[0];
            double left = thickness.Left;
            double top = thickness.Top;
            double right = thickness.Right;
            double bottom = thickness.Bottom;
            if (values[1] == DependencyProperty.UnsetValue || values[2] == DependencyProperty.UnsetValue)
            {
                return thickness;
            }
            double width = System.Convert.ToDouble(values[1]);
            //窗体尺寸大于0的时候按比例缩放
            if (width > 0)
            {
                left = left * width / 1366;
                right = right * width / 1366;
            }
            double height = System.Convert.ToDouble(values[2]);
            if (height > 0)
            {
                top = top*height/768;
                bottom = bottom*height/768;
            }
            return new Thickness(left,top,right,bottom);
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

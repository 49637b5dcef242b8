using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace Rain.Example
{
    /// <summary>
    /// A window whose text box shoots each entered line as a comment across the canvas above it.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Window window = new Window { Title = "Rain example", Width = 1024, Height = 600 };
            Canvas canvas = new Canvas { ClipToBounds = true };
            TextBox input = new TextBox();
            DockPanel.SetDock(input, Dock.Bottom);
            DockPanel panel = new DockPanel();
            panel.Children.Add(input);
            panel.Children.Add(canvas);
            window.Content = panel;

            DanmakuManager manager = new DanmakuManager(canvas, true,
                () => new WindowInteropHelper(window).Handle.ToInt32(), () => 0.1);
            input.KeyDown += (sender, e) =>
            {
                if (e.Key == Key.Enter)
                {
                    manager.Shoot(input.Text, false);
                    input.Text = string.Empty;
                }
            };
            window.Closed += (sender, e) => manager.ReleaseShoot();
            new Application().Run(window);
        }
    }
}

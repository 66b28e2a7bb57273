/*
 * Builds its content in code: a text box bound to Value and two repeat buttons that step Value by
 * one. Value is a dependency property that binds two-way by default, and its coerce callback keeps
 * it at 1 or above. Typing 0, or pressing minus at 1, leaves the value at 1.
 */
namespace TordeNia.UI.WpfControls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;

    /// <summary>
    /// A preset number, from 1, with a box to type it in and buttons to step it up and down.
    /// </summary>
    public class PresetNumberUpDown : UserControl
    {
        /// <summary>
        /// Coercion runs on every set, binding updates included, so typing -5 stores 1. Text that
        /// is not a number fails the binding's conversion and leaves Value unchanged.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(int), typeof(PresetNumberUpDown),
            new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null, (d, value) => Math.Max(1, (int)value)));

        public PresetNumberUpDown()
        {
            var text = new TextBox { MinWidth = 40 };
            // PropertyChanged as the trigger writes each keystroke into Value, so a half-typed
            // number is coerced at once. Source = this binds to the control itself rather than to
            // its DataContext.
            text.SetBinding(TextBox.TextProperty, new Binding("Value") { Source = this, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            var up = new RepeatButton { Content = "+" };
            // A RepeatButton keeps raising Click while it is held down, so holding it steps the
            // value repeatedly.
            up.Click += (sender, e) => this.Value++;
            var down = new RepeatButton { Content = "-" };
            down.Click += (sender, e) => this.Value--;
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(text);
            panel.Children.Add(up);
            panel.Children.Add(down);
            this.Content = panel;
        }

        public int Value
        {
            get { return (int)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }
    }
}

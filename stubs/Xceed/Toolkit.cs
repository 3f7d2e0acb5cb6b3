// Stand-in of the WPF toolkit controls the add-in's XAML uses (the toolkit package is not used
// here): IntegerUpDown and DateTimePicker as plain text boxes that hold a typed, bounded Value,
// step it with the arrow keys and raise ValueChanged. Only the members the add-in calls.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public enum DateTimeFormat
    {
        FullDateTime,
        ShortDate,
        ShortTime,
        Custom
    }

    /// <summary>
    /// A text box for a value between Minimum and Maximum. The text is parsed when focus leaves
    /// and on Enter; text that does not parse brings the current value back.
    /// </summary>
    public abstract class ValueTextBox<T> : TextBox where T : struct, IComparable<T>
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(T?), typeof(ValueTextBox<T>),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(T), typeof(ValueTextBox<T>), new PropertyMetadata(default(T), OnBoundsChanged));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(T), typeof(ValueTextBox<T>), new PropertyMetadata(default(T), OnBoundsChanged));

        /// <summary>
        /// A plain event here, raised only on the box itself; in the toolkit ValueChanged is a
        /// routed event that bubbles to parents.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<object> ValueChanged;

        protected ValueTextBox()
        {
            LostFocus += (s, e) => Commit();
            KeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter) Commit();
                else if (e.Key == Key.Up) Value = Step(CurrentValue, 1);
                else if (e.Key == Key.Down) Value = Step(CurrentValue, -1);
            };
        }

        protected T CurrentValue
        {
            get { return Value ?? Minimum; }
        }

        public T? Value
        {
            get { return (T?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public T Minimum
        {
            get { return (T)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public T Maximum
        {
            get { return (T)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        protected abstract T Step(T value, int direction);
        protected abstract string ToText(T value);
        protected abstract bool TryParse(string text, out T value);

        protected T Clamp(T value)
        {
            return value.CompareTo(Minimum) < 0 ? Minimum : value.CompareTo(Maximum) > 0 ? Maximum : value;
        }

        private void Commit()
        {
            T parsed;
            if (TryParse(Text, out parsed))
                Value = parsed;
            else
                ShowValue();
        }

        protected void ShowValue()
        {
            Text = Value.HasValue ? ToText(Value.Value) : "";
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (ValueTextBox<T>)d;
            box.ShowValue();
            var handler = box.ValueChanged;
            if (handler != null)
                handler(box, new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue));
        }

        private static object CoerceValue(DependencyObject d, object value)
        {
            return value == null ? null : (object)((ValueTextBox<T>)d).Clamp((T)value);
        }

        private static void OnBoundsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }
    }

    public class IntegerUpDown : ValueTextBox<int>
    {
        static IntegerUpDown()
        {
            MinimumProperty.OverrideMetadata(typeof(IntegerUpDown), new PropertyMetadata(int.MinValue));
            MaximumProperty.OverrideMetadata(typeof(IntegerUpDown), new PropertyMetadata(int.MaxValue));
        }

        protected override int Step(int value, int direction)
        {
            return value + direction;
        }

        protected override string ToText(int value)
        {
            return value.ToString(CultureInfo.CurrentCulture);
        }

        protected override bool TryParse(string text, out int value)
        {
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out value);
        }
    }

    /// <summary>
    /// Shows the value with FormatString when Format is Custom; the arrow keys step a day.
    /// </summary>
    public class DateTimePicker : ValueTextBox<DateTime>
    {
        static DateTimePicker()
        {
            MinimumProperty.OverrideMetadata(typeof(DateTimePicker), new PropertyMetadata(DateTime.MinValue));
            MaximumProperty.OverrideMetadata(typeof(DateTimePicker), new PropertyMetadata(DateTime.MaxValue));
        }

        /// <summary>
        /// These are plain properties here, so unlike the toolkit's dependency properties they
        /// cannot be bound or styled.
        /// </summary>
        public DateTimeFormat Format { get; set; }
        public string FormatString { get; set; }
        public DateTimeFormat TimeFormat { get; set; }
        public string TimeFormatString { get; set; }
        public CultureInfo CultureInfo { get; set; } = CultureInfo.CurrentCulture;

        /// <summary>
        /// The arrow keys always step a whole day here; the toolkit steps the part of the date or
        /// time under the caret.
        /// </summary>
        protected override DateTime Step(DateTime value, int direction)
        {
            return value.AddDays(direction);
        }

        protected override string ToText(DateTime value)
        {
            // Every Format other than Custom shows the culture's full general date and time here;
            // the toolkit shows ShortDate as a date only and ShortTime as a time only.
            return Format == DateTimeFormat.Custom ? value.ToString(FormatString, CultureInfo) : value.ToString(CultureInfo);
        }

        protected override bool TryParse(string text, out DateTime value)
        {
            return Format == DateTimeFormat.Custom
                ? DateTime.TryParseExact(text, FormatString, CultureInfo, DateTimeStyles.None, out value)
                : DateTime.TryParse(text, CultureInfo, DateTimeStyles.None, out value);
        }
    }
}

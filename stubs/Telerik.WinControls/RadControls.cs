// Stand-in for the Telerik UI for WinForms controls that the report dialogs use: thin classes over
// Windows Forms with the members the program calls.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public class RadForm : Form, ISupportInitialize
    {
        public string ThemeName { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadButton : Button, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadCheckBox : CheckBox, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }

    public enum MaskType { None, DateTime, Standard }

    public class ParsingDateTimeEventArgs : CancelEventArgs
    {
        public ParsingDateTimeEventArgs(string text, DateTime? result) { Text = text; Result = result; }
        public string Text { get; }
        public DateTime? Result { get; set; }
    }

    public delegate void ParsingDateTimeEventHandler(object sender, ParsingDateTimeEventArgs e);

    /// <summary>The date mask's parser. The stand-in's picker takes no typed text, so it never raises the event.</summary>
    public class MaskDateTimeProvider
    {
#pragma warning disable CS0067
        public event ParsingDateTimeEventHandler ParsingDateTime;
#pragma warning restore CS0067
    }

    /// <summary>The text part of the picker: a date mask has a date provider, a standard mask has none.</summary>
    public class RadMaskedEditBoxElement
    {
        private MaskType maskType = MaskType.DateTime;
        public RadMaskedEditBoxElement() { Provider = new MaskDateTimeProvider(); }
        public MaskType MaskType
        {
            get { return maskType; }
            set { maskType = value; Provider = value == MaskType.DateTime ? new MaskDateTimeProvider() : null; }
        }
        public MaskDateTimeProvider Provider { get; private set; }
    }

    public class RadDateTimePickerElement
    {
        public RadMaskedEditBoxElement TextBoxElement { get; } = new RadMaskedEditBoxElement();
    }

    /// <summary>
    /// A date picker whose Value takes any DateTime (the Windows Forms picker refuses dates before 1753); the
    /// shown date is the value kept within the inner picker's range.
    /// </summary>
    public class RadDateTimePicker : UserControl, ISupportInitialize
    {
        private readonly DateTimePicker picker = new DateTimePicker { Dock = DockStyle.Fill };
        private DateTime value;

        public RadDateTimePicker()
        {
            Controls.Add(picker);
            picker.ValueChanged += (s, e) => { if (picker.Value != Clamp(value)) Value = picker.Value; };
        }

        public event EventHandler ValueChanged;
        public RadDateTimePickerElement DateTimePickerElement { get; } = new RadDateTimePickerElement();

        public DateTimePickerFormat Format
        {
            get { return picker.Format; }
            set { picker.Format = value; }
        }

        [Bindable(true)]
        public DateTime Value
        {
            get { return value; }
            set
            {
                if (this.value == value) return;
                this.value = value;
                picker.Value = Clamp(value);
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private DateTime Clamp(DateTime date)
        {
            return date < picker.MinDate ? picker.MinDate : date > picker.MaxDate ? picker.MaxDate : date;
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}

// Stand-in for the host framework's base controls: thin subclasses of the WPF controls, a
// message box over the WPF MessageBox and a search box fed by a source provider.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Alnonex.Framework.Utility;

namespace ZALRIREN.Framework.BaseControls
{
    public class ZalrirenWindow : Window { }

    public class ZalrirenDatePicker : DatePicker { }

    public class ZalrirenButton : Button { }

    public class ZalrirenIconButton : Button { }

    public class ZalrirenIconTextButton : Button { }

    public class ZalrirenTextBox : TextBox { }

    public class ZalrirenSpaceStackPanel : StackPanel { }

    public static class ZalrirenColors
    {
        /// <summary>Resource key of the accent brush.</summary>
        public const string Accent = "ZalrirenAccentBrush";
    }

    public enum Buttons { Ok = MessageBoxButton.OK, OkCancel = MessageBoxButton.OKCancel }

    public enum Images { Information = MessageBoxImage.Information, Question = MessageBoxImage.Question, Warning = MessageBoxImage.Warning }

    public enum Results { OK = MessageBoxResult.OK, Cancel = MessageBoxResult.Cancel }

    public static class ZalrirenMessageBox
    {
        public static Results Show(string message, string caption, Buttons buttons = Buttons.Ok, Images image = Images.Information)
        {
            return Show(null, message, caption, buttons, image);
        }

        /// <summary>Asks OK or Cancel by default.</summary>
        public static Results Show(Window owner, string message, string caption = "", Buttons buttons = Buttons.OkCancel, Images image = Images.Question)
        {
            var result = owner == null
                ? MessageBox.Show(message, caption, (MessageBoxButton)buttons, (MessageBoxImage)image)
                : MessageBox.Show(owner, message, caption, (MessageBoxButton)buttons, (MessageBoxImage)image);
            return result == MessageBoxResult.OK ? Results.OK : Results.Cancel;
        }
    }

    /// <summary>
    /// An editable combo box that lists what its provider finds for the typed text.
    /// </summary>
    public class ZalrirenSearchBox : ComboBox
    {
        public static readonly DependencyProperty SearchProviderProperty =
            DependencyProperty.Register(nameof(SearchProvider), typeof(ISourceProvider), typeof(ZalrirenSearchBox));

        private readonly ObservableCollection<KeyValuePair<string, string>> _suggestions = new ObservableCollection<KeyValuePair<string, string>>();

        public ISourceProvider SearchProvider
        {
            get => (ISourceProvider)GetValue(SearchProviderProperty);
            set => SetValue(SearchProviderProperty, value);
        }

        public ZalrirenSearchBox()
        {
            IsEditable = true;
            IsTextSearchEnabled = false;
            StaysOpenOnEdit = true;
            DisplayMemberPath = "Key";
            TextSearch.SetTextPath(this, "Value");
            ItemsSource = _suggestions;
            AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler((sender, args) => Suggest()));
        }

        private void Suggest()
        {
            var provider = SearchProvider;
            if (provider == null || (SelectedItem is KeyValuePair<string, string> chosen && chosen.Value == Text))
            {
                return;
            }
            var formatter = provider.Formatter;
            _suggestions.UpdateEx(provider.Search(Text ?? string.Empty)
                .Select(x => new KeyValuePair<string, string>(formatter.GetDisplayText(x), formatter.GetItemText(x))));
            IsDropDownOpen = IsKeyboardFocusWithin && _suggestions.Count > 0 && !string.IsNullOrEmpty(Text);
        }
    }
}

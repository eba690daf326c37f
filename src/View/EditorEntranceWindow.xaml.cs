/*
 * Dialog for managing custom unbound grid columns. On load it fills Items with clones of the
 * columns held by the shared data service and selects the first one, and selecting an entry shows
 * its expression with bracketed column names highlighted. The add button creates a numbered entry,
 * and double-clicking an entry switches it to inline renaming. The editor button opens the grid's
 * unbound expression editor through the supplied TableView and stores the result in the service.
 * OK saves through the service and closes with true, while Cancel closes with false.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Threading;

using DevExpress.Data;
using DevExpress.Xpf.Grid;

using ZALRIREN.Framework.BaseControls;
using ZALRIREN.Framework.Components;
using Alnonex.Framework.Api;
using Alnonex.Framework.Utility;
using Alnonex.Framework.Utility.Wpf;

using ZALRIREN.Plugins.PortfolioPanorama.Resources.Strings.zh_Hans;

namespace ZALRIREN.Plugins.PortfolioPanorama.View
{
    /// <summary>
    /// EditorEntranceWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EditorEntranceWindow : ZalrirenWindow
    {
        /// <summary>
        /// Bound to the list box, this holds clones of stored columns plus entries added in this
        /// window; the new entries reach the service only through OpenEditor.
        /// </summary>
        public ObservableCollection<UnBoundTemplate> Items { get; set; }

        public ICommand EnterCommand => _enterCommand;

        private readonly TableView _view;

        private readonly ILoggerContext _logger;

        private readonly Brush _highlightBrush;

        private readonly ICommand _enterCommand;

        /// <summary>
        /// This is a static shared instance, so columns added here are still there the next time
        /// this window is opened.
        /// </summary>
        private readonly IPortfolioPanoramaDataService _dataService = PortfolioPanoramaDataService.Instance;

        public EditorEntranceWindow(TableView view, ILoggerContext loggerContext)
        {
            InitializeComponent();
            _view = view;
            _logger = loggerContext;
            Items = new ObservableCollection<UnBoundTemplate>();
            _enterCommand = new RelayCommand<UnBoundTemplate>(HandleEnter, false);
            listBox.ItemsSource = Items;
            Loaded += EditorEntranceWindow_Loaded;
            _highlightBrush = ResourceHelper.GetResource<Brush>(ZalrirenColors.Accent);
        }

        private void EditorEntranceWindow_Loaded(object obj, RoutedEventArgs args) {
            // Unsubscribing at once keeps a later Loaded event from adding the stored columns a
            // second time.
            Loaded -= EditorEntranceWindow_Loaded;
            // Clones let the list be edited without changing the stored templates directly, and a
            // null result adds nothing.
            _dataService.SelectCustomColumns()?.ForEach((c) => Items.Add(c.Clone()));
            listBox.SelectedIndex = 0;
        }

        private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(listBox.SelectedItem is UnBoundTemplate template))
            {
                return;
            }
            ExpressionText(template.UnBoundExpression ?? string.Empty);
        }

        // 默认添加包含字段
        private void ZalrirenIconButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The number is Items.Count + 1, so with three entries the new one ends in 4. The
                // name check only consults the service's stored columns, not unsaved entries in
                // Items.
                var name = string.Format("自定义字段{0}", Items.Count + 1);
                if (_dataService.CheckCustomColumnName(name))
                {
                    ZalrirenMessageBox.Show(global::ZALRIREN.Plugins.PortfolioPanorama.Resources.Strings.zh_Hans.Resources.AlreadyHasTemplate, global::ZALRIREN.Plugins.PortfolioPanorama.Resources.Strings.zh_Hans.Resources.Hint);
                }
                else
                {
                    var item = new UnBoundTemplate { UnBoundName = name };
                    Items.Add(item);
                }
            }
            catch (Exception ex)
            {
                _logger.Logger.Error(ex);
                throw ex;
            }
        }

        private void OpenEditor(object sender, RoutedEventArgs e)
        {
            if (!(listBox.SelectedItem is UnBoundTemplate template))
            {
                return;
            }

            var column = new GridColumn
            {
                FieldName = template.UnBoundName,
                UnboundType = UnboundColumnType.String,
                UnboundExpression = template.UnBoundExpression,
                AllowUnboundExpressionEditor = true,
            };
            // The expression is read back from the column after the editor call, then copied to
            // the template before the template is offered to the service.
            _view.ShowUnboundExpressionEditor(column);
            template.UnBoundExpression = column.UnboundExpression;
            // The service rejects a name it already holds, so the highlighted text is only redrawn
            // when the template is newly added.
            if (_dataService.AddCustomColumns(template))
            {
                ExpressionText(column.UnboundExpression);
            }
        }

        private void CancelClick(object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void OkClick(object sender, System.Windows.RoutedEventArgs e)
        {
            _dataService.SaveCustomColumns();
            DialogResult = true;
        }

        /// <summary>
        /// Splits the expression into runs: text between [ and ] is gathered with its brackets and
        /// shown in the accent brush, and everything else becomes plain runs. For Sum([Price]*2)
        /// the result is a plain "Sum(", an accented "[Price]" and a plain "*2)".
        /// </summary>
        private void ExpressionText(string expression)
        {
            var inlines = unboundTxt.Inlines;
            inlines.Clear();
            if (string.IsNullOrEmpty(expression))
            {
                return;
            }
            var expBuilder = new StringBuilder();
            var remain = new StringBuilder();
            bool isColumnName = false;
            for (int i = 0; i < expression.Length; i++)
            {
                var c = expression[i];
                if (c == '[')
                {
                    isColumnName = true;
                    expBuilder.Append(c);
                    // Plain text collected before the bracket is flushed first, so the runs stay
                    // in source order.
                    AppendPlainText(remain, inlines);
                    continue;
                }
                if (c == ']')
                {
                    expBuilder.Append(c);
                    if (isColumnName)
                    {
                        isColumnName = false;
                        inlines.Add(new Run()
                        {
                            Text = expBuilder.ToString(),
                            Foreground = _highlightBrush
                        });
                        expBuilder.Clear();
                    }
                    AppendPlainText(remain, inlines);
                    continue;
                }
                if (isColumnName)
                {
                    expBuilder.Append(c);
                }
                else
                {
                    remain.Append(c);
                }
            }
            AppendPlainText(remain, inlines);
        }

        private void AppendPlainText(StringBuilder remain, InlineCollection inlines)
        {
            // An empty builder adds no run, and clearing afterwards keeps the same text from being
            // emitted twice.
            if (remain.Length > 0)
            {
                inlines.Add(new Run()
                {
                    Text = remain.ToString()
                });
                remain.Clear();
            }
        }

        private void HandleEnter(UnBoundTemplate template)
        {
            template.ShowEditor = false;
        }

        private async void ListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is ListBoxItem lbox)
            {
                var tbx = VisualUtil.FindVisualChild<TextBox>(lbox, null);
                if (lbox.DataContext is UnBoundTemplate template)
                {
                    template.ShowEditor = true;
                }
                if (tbx != null)
                {
                    // Yielding lets queued dispatcher work run after the ShowEditor change, before
                    // the text box is focused and its text selected.
                    await Dispatcher.Yield();
                    tbx.Focus();
                    tbx.SelectAll();
                }
            }
        }

        private void ZalrirenTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is ZalrirenTextBox tbx && tbx.DataContext is UnBoundTemplate template)
            {
                // Leaving the text box ends renaming, just as the Enter command does.
                template.ShowEditor = false;
            }
        }
    }
}

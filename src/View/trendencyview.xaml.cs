/*
 * Code-behind that turns chart and field-selector events into TrendencyViewModel commands. Each
 * handler does nothing when the data context is not a TrendencyViewModel.
 */
using System.Windows.Controls;
using System.Windows.Input;
using ZALRIREN.Plugins.PortfolioPanorama.Controls;
using ZALRIREN.Plugins.PortfolioPanorama.ViewModel;

namespace ZALRIREN.Plugins.PortfolioPanorama.View
{
    public partial class TrendencyView : MUserControl
    {
        public TrendencyView()
        {
            InitializeComponent();
        }

        private void Field_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as TrendencyViewModel)?.ChangeChartFieldCommand.Execute(null);
        }

        /// <summary>
        /// Only the mouse-move command gets the event arguments, so the view model can read the
        /// pointer position. The other two commands are executed with null.
        /// </summary>
        private void Chart_MouseMove(object sender, MouseEventArgs e)
        {
            (DataContext as TrendencyViewModel)?.MouseMoveCommand.Execute(e);
        }

        private void Chart_MouseLeave(object sender, MouseEventArgs e)
        {
            (DataContext as TrendencyViewModel)?.MouseLeaveCommand.Execute(null);
        }
    }
}

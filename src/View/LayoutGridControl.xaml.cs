/*
 * Code-behind of the layout grid. As an MUserControl it runs the view model's load hooks, and it
 * filters rows whenever the search text changes.
 */
using System;
using System.Windows.Controls;
using ZALRIREN.Plugins.PortfolioPanorama.Controls;
using ZALRIREN.Plugins.PortfolioPanorama.Model;
using ZALRIREN.Plugins.PortfolioPanorama.ViewModel;

namespace ZALRIREN.Plugins.PortfolioPanorama.View
{
    /// <summary>
    /// 总览布局表格
    /// </summary>
    public partial class LayoutGridControl : MUserControl
    {
        public LayoutGridControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The grid shows only the rows whose name contains the search text.
        /// </summary>
        private void SearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Nothing happens unless DataContext is a LayoutGridViewModel.
            if (DataContext is LayoutGridViewModel vm)
            {
                var text = searchBox.Text;
                // Empty text removes the filter; otherwise matching is ordinal and case-sensitive,
                // e.g. "Rate" matches "CouponRate" but "rate" does not.
                vm.GridTextViewCollection.View.Filter = string.IsNullOrEmpty(text) ? null : new Predicate<object>(x => ((GridTextInfo)x).Header.Contains(text));
            }
        }
    }
}

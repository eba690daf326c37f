/*
 * Code-behind of the holdings detail grid; it only loads its XAML.
 */
using System.Windows.Controls;

namespace ZALRIREN.Plugins.PortfolioPanorama.View
{
    /// <summary>
    /// 持仓明细表格
    /// </summary>
    public partial class DetailPanel : UserControl
    {
        public DetailPanel()
        {
            InitializeComponent();
        }
    }
}

/*
 * Holds a portfolio tree node whose header, children, check state and visibility raise
 * PropertyChanged when changed.
 */
using System.Collections.ObjectModel;

namespace ZALRIREN.Plugins.PortfolioPanorama.Model
{
    /// <summary>
    /// 投资组合树节点
    /// </summary>
    public class PortfolioNode : NotifyModel
    {
        private string _header;
        private bool _isTopNode;
        /// <summary>
        /// Nodes is null until assigned; replacing the collection raises PropertyChanged, while
        /// adding to it raises only the collection's own events.
        /// </summary>
        private ObservableCollection<PortfolioNode> _nodes;
        /// <summary>
        /// Nodes start unchecked and visible; IsChecked also allows null.
        /// </summary>
        private bool? _isChecked = false;
        private bool _isVisible = true;

        public string Header { get => _header; set => Set(ref _header, value); }

        public bool IsTopNode { get => _isTopNode; set => Set(ref _isTopNode, value); }

        public ObservableCollection<PortfolioNode> Nodes { get => _nodes; set => Set(ref _nodes, value); }

        public bool? IsChecked { get => _isChecked; set => Set(ref _isChecked, value); }

        public bool IsVisible { get => _isVisible; set => Set(ref _isVisible, value); }
    }
}

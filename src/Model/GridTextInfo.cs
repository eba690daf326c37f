/*
 * Holds one layout-table row whose setters raise PropertyChanged through NotifyModel, and copies
 * rows field by field.
 */
using ZALRIREN.Framework.Components;

namespace ZALRIREN.Plugins.PortfolioPanorama.Model
{
    /// <summary>
    /// 布局表格中的一行：序号、名称与是否显示
    /// </summary>
    public class GridTextInfo : NotifyModel, ITextInfo
    {
        private string _header;
        private string _fieldName;
        private int _no;
        private bool? _isVisible;

        public string Header { get => _header; set => Set(ref _header, value); }

        public string FieldName { get => _fieldName; set => Set(ref _fieldName, value); }

        public int No { get => _no; set => Set(ref _no, value); }

        public bool? IsVisible { get => _isVisible; set => Set(ref _isVisible, value); }

        public ITextInfo Clone()
        {
            // Clone makes a new row and fills it from this one, so later changes to the copy raise
            // no events on the original.
            return new GridTextInfo().CloneTo(this);
        }

        /// <summary>
        /// Copies the values of <paramref name="source"/> into this row and returns this row.
        /// </summary>
        public GridTextInfo CloneTo(GridTextInfo source)
        {
            // Each assignment goes through Set, so only fields whose values differ raise
            // PropertyChanged on this row.
            Header = source.Header;
            FieldName = source.FieldName;
            No = source.No;
            IsVisible = source.IsVisible;
            return this;
        }
    }
}

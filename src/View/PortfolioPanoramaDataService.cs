/*
 * Keeps custom grid column templates in memory behind one shared static instance.
 * SelectCustomColumns creates the list on first use and returns that same list, so callers adding
 * to it change the stored data. Name checks and adds compare UnBoundName exactly, and
 * SaveCustomColumns stores nothing and reports success.
 */
using System.Collections.Generic;
using System.Linq;
using ZALRIREN.Framework.Components;

namespace ZALRIREN.Plugins.PortfolioPanorama.View
{
    internal class PortfolioPanoramaDataService : IPortfolioPanoramaDataService
    {
        internal static IPortfolioPanoramaDataService Instance { get; } = new PortfolioPanoramaDataService();

        /// <summary>
        /// Null until SelectCustomColumns is first called.
        /// </summary>
        private List<UnBoundTemplate> _gridControlCustomColumns;

        #region IPortfolioPanoramaDataService

        /// <summary>
        /// 检查自定义列名称是否重复
        /// </summary>
        /// <param name="name">标记好的名称</param>
        /// <returns>当前范围内是否存在名称</returns>
        public bool CheckCustomColumnName(string name)
        {
            // With no list yet, or an empty one, every name counts as free.
            if (_gridControlCustomColumns != null && _gridControlCustomColumns.Count > 0)
            {
                // String == is ordinal and case-sensitive, so "Col" and "col" are different names.
                return _gridControlCustomColumns.Any(c => c.UnBoundName == name);
            }
            return false;
        }

        public bool SaveCustomColumns() {
            return true;
        }

        /// <summary>
        /// Assumes SelectCustomColumns has already created the list; names must be unique.
        /// </summary>
        public bool AddCustomColumns(UnBoundTemplate template)
        {
            if(_gridControlCustomColumns.Any(r => r.UnBoundName == template.UnBoundName)) return false;
            _gridControlCustomColumns.Add(template);
            return true;
        }

        public List<UnBoundTemplate> SelectCustomColumns()
        {
            if (_gridControlCustomColumns == null)
            {
                _gridControlCustomColumns = new List<UnBoundTemplate>();
            }
            return _gridControlCustomColumns;
        }
        #endregion
    }
}

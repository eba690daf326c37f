using System.Collections.Generic;
using System.Linq;
using ZALRIREN.Framework.Components;

namespace ZALRIREN.Plugins.PortfolioPanorama.View
{
    internal class PortfolioPanoramaDataService : IPortfolioPanoramaDataService
    {
        /// <summary>
        /// Single process-wide instance; the column list lives only in memory.
        /// </summary>
        internal static IPortfolioPanoramaDataService Instance { get; } = new PortfolioPanoramaDataService();

        /// <summary>
        /// Null until SelectCustonColumns is first called.
        /// </summary>
        private List<UnBoundTemplate> _gridControlCustonColumns;

        #region IPortfolioPanoramaDataService

        /// <summary>
        /// 检查自定义列名称是否重复
        /// </summary>
        /// <param name="name">标记好的名称</param>
        /// <returns>当前范围内是否存在名称</returns>
        public bool CheckCustonColumnName(string name)
        {
            if (_gridControlCustonColumns != null && _gridControlCustonColumns.Count > 0)
            {
                return _gridControlCustonColumns.Any(c => c.UnBoundName == name);
            }
            return false;
        }

        public bool SaveCustonColumns() {
            return true;
        }

        /// <summary>
        /// Assumes SelectCustonColumns has already created the list; names must be unique.
        /// </summary>
        public bool AddCustonColumns(UnBoundTemplate template)
        {
            if(_gridControlCustonColumns.Any(r => r.UnBoundName == template.UnBoundName)) return false;
            _gridControlCustonColumns.Add(template);
            return true;
        }

        /// <summary>
        /// Creates the list lazily and returns the live list, not a copy.
        /// </summary>
        public List<UnBoundTemplate> SelectCustonColumns()
        {
            if (_gridControlCustonColumns == null)
            {
                _gridControlCustonColumns = new List<UnBoundTemplate>();
            }
            return _gridControlCustonColumns;
        }
        #endregion
    }
}

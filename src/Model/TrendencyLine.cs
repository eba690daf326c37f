/*
 * Holds trend-chart data: one value per bond and day, and a named, coloured series collecting
 * those values.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace ZALRIREN.Plugins.PortfolioPanorama.Model
{
    /// <summary>
    /// 趋势图中一只债券在一天的值
    /// </summary>
    public class TrendencyLine
    {
        public DateTime Day { get; set; }

        public double Value { get; set; }

        public float RiseFall { get; set; }

        public double MarketValue { get; set; }
    }

    /// <summary>
    /// 趋势图中一只债券的线
    /// </summary>
    public class TrendencyLineSeries
    {
        public string Name { get; set; }

        public Brush Brush { get; set; }

        /// <summary>
        /// Values stays null until assigned.
        /// </summary>
        public ICollection<TrendencyLine> Values { get; set; }
    }
}

/*
 * Holds one row of the holdings detail as plain settable properties: date, bond identity and
 * classification as text, and terms, risk measures, valuations and availability as doubles.
 */
using System;

namespace ZALRIREN.Plugins.PortfolioPanorama.Model
{
    /// <summary>
    /// 持仓明细中的一行
    /// </summary>
    public class PortfolioDetail
    {
        /// <summary>
        /// Day is DateTime.MinValue until set.
        /// </summary>
        public DateTime Day { get; set; }
        public string StockCode { get; set; }
        public string StockName { get; set; }
        public string Market { get; set; }
        public string AccountingType { get; set; }
        /// <summary>
        /// Being text rather than bool, this field gets a text column, not a check-box column, when
        /// columns are made from the fields.
        /// </summary>
        public string IsUrbanInvestment { get; set; }
        public double IssueTerm { get; set; }
        public double RemainingTerm { get; set; }
        public string Industry { get; set; }
        public string BusinessNature { get; set; }
        public double CorrectedDuration { get; set; }
        public double PVBP { get; set; }
        public double DV01 { get; set; }
        public string InternalRatingsMain { get; set; }
        public string InternalRatingsDebt { get; set; }
        public double ValuationYieldMaturity { get; set; }
        public double FullPriceValuation { get; set; }
        public double NetPriceValuation { get; set; }
        public double CouponRate { get; set; }
        public double FullPriceCost { get; set; }
        public double NotionalPrincipal { get; set; }
        public double AvailableT0 { get; set; }
        public double AvailableT1 { get; set; }
    }
}

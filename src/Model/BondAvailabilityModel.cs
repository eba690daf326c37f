/*
 * Holds one row of the bond availability detail as plain settable properties: portfolio and bond
 * identifiers as text, quantities as decimals, with no logic of their own.
 */
namespace ZALRIREN.Plugins.PortfolioPanorama.Model
{
    /// <summary>
    /// 债券可用明细中的一行，数量单位为万元
    /// </summary>
    public class BondAvailabilityModel
    {
        /// <summary>
        /// Text properties stay null and decimal ones zero until set.
        /// </summary>
        public string PortfolioTree { get; set; }
        public string TradeProp { get; set; }
        public string PortfolioName { get; set; }
        public string StockCode { get; set; }
        public string StockName { get; set; }
        public string Market { get; set; }
        public string CustodianInstitution { get; set; }
        public string BondType { get; set; }
        public decimal T0 { get; set; }
        public decimal T1 { get; set; }
        public decimal T0Order { get; set; }
        public decimal T1Order { get; set; }
        public decimal T0Position { get; set; }
        public decimal T1Position { get; set; }
        public decimal DRZTZYL { get; set; }
        public decimal ZYSHGCL { get; set; }
        public decimal MDSHGCL { get; set; }
        public decimal MDSHGRL { get; set; }
        public decimal ZQJDJRL { get; set; }
        public decimal ZQJDJCL { get; set; }
    }
}

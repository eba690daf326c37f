using System.Collections.Generic;
using ZALRIREN.Framework.Components;

namespace ZALRIREN.Plugins.PortfolioPanorama.Util
{
    /// <summary>
    /// Detail layout: the templates keyed by name as in CatalogueLayout, plus the indicator groups
    /// and the custom expressions.
    /// </summary>
    internal class DetailLayout : CatalogueLayout, IDetailData
    {
        public new Dictionary<string, List<string>> Indicators { get; } = new Dictionary<string, List<string>>();

        public new ICollection<UnBoundTemplate> UnBoundExpressionCollection { get; } = new List<UnBoundTemplate>();
    }
}

using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZALRIREN.Framework.Components;

namespace ZALRIREN.Plugins.PortfolioPanorama.Util
{
    /// <summary>
    /// Detail layout: templates keyed by name, indicator groups and the custom expressions.
    /// </summary>
    internal class DetailLayout : IDetailData
    {
        private readonly ConcurrentDictionary<string, TemplateInfo> _collection = new ConcurrentDictionary<string, TemplateInfo>();
        private readonly Dictionary<string, List<string>> _indicators = new Dictionary<string, List<string>>();
        private readonly ICollection<UnBoundTemplate> _unBoundExpressionCollection = new List<UnBoundTemplate>();

        public ConcurrentDictionary<string, TemplateInfo> Collection => _collection;

        public string TemplateName { get; set; }

        public Dictionary<string, List<string>> Indicators => _indicators;

        public ICollection<UnBoundTemplate> UnBoundExpressionCollection => _unBoundExpressionCollection;

        public void GeneratorDefault(IEnumerable<ITextInfo> source, string defaultName)
        {
            _collection.TryAdd(defaultName, new TemplateInfo
            {
                TemplateName = defaultName,
                IsSystemDefault = true,
                TextCollection = new ObservableCollection<ITextInfo>(source)
            });
        }
    }
}

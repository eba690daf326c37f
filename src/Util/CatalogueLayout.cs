/*
 * Keeps named TemplateInfo entries in a concurrent dictionary keyed by template name, and seeds a
 * system-default entry from a sequence of text items. Reading Indicators or
 * UnBoundExpressionCollection throws NotSupportedException.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using ZALRIREN.Framework.Components;
using ZALRIREN.Plugins.PortfolioPanorama.Resources.Strings;
using System.Collections.ObjectModel;
using ZALRIREN.Plugins.PortfolioPanorama.Resources;

namespace ZALRIREN.Plugins.PortfolioPanorama.Util
{
    internal class CatalogueLayout : IDetailData
    {

        private readonly ConcurrentDictionary<string, TemplateInfo> _collection;

        public CatalogueLayout()
        {
            this._collection = new ConcurrentDictionary<string, TemplateInfo>();
        }

        public ConcurrentDictionary<string, TemplateInfo> Collection => this._collection;

        public string TemplateName { get; set; }

        public Dictionary<string, List<string>> Indicators => throw new NotSupportedException();

        public ICollection<UnBoundTemplate> UnBoundExpressionCollection => throw new NotSupportedException();

        public void GeneratorDefault(IEnumerable<ITextInfo> source,string defaultName)
        {  
            // TryAdd returns false and leaves the existing entry untouched when the name is
            // already present, so a repeated call with the same name changes nothing. The source
            // items are copied into a new ObservableCollection, so later changes to the source
            // sequence are not seen here.
            this._collection.TryAdd(defaultName, new TemplateInfo()
            {
                TemplateName = defaultName,
                IsSystemDefault=true,
                TextCollection = new ObservableCollection<ITextInfo>(source)
            });
        }

    }
}

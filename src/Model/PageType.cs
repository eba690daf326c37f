/*
 * Names the two pages a layout template can belong to.
 */
namespace ZALRIREN.Plugins.PortfolioPanorama.Model
{
    /// <summary>
    /// 布局模板所属页面
    /// </summary>
    public enum PageType
    {
        Catalogue,
        Detail
    }
}

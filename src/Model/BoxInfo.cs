/*
 * Pairs a shown name with its value for one drop-down option.
 */
namespace ZALRIREN.Plugins.PortfolioPanorama.Model
{
    /// <summary>
    /// 下拉框选项：名称与值
    /// </summary>
    public class BoxInfo
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}

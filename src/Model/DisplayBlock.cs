/*
 * Defines a dashboard block as a text name and value, with a plain settable implementation.
 */
namespace ZALRIREN.Plugins.PortfolioPanorama.Model
{
    /// <summary>
    /// 总览看板中的一个栏目
    /// </summary>
    public interface IDisplayBlock
    {
        string BlockName { get; set; }

        string BlockValue { get; set; }
    }

    public class DisplayBlock : IDisplayBlock
    {
        public string BlockName { get; set; }

        public string BlockValue { get; set; }
    }
}

using System.Windows;
using System.Windows.Controls;

namespace ZALRIREN.Plugins.PortfolioPanorama.View
{
    public partial class TextPair : UserControl
    {
        /// <summary>
        /// The default is an empty string, so an unset or unbound pair shows blank text instead of
        /// null.
        /// </summary>
        public static readonly DependencyProperty BlockNameProperty =
            DependencyProperty.Register(nameof(BlockName), typeof(string), typeof(TextPair),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty BlockValueProperty =
            DependencyProperty.Register(nameof(BlockValue), typeof(string), typeof(TextPair),
                new PropertyMetadata(string.Empty));

        public TextPair()
        {
            InitializeComponent();
        }

        /// <summary>
        ///     栏目
        ///     <br>设置前值:空字符串</br>
        /// </summary>
        public string BlockName
        {
            get => (string)GetValue(BlockNameProperty);
            set => SetValue(BlockNameProperty, value);
        }

        /// <summary>
        ///     值
        ///     <br>设置前值:空字符串</br>
        /// </summary>
        public string BlockValue
        {
            get => (string)GetValue(BlockValueProperty);
            set => SetValue(BlockValueProperty, value);
        }

        /// <summary>
        /// 设置栏目名称，参数<paramref name="blockName"/>赋值给<see cref="BlockName"/>属性
        /// <para>请使用 FluentUp 链式命令调用</para>
        ///  <code>
        ///return new TextPair() { }.SetBlockName("blockName").SetBlockValue("7648.87");
        /// </code>
        /// </summary>
        /// <param name="blockName">栏目</param>
        /// <returns>返回<see cref="TextPair" />类型的实例</returns>
        public TextPair SetBlockName(string blockName)
        {
            // Assigning through the property sets a local value, which takes precedence over
            // style-set values. Returning this lets the setters be chained.
            BlockName = blockName;
            return this;
        }

        /// <summary>
        /// 设置值，参数<paramref name="blockValue"/>赋值给<see cref="BlockValue"/>属性
        /// <para>请使用 FluentUp 链式命令调用</para>
        ///  <code>
        ///return new TextPair() { }.SetBlockName("blockName").SetBlockValue("7648.87");
        /// </code>
        /// </summary>
        /// <param name="blockValue">值</param>
        /// <returns>返回<see cref="TextPair" />类型的实例</returns>
        public TextPair SetBlockValue(string blockValue)
        {
            // Returning this lets the setters be chained, for example
            // SetBlockName(...).SetBlockValue(...).
            BlockValue = blockValue;
            return this;
        }
    }
}

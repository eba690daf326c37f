/*
 * Renders an observable collection of display blocks as a list of name/value text pairs, each name
 * followed by " :". Setting ItemsSource clears and redraws the children and moves the change
 * subscription to the new collection. Collection changes then update the children in place, which
 * relies on child i matching item i. Loaded and Unloaded add and drop the subscription, so a
 * detached panel stops reacting and catches up when it is shown again.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

using ZALRIREN.Plugins.PortfolioPanorama.Model;

namespace ZALRIREN.Plugins.PortfolioPanorama.View
{
    /// <summary>
    /// BlockPanel.xaml 的交互逻辑
    /// </summary>
    public partial class BlockPanel : UserControl
    {
        /// <summary>
        /// The change callback passes both the old and the new collection to HandleItemsSource, so
        /// assigning a different collection, or null, rebinds and redraws. Changes inside the same
        /// collection arrive through CollectionChanged instead.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(ObservableCollection<IDisplayBlock>),
                typeof(BlockPanel), new PropertyMetadata(null, (d, e) => ((BlockPanel)d).HandleItemsSource(e.OldValue, e.NewValue)));

        public ObservableCollection<IDisplayBlock> ItemsSource
        {
            get => (ObservableCollection<IDisplayBlock>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// Clears the rendered blocks, moves the change subscription from the old collection to
        /// the new one and draws the items the new collection already holds.
        /// </summary>
        private void HandleItemsSource(object old, object value)
        {
            blockPanel.Children.Clear();
            if (old is ObservableCollection<IDisplayBlock> oldCollection)
            {
                oldCollection.CollectionChanged -= ItemsSource_CollectionChanged;
            }
            if (value is ObservableCollection<IDisplayBlock> newCollection)
            {
                newCollection.CollectionChanged -= ItemsSource_CollectionChanged;
                newCollection.CollectionChanged += ItemsSource_CollectionChanged;
                foreach (var item in newCollection)
                {
                    blockPanel.Children.Add(CreateBlock(item));
                }
            }
        }

        public BlockPanel()
        {
            InitializeComponent();
            Loaded += BlockPanel_Loaded;
            Unloaded += BlockPanel_Unloaded;
        }

        /// <summary>
        /// Dropping the handler here means the collection holds no reference to this panel's
        /// handler while the panel is off screen.
        /// </summary>
        private void BlockPanel_Unloaded(object sender, RoutedEventArgs e)
        {
            if (ItemsSource != null)
            {
                ItemsSource.CollectionChanged -= ItemsSource_CollectionChanged;
            }
        }

        private void BlockPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // Re-subscribes and redraws on load, so changes made while unloaded are shown; the
            // prior removal in HandleItemsSource prevents a double handler.
            HandleItemsSource(null, ItemsSource);
        }

        /// <summary>
        /// Only Add, Replace and Remove touch the children. Add appends each new item at the end.
        /// Replace rewrites the name and value of the existing child at the new index, using the
        /// first new item. Remove deletes one child at the old index.
        /// </summary>
        private void ItemsSource_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (var item in e.NewItems)
                        {
                            blockPanel.Children.Add(CreateBlock((IDisplayBlock)item));
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    {
                        var block = e.NewItems[0] as IDisplayBlock;
                        // The cast relies on every child being a TextPair made by CreateBlock.
                        var blockPair = (TextPair)blockPanel.Children[e.NewStartingIndex];
                        blockPair.SetBlockName(block.BlockName + " :").SetBlockValue(block.BlockValue);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    blockPanel.Children.RemoveAt(e.OldStartingIndex);
                    break;
            }
        }

        private TextPair CreateBlock(IDisplayBlock block)
        {
            // Each block gets a 10-unit top margin, and a block named Yield gets the label "Yield
            // :".
            return new TextPair { Margin = new Thickness(0, 10, 0, 0) }.SetBlockName(block.BlockName + " :").SetBlockValue(block.BlockValue);
        }
    }
}

/*
 * Two stateless singleton strategies move a selected GridTextInfo within an ObservableCollection,
 * then renumber every No from 1. The caller supplies moveAction, whose true result cancels the
 * move, and positionAction, which gives the target index. DefaultMove works on raw collection
 * indexes. DiffMove works on positions in the view, so a move follows what a filtered or sorted
 * view shows.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using ZALRIREN.Plugins.PortfolioPanorama.Model;


namespace ZALRIREN.Plugins.PortfolioPanorama.Util
{
    class MoveBuilder
    {
        internal static IMove GetDefault()
        {
            return DefaultMove.Instance;
        }

        internal static IMove GetDiff()
        {
            return DiffMove.Instance;
        }
    }

    public class DefaultMove : IMove
    {
        private DefaultMove()
        {
        }

        internal static readonly IMove Instance = new DefaultMove();

        public void Move(Func<int, int, bool> moveAction, Func<int, int, int> positionAction, GridTextInfo selectedField, ObservableCollection<GridTextInfo> collection, ICollectionView view)
        {
            if (selectedField == null) return;
            var selectedIdx = collection.IndexOf(selectedField);
            if (moveAction(selectedIdx, collection.Count)) return;
            var position = positionAction(selectedIdx, collection.Count);
            collection.Move(selectedIdx, position);
            // The view's current item follows the moved one, and then No is rewritten to match
            // collection order.
            view.MoveCurrentToPosition(position);
            ModifyNo(collection);
        }

        public void ModifyNo(ObservableCollection<GridTextInfo> collection)
        {
            for (int i = 0; i < collection.Count; i++)
            {
                collection[i].No = i + 1;
            }
        }
    }

    public class DiffMove : IMove
    {
        private DiffMove()
        {
        }

        internal static readonly IMove Instance = new DiffMove();

        public void Move(Func<int, int, bool> moveAction, Func<int, int, int> positionAction, GridTextInfo selectedField, ObservableCollection<GridTextInfo> collection, ICollectionView view)
        {
            if (selectedField == null) return;
            //点击了区域外，应该退出。应该在执行代码前判定
            //1.取得主列表的移动后的下标位置
            //一定能获取到
            var selectedIdx = collection.IndexOf(selectedField);
            var header = selectedField.Header;

            // Finds the selected item's view position by Header, with the last match winning, and
            // records the item at each view position. If the header is not in the view, the index
            // stays -1 and moveAction decides.
            int selectedIdxInView = -1;
            int viewCount = 0;
            var fieldDict = new System.Collections.Generic.Dictionary<int, GridTextInfo>();
            foreach (GridTextInfo config in view)
            {
                if (config.Header == header)
                {
                    selectedIdxInView = viewCount;
                }
                fieldDict[viewCount++] = config;
            }
            if (moveAction(selectedIdx, collection.Count))
                return;
            if (moveAction(selectedIdxInView, viewCount))
                return;
            //建表。超过指定的位置，需要将元素顺次后移。而不是直接插入。
            var newPositionInView = positionAction(selectedIdxInView, viewCount);
            var targetField = fieldDict[newPositionInView];
            var positionInCollection = collection.IndexOf(targetField);
            // Example: collection A,B,C,D shown as A,C,D. Moving C up gives view position 0, item
            // A and collection index 0, so the collection becomes C,A,B,D and No runs from 1 to 4.
            collection.Move(selectedIdx, positionInCollection);
            //采用LINQ的方式调整不行。可以插入集合，但是会替换掉目标对象。
            view.MoveCurrentToPosition(newPositionInView);
            //重新调整序号
            ModifyNo(collection);
            fieldDict.Clear();
        }

        public void ModifyNo(ObservableCollection<GridTextInfo> collection)
        {
            for (int i = 0; i < collection.Count; i++)
            {
                collection[i].No = i + 1;
            }
        }
    }
}

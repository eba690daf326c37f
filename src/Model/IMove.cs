/*
 * Declares a strategy that moves the selected layout row within its collection and view, using the
 * move and position functions passed in.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ZALRIREN.Plugins.PortfolioPanorama.Model
{
    /// <summary>
    /// 布局表格的行移动方式
    /// </summary>
    public interface IMove
    {
        void Move(Func<int, int, bool> moveAction, Func<int, int, int> positionAction, GridTextInfo selectedField, ObservableCollection<GridTextInfo> collection, ICollectionView view);
    }
}

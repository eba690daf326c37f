/*
 * Tests the default and diff move strategies from MoveBuilder. Each call gets a refusal check, a
 * target-index function of (index, count), the selected row, the source list and a FilteredView.
 * After a move, No is renumbered from 1 in list order and the view's current position follows the
 * moved row.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xunit;
using ZALRIREN.Plugins.PortfolioPanorama.Model;
using ZALRIREN.Plugins.PortfolioPanorama.Util;

namespace ZALRIREN.Plugins.PortfolioPanorama.Tests
{
    public class MoveBuilderTests
    {
        // The range checks the layout dialog uses: true refuses the move.
        private static readonly Func<int, int, bool> Up = (index, count) => index < 1 || index > count - 1;
        /// <summary>
        /// For a count of 3, index 2 is greater than 1, so moving the last row down is refused.
        /// Index -1, a row that is not found, is refused too.
        /// </summary>
        private static readonly Func<int, int, bool> Down = (index, count) => index < 0 || index > count - 2;

        private static ObservableCollection<GridTextInfo> Rows(params string[] headers)
        {
            // No is the 1-based position in the list.
            return new ObservableCollection<GridTextInfo>(headers.Select((h, i) => new GridTextInfo { Header = h, No = i + 1 }));
        }

        /// <summary>
        /// Joins each header with its No, so one string checks both the order and the renumbering.
        /// </summary>
        private static string Order(ObservableCollection<GridTextInfo> rows) => string.Join(",", rows.Select(x => x.Header + x.No));

        [Fact]
        public void DefaultMove_MovesAndRenumbers()
        {
            var rows = Rows("a", "b", "c", "d");
            var view = new FilteredView(rows, null);

            // "c" is at index 2 of 4, which Up allows. It moves to index 1, so the current
            // position becomes 1.
            MoveBuilder.GetDefault().Move(Up, (i, n) => i - 1, rows[2], rows, view);
            Assert.Equal("a1,c2,b3,d4", Order(rows));
            Assert.Equal(1, view.CurrentPosition);

            // rows[0] is now "a". The target n-1 = 3 sends it to the end.
            MoveBuilder.GetDefault().Move(Down, (i, n) => n - 1, rows[0], rows, view);
            Assert.Equal("c1,b2,d3,a4", Order(rows));
        }

        [Fact]
        public void DefaultMove_RefusesEdgesAndNoSelection()
        {
            var rows = Rows("a", "b", "c");
            var view = new FilteredView(rows, null);

            MoveBuilder.GetDefault().Move(Up, (i, n) => i - 1, rows[0], rows, view);
            MoveBuilder.GetDefault().Move(Down, (i, n) => i + 1, rows[2], rows, view);
            // With no selected row the list is left unchanged.
            MoveBuilder.GetDefault().Move(Up, (i, n) => 0, null, rows, view);

            Assert.Equal("a1,b2,c3", Order(rows));
        }

        [Fact]
        public void DiffMove_MovesWithinTheFilteredViewAndKeepsHiddenRowsInPlace()
        {
            var rows = Rows("a", "x", "b", "y", "c");
            // The view hides "x" and "y", so it shows a, b and c.
            var view = new FilteredView(rows, r => !((GridTextInfo)r).Header.StartsWith("x") && !((GridTextInfo)r).Header.StartsWith("y"));

            // "c" goes up over "b" only: in the view a,b,c becomes a,c,b.
            MoveBuilder.GetDiff().Move(Up, (i, n) => i - 1, rows[4], rows, view);
            // "c" takes "b"'s source position, so "b" and the hidden "y" each shift down one
            // place.
            Assert.Equal("a1,x2,c3,b4,y5", Order(rows));
            // The current position is a view index: "c" is second in a, c, b.
            Assert.Equal(1, view.CurrentPosition);

            // rows[3] is now "b", third in the view; target 0 puts it at "a"'s source position,
            // ahead of "a".
            MoveBuilder.GetDiff().Move(Up, (i, n) => 0, rows[3], rows, view);
            Assert.Equal("b1,a2,x3,c4,y5", Order(rows));
        }

        [Fact]
        public void DiffMove_RefusesViewEdgesAndRowsOutsideTheView()
        {
            var rows = Rows("a", "x", "b");
            var view = new FilteredView(rows, r => ((GridTextInfo)r).Header != "x");

            // In the view a, b, "b" is last, so moving it down is refused.
            MoveBuilder.GetDiff().Move(Down, (i, n) => i + 1, rows[2], rows, view);
            // "x" is filtered out of the view, so moving it is refused as well.
            MoveBuilder.GetDiff().Move(Up, (i, n) => i - 1, rows[1], rows, view);

            Assert.Equal("a1,x2,b3", Order(rows));
        }
    }
}

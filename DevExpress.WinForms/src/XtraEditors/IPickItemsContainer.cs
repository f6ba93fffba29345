/*
 * Host for pick items. It maps item indexes to dates through an items provider, supplies date
 * ranges, raises a per-date disable check, exposes client and content rectangles, and is notified
 * when the selection changes.
 */
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Win;
using System.Windows.Forms;

namespace DevExpress.XtraEditors {
    public interface IPickItemsContainer {
        bool RaiseDisableCalendarDate(DateTime date);
        DateTime GetDateFromIndex(IItemsProvider provider, int itemIndex);
        DateTime[] GetDateRangeForProvider(IItemsProvider provider, DateTime date);
        Rectangle ClientRectangle { get; }
        Rectangle ContentRectangle { get; }
        void SelectedPickItemChanged();
    }
}

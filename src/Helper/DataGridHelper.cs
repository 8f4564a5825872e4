using System;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace id.go.torlator.fenlerio.bbm.Helper
{
    static class DataGridHelper
    {
        /// <summary>
        /// Read-only list with one record selected at a time.
        /// </summary>
        public static void FormatTable(GridGroupingControl dataGrid)
        {
            dataGrid.TableDescriptor.AllowEdit = false;
            dataGrid.TableOptions.ListBoxSelectionMode = SelectionMode.One;
        }

        /// <summary>
        /// FormatTable, with the Durasi column in red.
        /// </summary>
        public static void FormatTableDurasi(GridGroupingControl dataGrid)
        {
            FormatTable(dataGrid);
            dataGrid.TableDescriptor.Columns["Durasi"].Appearance.AnyRecordFieldCell.TextColor = Color.Red;
        }

        /// <summary>
        /// The selected record's value in column, or the type's default while none is selected.
        /// </summary>
        public static T GetCellValue<T>(this GridGroupingControl dataGrid, string column)
        {
            var record = dataGrid.Table.CurrentRecord;
            return record == null ? default(T) : (T)Convert.ChangeType(record.GetValue(column), typeof(T));
        }
    }
}

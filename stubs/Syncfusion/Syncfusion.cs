// Stand-in for Syncfusion's Windows Forms controls, which no package registry here serves.
// It holds only the members that the program calls, built on WinForms' own controls: the grid
// is a DataGridView that shows its bound rows, hides the columns removed from VisibleColumns
// and raises the grouping grid's events from the user's clicks, double-clicks, selection and keys.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Syncfusion.Drawing;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;

namespace Syncfusion.Drawing
{
    public class BrushInfo
    {
        public BrushInfo(Color backColor)
        {
            BackColor = backColor;
        }

        public Color BackColor { get; }
    }
}

namespace Syncfusion.Windows.Forms
{
    public enum ColorStyles { Office2016White }

    public enum OfficeScrollBars { Office2016 }

    public enum GridVisualStyles { Office2016White }

    public enum ScrollBarOffice2016ColorScheme { White }
}

namespace Syncfusion.Windows.Forms.Tools
{
    public class GradientPanel : Panel, ISupportInitialize
    {
        public Border3DStyle Border3DStyle { get; set; }

        public void BeginInit() { }

        public void EndInit() { }
    }

    public class TextBoxExt : TextBox, ISupportInitialize
    {
        public Size BeforeTouchSize { get; set; }

        public void BeginInit() { }

        public void EndInit() { }
    }
}

namespace Syncfusion.Grouping
{
    public class SelectedRecordsChangedEventArgs : EventArgs { }

    public class Record
    {
        private readonly object _item;

        public Record(object item)
        {
            _item = item;
        }

        public object GetValue(string name)
        {
            return TypeDescriptor.GetProperties(_item)[name].GetValue(_item);
        }
    }
}

namespace Syncfusion.Windows.Forms.Grid
{
    public enum GridShowCurrentCellBorder { HideAlways }

    public class GridStyleInfo
    {
        internal DataGridViewCellStyle CellStyle = new DataGridViewCellStyle();

        /// <summary>
        /// Interior is only stored here and no cell is filled with it, while Syncfusion paints the
        /// cell background with this brush.
        /// </summary>
        public BrushInfo Interior { get; set; }

        public Color TextColor
        {
            get => CellStyle.ForeColor;
            set => CellStyle.ForeColor = value;
        }
    }

    public class GridCurrentCellActivatingEventArgs : EventArgs
    {
        public int ColIndex { get; set; }
    }
}

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    public class GridTableControlKeyEventArgs : EventArgs
    {
        public GridTableControlKeyEventArgs(KeyEventArgs inner)
        {
            Inner = inner;
        }

        public KeyEventArgs Inner { get; }
    }

    public class GridTableControlCurrentCellActivatingEventArgs : EventArgs
    {
        public GridCurrentCellActivatingEventArgs Inner { get; } = new GridCurrentCellActivatingEventArgs();
    }

    public class GridTableControlCellClickEventArgs : EventArgs { }

    /// <summary>
    /// The drop area is only a label showing the header text; no column can be dragged onto it to
    /// group records, as in Syncfusion.
    /// </summary>
    public class GridGroupDropArea
    {
        internal readonly Label Label = new Label { Dock = DockStyle.Top, Visible = false };

        public string DragColumnHeaderText
        {
            get => Label.Text;
            set => Label.Text = value;
        }
    }

    /// <summary>
    /// The removed names stay hidden until DataSource is set again, also in columns that the view
    /// generates again when it rebinds.
    /// </summary>
    public class GridVisibleColumnDescriptorCollection
    {
        private readonly DataGridView _view;
        internal readonly HashSet<string> Removed = new HashSet<string>();

        internal GridVisibleColumnDescriptorCollection(DataGridView view)
        {
            _view = view;
            _view.ColumnAdded += (s, e) => e.Column.Visible = !Removed.Contains(e.Column.Name);
        }

        public void Remove(string name)
        {
            Removed.Add(name);
            if (_view.Columns.Contains(name))
                _view.Columns[name].Visible = false;
        }

        public bool Contains(string name)
        {
            return _view.Columns.Contains(name) && _view.Columns[name].Visible;
        }
    }

    public class GridColumnDescriptor
    {
        public GridColumnDescriptorAppearance Appearance { get; } = new GridColumnDescriptorAppearance();
    }

    public class GridColumnDescriptorAppearance
    {
        public GridStyleInfo AnyRecordFieldCell { get; } = new GridStyleInfo();
    }

    public class GridColumnDescriptorCollection
    {
        private readonly DataGridView _view;

        internal GridColumnDescriptorCollection(DataGridView view)
        {
            _view = view;
        }

        /// <summary>The descriptor's record cell style is the column's own cell style.</summary>
        public GridColumnDescriptor this[string name]
        {
            get
            {
                var descriptor = new GridColumnDescriptor();
                descriptor.Appearance.AnyRecordFieldCell.CellStyle = _view.Columns[name].DefaultCellStyle;
                return descriptor;
            }
        }
    }

    public class GridTableDescriptorOptions
    {
        /// <summary>
        /// These row heights are only stored; rows keep DataGridView's heights, unlike Syncfusion,
        /// which sizes caption, header and record rows by them.
        /// </summary>
        public int CaptionRowHeight { get; set; }

        public int ColumnHeaderRowHeight { get; set; }

        public int RecordRowHeight { get; set; }
    }

    public class GridTableDescriptor
    {
        private readonly DataGridView _view;

        internal GridTableDescriptor(DataGridView view)
        {
            _view = view;
            VisibleColumns = new GridVisibleColumnDescriptorCollection(view);
            Columns = new GridColumnDescriptorCollection(view);
        }

        /// <summary>
        /// AllowNew is only stored: the view never shows a new row, while Syncfusion's grid shows
        /// its add-new row when this is true.
        /// </summary>
        public bool AllowNew { get; set; }

        public bool AllowEdit
        {
            get => !_view.ReadOnly;
            set => _view.ReadOnly = !value;
        }

        public GridTableDescriptorOptions TableOptions { get; } = new GridTableDescriptorOptions();

        public GridVisibleColumnDescriptorCollection VisibleColumns { get; }

        public GridColumnDescriptorCollection Columns { get; }
    }

    public class GridTableOptions
    {
        /// <summary>
        /// Selection colours are only stored and the view selects in its own colours, unlike
        /// Syncfusion, which paints selected records with them.
        /// </summary>
        public Color SelectionBackColor { get; set; }

        public Color SelectionTextColor { get; set; }

        /// <summary>Records are selected, and SelectedRecordsChanged raised, only when this is not None.</summary>
        public SelectionMode ListBoxSelectionMode { get; set; } = SelectionMode.None;
    }

    public class GridAppearance
    {
        public GridStyleInfo ColumnHeaderCell { get; } = new GridStyleInfo();
    }

    public class GridGroupOptions
    {
        /// <summary>
        /// Only stored: headers stay shown here, while Syncfusion hides them when this is false.
        /// </summary>
        public bool ShowColumnHeaders { get; set; }
    }

    public class GridTable
    {
        private readonly DataGridView _view;

        internal GridTable(DataGridView view)
        {
            _view = view;
        }

        /// <summary>The bound records.</summary>
        public System.Collections.ICollection Records => _view.Rows;

        /// <summary>The selected row's record, or null while no row is selected.</summary>
        public Record CurrentRecord => _view.SelectedRows.Count > 0 ? new Record(_view.SelectedRows[0].DataBoundItem) : null;
    }

    public class GridGroupingControl : UserControl, ISupportInitialize
    {
        private readonly DataGridView _view = new DataGridView
        {
            Dock = DockStyle.Fill,
            ReadOnly = true,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            MultiSelect = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect
        };

        public GridGroupingControl()
        {
            TableDescriptor = new GridTableDescriptor(_view);
            Table = new GridTable(_view);
            Controls.Add(_view);
            Controls.Add(GridGroupDropArea.Label);

            // A new binding selects no record: the user's own click does.
            _view.DataBindingComplete += (s, e) => _view.ClearSelection();
            _view.SelectionChanged += (s, e) =>
            {
                if (TableOptions.ListBoxSelectionMode != SelectionMode.None && _view.SelectedRows.Count > 0)
                    SelectedRecordsChanged?.Invoke(this, new SelectedRecordsChangedEventArgs());
            };
            _view.CellMouseDown += (s, e) =>
            {
                if (e.RowIndex < 0)
                    return;
                var args = new GridTableControlCurrentCellActivatingEventArgs();
                args.Inner.ColIndex = e.ColumnIndex;
                TableControlCurrentCellActivating?.Invoke(this, args);
                var column = _view.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).ElementAtOrDefault(args.Inner.ColIndex);
                if (column != null)
                    BeginInvoke((Action)(() => _view.CurrentCell = _view.Rows[e.RowIndex].Cells[column.Index]));
            };
            _view.CellDoubleClick += (s, e) =>
            {
                if (e.RowIndex >= 0)
                    TableControlCellDoubleClick?.Invoke(this, new GridTableControlCellClickEventArgs());
            };
            _view.KeyDown += (s, e) => TableControlCurrentCellKeyDown?.Invoke(this, new GridTableControlKeyEventArgs(e));
        }

        public event EventHandler<GridTableControlKeyEventArgs> TableControlCurrentCellKeyDown;

        public event EventHandler<GridTableControlCurrentCellActivatingEventArgs> TableControlCurrentCellActivating;

        public event EventHandler<GridTableControlCellClickEventArgs> TableControlCellDoubleClick;

        public event EventHandler<SelectedRecordsChangedEventArgs> SelectedRecordsChanged;

        public object DataSource
        {
            get => _view.DataSource;
            set
            {
                if (_view.DataSource is BindingSource old)
                    old.DataSourceChanged -= Rebind;
                TableDescriptor.VisibleColumns.Removed.Clear();
                _view.DataSource = value;
                foreach (DataGridViewColumn column in _view.Columns)
                    column.Visible = true;
                if (value is BindingSource source)
                    source.DataSourceChanged += Rebind;
            }
        }

        /// <summary>A binding source that takes another list gets its columns again.</summary>
        private void Rebind(object sender, EventArgs e)
        {
            _view.DataSource = null;
            _view.DataSource = sender;
        }

        public GridGroupDropArea GridGroupDropArea { get; } = new GridGroupDropArea();

        public bool ShowGroupDropArea
        {
            get => GridGroupDropArea.Label.Visible;
            set => GridGroupDropArea.Label.Visible = value;
        }

        public GridTableDescriptor TableDescriptor { get; }

        public GridTable Table { get; }

        public GridTableOptions TableOptions { get; } = new GridTableOptions();

        public GridGroupOptions TopLevelGroupOptions { get; } = new GridGroupOptions();

        public GridAppearance Appearance { get; } = new GridAppearance();

        /// <summary>
        /// This and the style settings below are only stored and change nothing on screen, whereas
        /// Syncfusion's grid draws by them.
        /// </summary>
        public Color AlphaBlendSelectionColor { get; set; }

        public ColorStyles ColorStyles { get; set; }

        public OfficeScrollBars GridOfficeScrollBars { get; set; }

        public GridVisualStyles GridVisualStyles { get; set; }

        public ScrollBarOffice2016ColorScheme Office2016ScrollBarsColorScheme { get; set; }

        public GridShowCurrentCellBorder ShowCurrentCellBorderBehavior { get; set; }

        public bool UseRightToLeftCompatibleTextBox { get; set; }

        public string VersionInfo { get; set; }

        public void BeginInit() { }

        public void EndInit() { }
    }
}

using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Designer.View
{
    /// <summary>
    /// DataGrid.Columns cannot be bound, so this attached property puts the columns a view model
    /// builds in code into the grid it is set on.
    /// </summary>
    public static class DataGridColumns
    {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.RegisterAttached("Source", typeof(IEnumerable<DataGridColumn>), typeof(DataGridColumns),
                new PropertyMetadata(null, SourcePropertyCallback));

        public static IEnumerable<DataGridColumn> GetSource(DependencyObject d)
        {
            return (IEnumerable<DataGridColumn>)d.GetValue(SourceProperty);
        }

        public static void SetSource(DependencyObject d, IEnumerable<DataGridColumn> value)
        {
            d.SetValue(SourceProperty, value);
        }

        private static void SourcePropertyCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (DataGrid)d;
            grid.Columns.Clear();
            if (e.NewValue == null)
                return;
            foreach (var column in (IEnumerable<DataGridColumn>)e.NewValue)
            {
                grid.Columns.Add(column);
            }
        }
    }
}

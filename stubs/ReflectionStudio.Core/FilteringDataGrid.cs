// Plain stand-in for the shell's filtering grid: a plain DataGrid.
using System.Windows.Controls;

namespace Labs.Filtering
{
    public class FilteringDataGrid : DataGrid
    {
    }
}

// 替身：SelviRa 宿主 SDK 的 SelviRa.Common：消息框（WPF 的 MessageBox）与表格数据（Excel 式的行与单元格）。
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace SelviRa.Common.Controls
{
    public static class MessageBoxEx
    {
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            return MessageBox.Show(messageBoxText, caption, button, icon, defaultResult);
        }
    }
}

namespace SelviRa.Common.Models
{
    /// <summary>
    /// 单元格值的类型
    /// </summary>
    public enum CellValueType
    {
        String,
        Mixed,
    }

    /// <summary>
    /// 表格的一行
    /// </summary>
    public class ExcelGridRow
    {
        public ExcelGridRow(int cellCount, CellValueType valueType)
        {
            ValueType = valueType;
            Cells = new ObservableCollection<string>(Enumerable.Repeat("", cellCount));
        }

        public CellValueType ValueType { get; }

        public ObservableCollection<string> Cells { get; }
    }

    /// <summary>
    /// 表格的全部行
    /// </summary>
    public class ExcelGridRowCollection : ObservableCollection<ExcelGridRow>
    {
        public ExcelGridRowCollection(IEnumerable<ExcelGridRow> rows, CellValueType valueType) : base(rows)
        {
            ValueType = valueType;
        }

        public CellValueType ValueType { get; }
    }
}

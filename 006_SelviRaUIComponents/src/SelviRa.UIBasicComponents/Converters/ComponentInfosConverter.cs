using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using SelviRa.Model.InnerModel;
using SelviRa.Toolkit.ViewMdoels;

namespace SelviRa.UIBasicComponents.Converters
{
    /// <summary>
    /// 设计器中的项转为可选的组件（ComponentInfoModel）
    /// </summary>
    public class ComponentInfosConverter : IValueConverter
    {
        /// <summary>
        /// The converter keeps no state, so one shared instance can serve every binding.
        /// </summary>
        public static ComponentInfosConverter Instance { get; set; } = new ComponentInfosConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Each call builds a new list, so later changes to the source items show up only when
            // the binding converts again. A null value throws from Select.
            return ((IEnumerable<EditorItemBase>)value).Select(x => new ComponentInfoModel { Guid = x.Guid, Name = x.DisplayName }).ToList();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; bindings using this converter must not write back.
            throw new NotSupportedException();
        }
    }
}

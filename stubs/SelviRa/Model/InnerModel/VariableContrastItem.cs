// 替身：SelviRa 宿主 SDK 的 SelviRa.Model.InnerModel.VariableContrastItem：变量对比组件的一行（按调用处写成）。
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Prism.Mvvm;

namespace SelviRa.Model.InnerModel
{
    /// <summary>
    /// 变量对比项：列表A成员与列表B成员按匹配方式对比
    /// </summary>
    public class VariableContrastItem : BindableBase
    {
        private int _Index;
        /// <summary>
        /// 序号（从1开始）
        /// </summary>
        public int Index
        {
            get { return _Index; }
            set { SetProperty(ref _Index, value); }
        }

        private string _SiganlNameA;
        /// <summary>
        /// 列表A中参与对比的成员名（嵌套成员以“_”连接）
        /// </summary>
        public string SiganlNameA
        {
            get { return _SiganlNameA; }
            set { SetProperty(ref _SiganlNameA, value); }
        }

        private string _SiganlNameB;
        /// <summary>
        /// 列表B中参与对比的成员名（嵌套成员以“_”连接）
        /// </summary>
        public string SiganlNameB
        {
            get { return _SiganlNameB; }
            set { SetProperty(ref _SiganlNameB, value); }
        }

        private string _MatchMethod;
        /// <summary>
        /// 匹配方式
        /// </summary>
        public string MatchMethod
        {
            get { return _MatchMethod; }
            set { SetProperty(ref _MatchMethod, value); }
        }

        private ObservableCollection<string> _SiganlNameACollection = new ObservableCollection<string>();
        /// <summary>
        /// 列表A成员名的可选项
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public ObservableCollection<string> SiganlNameACollection
        {
            get { return _SiganlNameACollection; }
            set { SetProperty(ref _SiganlNameACollection, value); }
        }

        private ObservableCollection<string> _SiganlNameBCollection = new ObservableCollection<string>();
        /// <summary>
        /// 列表B成员名的可选项
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public ObservableCollection<string> SiganlNameBCollection
        {
            get { return _SiganlNameBCollection; }
            set { SetProperty(ref _SiganlNameBCollection, value); }
        }

        private ObservableCollection<string> _MatchMethodCollection = new ObservableCollection<string>();
        /// <summary>
        /// 匹配方式的可选项
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public ObservableCollection<string> MatchMethodCollection
        {
            get { return _MatchMethodCollection; }
            set { SetProperty(ref _MatchMethodCollection, value); }
        }
    }
}

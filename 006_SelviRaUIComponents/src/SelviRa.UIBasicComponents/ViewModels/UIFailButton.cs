/*
 * View model for a button that reports a failed result for the current execution step to a server.
 * FailCommand runs SendFailInfo, which takes the server address and step id from
 * SelviRaUIOpenParameter.Instance and posts them with Result set to "False". Only HTTP 200 counts
 * as success. Every failure path ends in a message box: missing parameters and non-200 replies
 * inside SendFailInfo, and thrown exceptions in the command handler.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using SelviRa.Common.Controls;
using SelviRa.Interfaces;
using SelviRa.Model.WebModel;
using SelviRa.Toolkit.ViewMdoels;
using SelviRa.Core.Helpers;
using Prism.Commands;

namespace SelviRa.UIBasicComponents.ViewModels
{
    /// <summary>
    /// UIFailButton输入框
    /// </summary>
    public class UIFailButton : UIComponentBase
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.UIBasicComponents;component/Resource/Styles/UIBasicComponentsStyles.xaml";
        private static ResourceDictionary templateDic;

        /// <summary>
        /// 静态构造函数
        /// </summary>
        static UIFailButton()
        {
            templateDic = new ResourceDictionary() { Source = new System.Uri(TemplateUri) };
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public UIFailButton()
        {
            // Unlike the bound components, this one sets Width before Height; the as casts give
            // null if an entry is not a ControlTemplate.
            ViewTemplate = templateDic["UIFailButtonViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["UIFailButtonSettingTemplate"] as ControlTemplate;
            Width = 80;
            Height = 36;
        }

        #region 命令

        private DelegateCommand _failCommand;

        public DelegateCommand FailCommand
        {
            get
            {
                // Built on first read and cached for every later read.
                return _failCommand ?? (_failCommand = new DelegateCommand(ExcuteFailCommand));
            }
        }

        /// <summary>
        /// async void lets the command await the post. This try/catch is the only place its
        /// exceptions are handled, and the returned TResult is discarded.
        /// </summary>
        private async void ExcuteFailCommand()
        {
            try
            {
                await this.SendFailInfo();
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show($"反馈执行结果失败！----{ex.Message}", "提示", MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None);
            }
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 信息反馈
        /// </summary>
        /// <returns></returns>
        private async System.Threading.Tasks.Task<TResult> SendFailInfo()
        {
            TResult result = new TResult();

            string ip = SelviRaUIOpenParameter.Instance?.Ip;
            string stepId = SelviRaUIOpenParameter.Instance?.StartId;

            // Also true when Instance itself is null, since both reads then give null; no request
            // is sent in that case.
            if (string.IsNullOrEmpty(ip) || string.IsNullOrEmpty(stepId))
            {
                MessageBoxEx.Show($"缺少服务器信息！----IP:{ip} StartId:{stepId}", "提示", MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None);
                return result;
            }

            // The path is appended directly, so Ip must already hold the scheme and host with no
            // trailing slash.
            string url = ip + "/SelviRa/ChangeUseCaseExecutionDetailResult";

            HttpPostRequestClient httpPostRequestClient = new HttpPostRequestClient();
            httpPostRequestClient.SetField("StartId", stepId);
            // bool.FalseString is the text "False"; StartId carries the step id read above.
            httpPostRequestClient.SetField("Result", bool.FalseString);

            var response = await httpPostRequestClient.PostAsync(url);

            // Only 200 counts as success. Any other status, including other 2xx codes, is reported
            // as a failure with its numeric code, e.g. 500.
            result.IsSuccessful = response.StatusCode == HttpStatusCode.OK ? true : false;
            if (!result.IsSuccessful)
            {
                MessageBoxEx.Show($"反馈执行结果失败！----StatusCode:{(int)response.StatusCode}", "提示", MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None);
            }
            return result;
        }
        #endregion

    }
}

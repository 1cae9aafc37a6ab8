/*
 * View model for a button that reports a successful result for the current execution step to a
 * server. SuccessCommand runs SendSuccessInfo, which takes the server address and step id from
 * SelviRaUIOpenParameter.Instance and posts them with Result set to "True". Only HTTP 200 counts
 * as success. Apart from the Result field it matches the fail button step for step, including its
 * message boxes for missing parameters, non-200 replies and thrown exceptions.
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
    /// UISucessButton输入框
    /// </summary>
    public class UISucessButton : UIComponentBase
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.UIBasicComponents;component/Resource/Styles/UIBasicComponentsStyles.xaml";
        private static ResourceDictionary templateDic;

        /// <summary>
        /// 静态构造函数
        /// </summary>
        static UISucessButton()
        {
            templateDic = new ResourceDictionary() { Source = new System.Uri(TemplateUri) };
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public UISucessButton()
        {
            ViewTemplate = templateDic["UISucessButtonViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["UISucessButtonSettingTemplate"] as ControlTemplate;
            Width = 80;
            Height = 36;
        }

        #region 命令

        private DelegateCommand _successCommand;

        public DelegateCommand SuccessCommand
        {
            get
            {
                // Created lazily and cached for later reads.
                return _successCommand ?? (_successCommand = new DelegateCommand(ExcuteSuccessCommand));
            }
        }

        /// <summary>
        /// async void lets the command await the post. Exceptions thrown by the request surface
        /// here and are shown to the user, and the TResult is ignored.
        /// </summary>
        private async void ExcuteSuccessCommand()
        {
            try
            {
                await this.SendSuccessInfo();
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
        private async System.Threading.Tasks.Task<TResult> SendSuccessInfo()
        {
            TResult result = new TResult();

            string ip = SelviRaUIOpenParameter.Instance?.Ip;
            string stepId = SelviRaUIOpenParameter.Instance?.StartId;

            // When Instance is null both values are null, so this branch shows the box with empty
            // fields and returns without posting.
            if (string.IsNullOrEmpty(ip) || string.IsNullOrEmpty(stepId))
            {
                MessageBoxEx.Show($"缺少服务器信息！----IP:{ip} StartId:{stepId}", "提示", MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None);
                return result;
            }

            // Direct concatenation: Ip needs the scheme and host without a trailing slash, or the
            // path gets a double slash.
            string url = ip + "/SelviRa/ChangeUseCaseExecutionDetailResult";

            HttpPostRequestClient httpPostRequestClient = new HttpPostRequestClient();
            httpPostRequestClient.SetField("StartId", stepId);
            // bool.TrueString is the text "True"; StartId holds the step id read above.
            httpPostRequestClient.SetField("Result", bool.TrueString);

            var response = await httpPostRequestClient.PostAsync(url);

            // Any status other than 200, including other 2xx codes, counts as a failure and is
            // shown with its numeric value.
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

// 替身：GuiLabs.Undo 的 ActionManager：只含各部件调用的成员，改属性、增删集合元素，执行期间 ActionIsExecuting 为真。
using System;
using System.Collections;

namespace GuiLabs.Undo
{
    public class ActionManager
    {
        public static ActionManager Instance { get; } = new ActionManager();

        /// <summary>
        /// 正在执行一个动作（此时属性的修改不再另记）
        /// </summary>
        public bool ActionIsExecuting { get; private set; }

        /// <summary>
        /// This stub keeps no undo history, unlike GuiLabs.Undo.
        /// </summary>
        public void SetProperty(object target, string propertyName, object newValue, object oldValue, bool record = true)
        {
            Execute(() => target.GetType().GetProperty(propertyName).SetValue(target, newValue));
        }

        public void AddItem(IList list, object item, int index = -1)
        {
            Execute(() =>
            {
                if (index < 0 || index >= list.Count)
                {
                    list.Add(item);
                }
                else
                {
                    list.Insert(index, item);
                }
            });
        }

        public void RemoveItem(IList list, object item)
        {
            Execute(() => list.Remove(item));
        }

        private void Execute(Action action)
        {
            ActionIsExecuting = true;
            try
            {
                action();
            }
            finally
            {
                ActionIsExecuting = false;
            }
        }
    }
}

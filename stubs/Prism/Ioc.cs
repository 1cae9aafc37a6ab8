// 替身：Prism 的 Prism.Ioc（IContainerProvider、IContainerRegistry 与一个最简容器），只含各部件与启动程序调用的成员。
using System;
using System.Collections.Generic;

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        T Resolve<T>();
    }

    public interface IContainerRegistry
    {
        IContainerRegistry RegisterInstance<T>(T instance);
    }

    /// <summary>
    /// 按类型登记实例的容器，同时充当提供者与登记处。
    /// </summary>
    public class Container : IContainerProvider, IContainerRegistry
    {
        private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public IContainerRegistry RegisterInstance<T>(T instance)
        {
            instances[typeof(T)] = instance;
            return this;
        }

        public T Resolve<T>()
        {
            if (instances.TryGetValue(typeof(T), out var instance))
            {
                return (T)instance;
            }
            throw new InvalidOperationException($"未登记类型 {typeof(T).FullName}");
        }
    }
}

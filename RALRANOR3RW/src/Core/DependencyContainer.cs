using System;
using System.Collections.Generic;
using System.Linq;

namespace RALRANOR_3RW.Core
{
    /// <summary>
    /// Holds one instance per type, filled by the composition root (commands under their
    /// ICommand&lt;T&gt; key).
    /// </summary>
    public class DependencyContainer : IDependencyContainer
    {
        private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        /// <summary>
        /// The instance injected for exactly T, or default when there is none (ApplicationController
        /// then runs no command).
        /// </summary>
        public T GetInstance<T>()
        {
            return instances.TryGetValue(typeof(T), out object instance) ? (T)instance : default;
        }

        /// <summary>
        /// A later instance for the same T replaces the earlier one.
        /// </summary>
        public void InjectInstance<T>(T instance)
        {
            instances[typeof(T)] = instance;
        }

        /// <summary>
        /// Every instance that is a T, whatever type it was injected under; an instance injected
        /// under several types is returned once.
        /// </summary>
        public T[] GetAll<T>() where T : class
        {
            return instances.Values.OfType<T>().Distinct().ToArray();
        }
    }
}

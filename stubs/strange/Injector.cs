/* Working replacement of StrangeIoC: the injection binder. Bind<T>() answers a new instance of T (or of
   the type given by To<U>()) per injection, one lazily built instance after ToSingleton(), or the
   value given by ToValue(v). Built instances use the parameterless constructor and are injected. */
using System;
using System.Collections.Generic;
using System.Reflection;
using strange.extensions.injector.impl;

namespace strange.extensions.injector.api
{
    public interface IInjectionBinder
    {
        InjectionBinding Bind<T>();
        T GetInstance<T>();
    }
}

namespace strange.extensions.injector.impl
{
    using strange.extensions.injector.api;

    public class InjectionBinding
    {
        internal Type concrete;
        internal bool singleton, hasValue;
        internal object value;

        internal InjectionBinding(Type key) { concrete = key; }

        public InjectionBinding To<T>() { concrete = typeof(T); return this; }
        public InjectionBinding ToSingleton() { singleton = true; return this; }
        public InjectionBinding ToValue(object value) { this.value = value; hasValue = true; return this; }
    }

    public class InjectionBinder : IInjectionBinder
    {
        readonly Dictionary<Type, InjectionBinding> bindings = new Dictionary<Type, InjectionBinding>();

        public InjectionBinding Bind<T>() => Bind(typeof(T));
        public T GetInstance<T>() => (T)GetInstance(typeof(T), null, null);

        internal InjectionBinding Bind(Type key) => bindings[key] = new InjectionBinding(key);

        // extraType/extra: one more binding valid only for this call (a view while its mediator is injected).
        internal object GetInstance(Type type, Type extraType, object extra)
        {
            if (type == extraType) return extra;
            if (!bindings.TryGetValue(type, out var binding))
                throw new InvalidOperationException("strange: nothing is bound to " + type.FullName);
            if (binding.hasValue) return binding.value;
            var instance = Activator.CreateInstance(binding.concrete);
            if (binding.singleton) { binding.value = instance; binding.hasValue = true; }
            Inject(instance, extraType, extra);
            return instance;
        }

        internal void Inject(object target, Type extraType = null, object extra = null)
        {
            foreach (var property in target.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (property.GetCustomAttribute<InjectAttribute>(false) != null)
                    property.SetValue(target, GetInstance(property.PropertyType, extraType, extra));
        }
    }
}

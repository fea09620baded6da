// Stand-in for Zenject: [Inject] and [InjectOptional], a container of singles with field, property, method and
// constructor injection, prefab instantiation with injection, factories and the MonoInstaller.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Constructor)]
    public class InjectAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class InjectOptionalAttribute : Attribute
    {
    }

    public interface IFactory<T>
    {
        T Create();
    }

    public class Factory<T> : IFactory<T>
    {
        internal Func<T> provider;

        public virtual T Create() => provider();
    }

    public class DiContainer
    {
        private readonly Dictionary<Type, Func<object>> bindings = new Dictionary<Type, Func<object>>();
        private readonly Dictionary<Type, object> singles = new Dictionary<Type, object>();

        public DiContainer()
        {
            Bind<DiContainer>().FromInstance(this);
        }

        public Binding Bind<TContract>() => new Binding(this, typeof(TContract));

        public void BindFactory<T, TFactory>(Func<DiContainer, T> create) where TFactory : Factory<T>, new()
        {
            var factory = new TFactory { provider = () => create(this) };
            Bind<TFactory>().FromInstance(factory);
            Bind<IFactory<T>>().FromInstance(factory);
        }

        public T Resolve<T>() => (T)Resolve(typeof(T));

        public object Resolve(Type contract)
        {
            // Zenject throws its own ZenjectException for a missing binding instead.
            if (!bindings.TryGetValue(contract, out var provider)) throw new InvalidOperationException($"Zenject: no binding for {contract.Name}");
            return provider();
        }

        public GameObject InstantiatePrefab(GameObject prefab)
        {
            var instance = UnityEngine.Object.Instantiate(prefab);
            foreach (var component in instance.GetComponentsInChildren<MonoBehaviour>(true)) Inject(component);
            return instance;
        }

        public void Inject(object target)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            var types = new List<Type>();
            for (var type = target.GetType(); type != null; type = type.BaseType) types.Insert(0, type);
            foreach (var type in types)
            {
                foreach (var field in type.GetFields(flags))
                {
                    if (field.IsDefined(typeof(InjectAttribute))) field.SetValue(target, Resolve(field.FieldType));
                    else if (field.IsDefined(typeof(InjectOptionalAttribute)) && bindings.ContainsKey(field.FieldType)) field.SetValue(target, Resolve(field.FieldType));
                }
                // A property marked only [InjectOptional] is never filled in this stub, though
                // Zenject fills it when a binding exists.
                foreach (var property in type.GetProperties(flags).Where(p => p.IsDefined(typeof(InjectAttribute))))
                {
                    property.SetValue(target, Resolve(property.PropertyType));
                }
            }
            foreach (var method in types.SelectMany(type => type.GetMethods(flags)).Where(m => m.IsDefined(typeof(InjectAttribute))))
            {
                method.Invoke(target, method.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
            }
        }

        internal void Register(Type contract, Func<object> provider) => bindings[contract] = provider;

        internal object Single(Type concrete)
        {
            if (singles.TryGetValue(concrete, out var instance)) return instance;
            // [Inject] on a constructor is not consulted and the one with the most parameters
            // wins, whereas Zenject uses the marked constructor.
            var constructor = concrete.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            instance = constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
            singles[concrete] = instance;
            Inject(instance);
            return instance;
        }

        public class Binding
        {
            private readonly DiContainer container;
            private readonly Type contract;

            internal Binding(DiContainer container, Type contract)
            {
                this.container = container;
                this.contract = contract;
                container.Register(contract, () => container.Single(contract));
            }

            public Binding To<TConcrete>()
            {
                container.Register(contract, () => container.Single(typeof(TConcrete)));
                return this;
            }

            public Binding FromInstance(object instance)
            {
                container.Register(contract, () => instance);
                return this;
            }

            /// <summary>
            /// Does nothing in this stub, since every binding is already one shared instance per
            /// concrete type; in Zenject, AsSingle is what sets that scope.
            /// </summary>
            public void AsSingle()
            {
            }
        }
    }

    public abstract class MonoInstaller : MonoBehaviour
    {
        public DiContainer Container { get; private set; }

        public void Install(DiContainer container)
        {
            Container = container;
            InstallBindings();
        }

        public abstract void InstallBindings();
    }
}

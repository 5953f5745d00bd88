// Stand-in for Loxodon.Framework.Contexts and Loxodon.Framework.Services (Loxodon Framework): the application
// context and its service container. A service is registered once per type (or name); a second registration
// throws DuplicateRegisterServiceException; lookups of an absent service give null. The application context
// lives as long as the engine's world (a Player.Reset starts a new, empty one).
using System;
using System.Collections.Generic;
using Loxodon.Framework.Services;
using StandIns;

namespace Loxodon.Framework.Services
{
    public class DuplicateRegisterServiceException : Exception
    {
        public DuplicateRegisterServiceException(string message) : base(message) { }
    }

    public interface IServiceLocator
    {
        object Resolve(Type type);
        T Resolve<T>();
        object Resolve(string name);
    }

    public interface IServiceRegistry
    {
        void Register<T>(T target);
        void Register(string name, object target);
        void Unregister<T>();
        void Unregister(string name);
    }

    public interface IServiceContainer : IServiceLocator, IServiceRegistry { }

    public class ServiceContainer : IServiceContainer
    {
        private readonly Dictionary<object, object> _services = new Dictionary<object, object>();

        public void Register<T>(T target) { Add(typeof(T), target); }

        public void Register(string name, object target) { Add(name, target); }

        public void Unregister<T>() { _services.Remove(typeof(T)); }

        public void Unregister(string name) { _services.Remove(name); }

        public object Resolve(Type type) { return Find(type); }

        public T Resolve<T>() { return Find(typeof(T)) is T t ? t : default(T); }

        public object Resolve(string name) { return Find(name); }

        private void Add(object key, object target)
        {
            if (_services.ContainsKey(key))
                throw new DuplicateRegisterServiceException(string.Format("Duplicate key {0}", key));
            _services.Add(key, target);
        }

        private object Find(object key)
        {
            object o;
            return key != null && _services.TryGetValue(key, out o) ? o : null;
        }
    }
}

namespace Loxodon.Framework.Contexts
{
    public class Context
    {
        private static ApplicationContext _application;
        private static int _world;

        private readonly IServiceContainer _container = new ServiceContainer();

        public static ApplicationContext GetApplicationContext()
        {
            int world = FrameRunner.World;
            // The context is replaced by a new, empty one whenever FrameRunner.World differs from
            // the world it was made for, so services registered earlier stop resolving; Loxodon
            // keeps one application context for the whole run.
            if (_application == null || _world != world)
            {
                _application = new ApplicationContext();
                _world = world;
            }
            return _application;
        }

        public virtual IServiceContainer GetContainer() { return _container; }

        public virtual object GetService(Type type) { return _container.Resolve(type); }

        public virtual object GetService(string name) { return _container.Resolve(name); }

        public virtual T GetService<T>() { return _container.Resolve<T>(); }
    }

    public class ApplicationContext : Context { }
}

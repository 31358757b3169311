// A small working replacement for PureMVC (standard version, C# port): Model, View and Controller singletons,
// Facade, Notifier, Notification, Observer, Mediator, Proxy and SimpleCommand.
// Notifier.Facade is Facade.Instance: settable, so the game's own facade (GameFacade) can hand itself on;
// until then it is a plain Facade over the same singletons.
using System;
using System.Collections.Generic;
using PureMVC.Core;
using PureMVC.Interfaces;

namespace PureMVC.Interfaces
{
	public interface INotification
	{
		string Name { get; }
		object Body { get; set; }
		string Type { get; set; }
	}

	public interface INotifier
	{
		void SendNotification(string notificationName);
		void SendNotification(string notificationName, object body);
		void SendNotification(string notificationName, object body, string type);
	}

	public interface ICommand : INotifier
	{
		void Execute(INotification notification);
	}

	public interface IObserver
	{
		object NotifyContext { get; }
		void NotifyObserver(INotification notification);
		bool CompareNotifyContext(object obj);
	}

	public interface IProxy : INotifier
	{
		string ProxyName { get; }
		object Data { get; set; }
		void OnRegister();
		void OnRemove();
	}

	public interface IMediator : INotifier
	{
		string MediatorName { get; }
		object ViewComponent { get; set; }
		IList<string> ListNotificationInterests();
		void HandleNotification(INotification notification);
		void OnRegister();
		void OnRemove();
	}

	public interface IModel
	{
		void RegisterProxy(IProxy proxy);
		IProxy RetrieveProxy(string proxyName);
		IProxy RemoveProxy(string proxyName);
		bool HasProxy(string proxyName);
	}

	public interface IView
	{
		void RegisterObserver(string notificationName, IObserver observer);
		void RemoveObserver(string notificationName, object notifyContext);
		void NotifyObservers(INotification notification);
		void RegisterMediator(IMediator mediator);
		IMediator RetrieveMediator(string mediatorName);
		IMediator RemoveMediator(string mediatorName);
		bool HasMediator(string mediatorName);
	}

	public interface IController
	{
		void RegisterCommand(string notificationName, Type commandType);
		void ExecuteCommand(INotification notification);
		void RemoveCommand(string notificationName);
		bool HasCommand(string notificationName);
	}

	public interface IFacade : INotifier
	{
		void RegisterProxy(IProxy proxy);
		IProxy RetrieveProxy(string proxyName);
		IProxy RemoveProxy(string proxyName);
		bool HasProxy(string proxyName);
		void RegisterCommand(string notificationName, Type commandType);
		void RemoveCommand(string notificationName);
		bool HasCommand(string notificationName);
		void RegisterMediator(IMediator mediator);
		IMediator RetrieveMediator(string mediatorName);
		IMediator RemoveMediator(string mediatorName);
		bool HasMediator(string mediatorName);
		void NotifyObservers(INotification notification);
	}
}

namespace PureMVC.Core
{
	public class Model : IModel
	{
		protected readonly Dictionary<string, IProxy> m_proxyMap = new Dictionary<string, IProxy>();
		public static IModel Instance { get; } = new Model();
		protected Model() { }

		public virtual void RegisterProxy(IProxy proxy) {
			m_proxyMap[proxy.ProxyName] = proxy;
			proxy.OnRegister();
		}
		public virtual IProxy RetrieveProxy(string proxyName) { return m_proxyMap.TryGetValue(proxyName, out IProxy p) ? p : null; }
		public virtual bool HasProxy(string proxyName) { return m_proxyMap.ContainsKey(proxyName); }
		public virtual IProxy RemoveProxy(string proxyName) {
			if (!m_proxyMap.TryGetValue(proxyName, out IProxy p)) return null;
			m_proxyMap.Remove(proxyName);
			p.OnRemove();
			return p;
		}
	}

	public class View : IView
	{
		protected readonly Dictionary<string, IMediator> m_mediatorMap = new Dictionary<string, IMediator>();
		protected readonly Dictionary<string, List<IObserver>> m_observerMap = new Dictionary<string, List<IObserver>>();
		public static IView Instance { get; } = new View();
		protected View() { }

		public virtual void RegisterObserver(string notificationName, IObserver observer) {
			if (!m_observerMap.TryGetValue(notificationName, out List<IObserver> list))
				m_observerMap[notificationName] = list = new List<IObserver>();
			list.Add(observer);
		}

		public virtual void RemoveObserver(string notificationName, object notifyContext) {
			if (!m_observerMap.TryGetValue(notificationName, out List<IObserver> list)) return;
			// Every observer with the given context is removed here; PureMVC removes only the
			// first one it finds and then stops, as it expects one observer per context in each
			// list.
			list.RemoveAll(o => o.CompareNotifyContext(notifyContext));
			if (list.Count == 0) m_observerMap.Remove(notificationName);
		}

		public virtual void NotifyObservers(INotification notification) {
			if (!m_observerMap.TryGetValue(notification.Name, out List<IObserver> list)) return;
			// a copy: observers may be added or removed while they are notified
			foreach (IObserver observer in list.ToArray()) observer.NotifyObserver(notification);
		}

		public virtual void RegisterMediator(IMediator mediator) {
			if (m_mediatorMap.ContainsKey(mediator.MediatorName)) return;
			m_mediatorMap[mediator.MediatorName] = mediator;
			IList<string> interests = mediator.ListNotificationInterests();
			if (interests != null && interests.Count > 0) {
				IObserver observer = new PureMVC.Patterns.Observer(mediator.HandleNotification, mediator);
				foreach (string name in interests) RegisterObserver(name, observer);
			}
			mediator.OnRegister();
		}

		public virtual IMediator RetrieveMediator(string mediatorName) { return m_mediatorMap.TryGetValue(mediatorName, out IMediator m) ? m : null; }
		public virtual bool HasMediator(string mediatorName) { return m_mediatorMap.ContainsKey(mediatorName); }
		public virtual IMediator RemoveMediator(string mediatorName) {
			if (!m_mediatorMap.TryGetValue(mediatorName, out IMediator mediator)) return null;
			IList<string> interests = mediator.ListNotificationInterests();
			if (interests != null) foreach (string name in interests) RemoveObserver(name, mediator);
			m_mediatorMap.Remove(mediatorName);
			mediator.OnRemove();
			return mediator;
		}
	}

	public class Controller : IController
	{
		protected readonly Dictionary<string, Type> m_commandMap = new Dictionary<string, Type>();
		public static IController Instance { get; } = new Controller();
		protected Controller() { }

		public virtual void ExecuteCommand(INotification notification) {
			if (!m_commandMap.TryGetValue(notification.Name, out Type commandType)) return;
			ICommand command = (ICommand)Activator.CreateInstance(commandType);
			command.Execute(notification);
		}

		public virtual void RegisterCommand(string notificationName, Type commandType) {
			if (!m_commandMap.ContainsKey(notificationName))
				View.Instance.RegisterObserver(notificationName, new PureMVC.Patterns.Observer(ExecuteCommand, this));
			m_commandMap[notificationName] = commandType;
		}

		public virtual bool HasCommand(string notificationName) { return m_commandMap.ContainsKey(notificationName); }
		public virtual void RemoveCommand(string notificationName) {
			if (!m_commandMap.ContainsKey(notificationName)) return;
			View.Instance.RemoveObserver(notificationName, this);
			m_commandMap.Remove(notificationName);
		}
	}
}

namespace PureMVC.Patterns
{
	public class Notification : INotification
	{
		public Notification(string name) : this(name, null, null) { }
		public Notification(string name, object body) : this(name, body, null) { }
		public Notification(string name, object body, string type) { Name = name; Body = body; Type = type; }
		public string Name { get; }
		public object Body { get; set; }
		public string Type { get; set; }
		/// <summary>
		/// Only the name is given here; PureMVC's ToString also adds the body and the type, writing
		/// null for either when it is absent.
		/// </summary>
		public override string ToString() { return "Notification Name: " + Name; }
	}

	public class Observer : IObserver
	{
		readonly Action<INotification> m_method;
		/// <summary>
		/// The observer calls a delegate here; PureMVC's standard C# port holds the method's name
		/// and calls it on the context by reflection.
		/// </summary>
		public Observer(Action<INotification> notifyMethod, object notifyContext) { m_method = notifyMethod; NotifyContext = notifyContext; }
		public object NotifyContext { get; }
		public void NotifyObserver(INotification notification) { m_method(notification); }
		/// <summary>
		/// Contexts match here only when they are the same object; PureMVC compares them with
		/// Equals, so an overridden Equals can make distinct contexts match there.
		/// </summary>
		public bool CompareNotifyContext(object obj) { return ReferenceEquals(NotifyContext, obj); }
	}

	public class Facade : IFacade
	{
		static IFacade s_instance;
		/// <summary>The facade every Notifier reaches; the game's own facade hands itself on here.</summary>
		public static IFacade Instance { get { return s_instance ?? (s_instance = new Facade()); } set { s_instance = value; } }

		protected IController m_controller = Controller.Instance;
		protected IModel m_model = Model.Instance;
		protected IView m_view = View.Instance;

		public virtual void RegisterProxy(IProxy proxy) { m_model.RegisterProxy(proxy); }
		public virtual IProxy RetrieveProxy(string proxyName) { return m_model.RetrieveProxy(proxyName); }
		public virtual IProxy RemoveProxy(string proxyName) { return m_model.RemoveProxy(proxyName); }
		public virtual bool HasProxy(string proxyName) { return m_model.HasProxy(proxyName); }
		public virtual void RegisterCommand(string notificationName, Type commandType) { m_controller.RegisterCommand(notificationName, commandType); }
		public virtual void RemoveCommand(string notificationName) { m_controller.RemoveCommand(notificationName); }
		public virtual bool HasCommand(string notificationName) { return m_controller.HasCommand(notificationName); }
		public virtual void RegisterMediator(IMediator mediator) { m_view.RegisterMediator(mediator); }
		public virtual IMediator RetrieveMediator(string mediatorName) { return m_view.RetrieveMediator(mediatorName); }
		public virtual IMediator RemoveMediator(string mediatorName) { return m_view.RemoveMediator(mediatorName); }
		public virtual bool HasMediator(string mediatorName) { return m_view.HasMediator(mediatorName); }
		public virtual void NotifyObservers(INotification notification) { m_view.NotifyObservers(notification); }
		public virtual void SendNotification(string notificationName) { NotifyObservers(new Notification(notificationName)); }
		public virtual void SendNotification(string notificationName, object body) { NotifyObservers(new Notification(notificationName, body)); }
		public virtual void SendNotification(string notificationName, object body, string type) { NotifyObservers(new Notification(notificationName, body, type)); }
	}

	public class Notifier : INotifier
	{
		/// <summary>
		/// Facade.Instance is read on every call here, so a notifier made before the game's facade
		/// sets itself still reaches that facade; PureMVC's Notifier keeps the facade it finds when
		/// it is constructed.
		/// </summary>
		protected IFacade Facade { get { return PureMVC.Patterns.Facade.Instance; } }
		public virtual void SendNotification(string notificationName) { Facade.SendNotification(notificationName); }
		public virtual void SendNotification(string notificationName, object body) { Facade.SendNotification(notificationName, body); }
		public virtual void SendNotification(string notificationName, object body, string type) { Facade.SendNotification(notificationName, body, type); }
	}

	public class SimpleCommand : Notifier, ICommand
	{
		public virtual void Execute(INotification notification) { }
	}

	public class Proxy : Notifier, IProxy
	{
		public const string NAME = "Proxy";
		protected string m_proxyName;
		protected object m_data;
		public Proxy() : this(NAME, null) { }
		public Proxy(string proxyName) : this(proxyName, null) { }
		public Proxy(string proxyName, object data) { m_proxyName = proxyName ?? NAME; m_data = data; }
		// explicit: inside a proxy, `ProxyName.X` names the game's ProxyName constants
		string IProxy.ProxyName { get { return m_proxyName; } }
		public object Data { get { return m_data; } set { m_data = value; } }
		public virtual void OnRegister() { }
		public virtual void OnRemove() { }
	}

	public class Mediator : Notifier, IMediator
	{
		public const string NAME = "Mediator";
		protected string m_mediatorName;
		protected object m_viewComponent;
		public Mediator() : this(NAME, null) { }
		public Mediator(string mediatorName) : this(mediatorName, null) { }
		public Mediator(string mediatorName, object viewComponent) { m_mediatorName = mediatorName ?? NAME; m_viewComponent = viewComponent; }
		public string MediatorName { get { return m_mediatorName; } }
		public object ViewComponent { get { return m_viewComponent; } set { m_viewComponent = value; } }
		public virtual IList<string> ListNotificationInterests() { return new List<string>(); }
		public virtual void HandleNotification(INotification notification) { }
		public virtual void OnRegister() { }
		public virtual void OnRemove() { }
	}
}

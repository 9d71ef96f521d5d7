using System;
using System.Collections;
using System.Linq;
using System.Threading;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Security.Principal;
using System.Security.AccessControl;

namespace Vectir.Remoting
{
    static class RemotingBootstrap
    {
        /// <summary>
        /// Remoting application URI.
        /// </summary>
        public const string ShowAppName = "ShowApp";

        /// <summary>
        /// Application instance running flag mutex name.
        /// </summary>
        public const string MutexName = "Vectir.Mutex";

        /// <summary>
        /// IPC channel name
        /// </summary>
        public const string ChannelName = "Vectir.Channel";

        private static App _Instance;
        public static void SetHostedApp(App instance)
        {
            _Instance = instance;
        }
        public static App GetHostedApp()
        {
            return _Instance;
        }

		/// <summary>
		/// Provides remoting methods to be called from client instance.
		/// </summary>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand)]
		public class ShowAppRemoteObject : MarshalByRefObject, App.IShowApplication
		{
			/// <summary>
			/// Call this method via remoting to show the current instance. 
			/// </summary>
			void App.IShowApplication.ShowApp()
			{
				_Instance.ShowApp();
			}
		}

		/// <summary>
		/// Listens for show app messages from other instances.
		/// </summary>
		/// <remarks>
		///<note type="implement">
		/// We must make sure this object does not live longer than the application instance.
		/// If the server is listening and the app is not in exception only scenario, then the app will never exit.
		/// </note>
		/// </remarks>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand)]
		public class RemotingRegistration : IDisposable
		{
			private IpcChannel _Channel;
			public RemotingRegistration()
			{
				// Register our server channel.
				// The pipe is only reachable by the account running this instance.
				IDictionary properties = new Hashtable();
				properties["portName"] = ChannelName;
				properties["exclusiveAddressUse"] = true;
				using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
				{
					properties["authorizedGroup"] = identity.User.Translate(typeof(NTAccount)).Value;
				}
				BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
				serverProvider.TypeFilterLevel = TypeFilterLevel.Low;
				_Channel = new IpcChannel(properties, null, serverProvider);
				ChannelServices.RegisterChannel(_Channel, false);
				RemotingConfiguration.ApplicationName = ShowAppName;

				RemotingConfiguration.RegisterWellKnownServiceType(typeof(RemotingBootstrap.ShowAppRemoteObject), ShowAppName, WellKnownObjectMode.SingleCall);

			}
			/// <summary>
			/// Cleanup. 
			/// </summary>
			/// <remarks>
			/// Do not keep instances of this class alive once the application is exiting. 
			/// Create them on demand only and dispose right after use.
			/// </remarks>
			public void Dispose()
			{
				ChannelServices.UnregisterChannel(_Channel);
			}
		}


		/// <summary>
		/// Allows a client instance to invoke remoting methods on the server. 
		/// </summary>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand)]
		public class RemotingClient : IDisposable
		{
			private IpcChannel _Channel;
			public static string BuildEndpointName()
			{
				return string.Format(@"ipc://{0}/{1}", ChannelName, ShowAppName);
			}

			public RemotingClient()
			{
				_Channel = new IpcChannel();
				ChannelServices.RegisterChannel(_Channel, false);
			}
			public T GetRemoteObject<T>() where T: class
			{
				T proxy = Activator.GetObject(typeof(T), BuildEndpointName()) as T;
				if (proxy == null)
				{
					throw new ArgumentException(string.Format("Cannot create {0} ", typeof(T).FullName));
				}
				return proxy;
			}
			/// <summary>
			/// Cleanup.
			/// </summary>
			/// <remarks>
			/// Do not keep instances of this class alive once the application is exiting. 
			/// Create them on demand only and dispose right after use.
			/// </remarks>
			public void Dispose()
			{
				// Unregister the channel.
				ChannelServices.UnregisterChannel(_Channel);
			}
		}
	}
}

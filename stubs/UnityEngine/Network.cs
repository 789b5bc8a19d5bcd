// Stand-in for Unity's legacy networking, which is not rebuilt here: the peers are copies of this
// program on this machine, joined over TCP on loopback. All that comes from a socket is queued by its
// thread and handled by the player loop, so scripts are only called from the loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public enum RPCMode { Server, Others, All }

	public enum NetworkDisconnection { LostConnection, Disconnected }

	public enum NetworkConnectionError { NoError, ConnectionFailed, CreateSocketOrThreadFailure }

	[AttributeUsage(AttributeTargets.Method)]
	public class RPC : Attribute
	{
	}

	public struct NetworkPlayer
	{
		internal int id;
	}

	public class HostData
	{
		public string gameName, ip;
		public int port;
	}

	public class NetworkView : Component
	{
		public void RPC(string name, RPCMode mode, params object[] args)
		{
			Network.Send(name, mode, args);
		}

		public void RPC(string name, NetworkPlayer target, params object[] args)
		{
			Network.Send(name, target, args);
		}
	}

	public static class Network
	{
		/// <summary>
		/// One end of a connection: a frame is an RPC (mode, name, int, float and string arguments) or
		/// the word that this end leaves. What is sent arrives in the order sent.
		/// </summary>
		class Peer
		{
			internal NetworkPlayer player;
			internal bool open = true;
			readonly TcpClient client;

			internal Peer(TcpClient client, int id)
			{
				this.client = client;
				client.NoDelay = true;
				player.id = id;
			}

			internal void SendRpc(string name, RPCMode mode, object[] args)
			{
				MemoryStream frame = new MemoryStream();
				BinaryWriter writer = new BinaryWriter(frame);
				writer.Write(true);
				writer.Write((byte)mode);
				writer.Write(name);
				writer.Write((byte)args.Length);
				foreach (object arg in args)
				{
					if (arg is int number)
					{
						writer.Write('i');
						writer.Write(number);
					}
					else if (arg is float real)
					{
						writer.Write('f');
						writer.Write(real);
					}
					else
					{
						writer.Write('s');
						writer.Write((string)arg);
					}
				}
				Write(frame.ToArray());
			}

			void Write(byte[] frame)
			{
				try
				{
					client.GetStream().Write(frame, 0, frame.Length);
				}
				catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
				{
				}
			}

			/// <summary>
			/// Ends this connection, with a word to the other end or without; what it still sends is read and dropped.
			/// </summary>
			internal void Close(bool notify)
			{
				open = false;
				if (notify)
					Write(new byte[] { 0 });
				try
				{
					client.Client.Shutdown(SocketShutdown.Send);
				}
				catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
				{
				}
			}

			/// <summary>
			/// Reads frames on a thread of its own until the connection ends; ended is told whether the other end said so.
			/// </summary>
			internal void Listen(Action<string, RPCMode, object[]> received, Action<bool> ended)
			{
				Thread reader = new Thread(() =>
				{
					bool said = false;
					try
					{
						BinaryReader frames = new BinaryReader(client.GetStream());
						while (true)
						{
							if (!frames.ReadBoolean())
							{
								if (!said)
									PlayerLoop.Queue(() => ended(true));
								said = true;
								continue;
							}
							RPCMode mode = (RPCMode)frames.ReadByte();
							string name = frames.ReadString();
							object[] args = new object[frames.ReadByte()];
							for (int i = 0; i < args.Length; i++)
							{
								char type = frames.ReadChar();
								args[i] = type == 'i' ? frames.ReadInt32() : type == 'f' ? frames.ReadSingle() : (object)frames.ReadString();
							}
							if (!said)
								PlayerLoop.Queue(() => received(name, mode, args));
						}
					}
					catch (Exception e) when (e is IOException || e is ObjectDisposedException)
					{
					}
					if (!said)
						PlayerLoop.Queue(() => ended(false));
					client.Close();
				});
				reader.IsBackground = true;
				reader.Start();
			}
		}

		internal const string address = "127.0.0.1";
		internal static int port;
		static TcpListener listener;
		static readonly List<Peer> peers = new List<Peer>();
		static int lastPlayer;

		public static bool isServer { get; private set; }

		public static bool isClient { get; private set; }

		/// <summary>
		/// On the server, a player for each client in the order they connected; on a client, the server alone.
		/// </summary>
		public static NetworkPlayer[] connections
		{
			get { return peers.ConvertAll(peer => peer.player).ToArray(); }
		}

		public static bool HavePublicAddress()
		{
			return false;
		}

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			TcpListener opened = new TcpListener(IPAddress.Parse(address), listenPort);
			try
			{
				opened.Start();
			}
			catch (SocketException e)
			{
				Console.Error.WriteLine("Network: cannot listen on port " + listenPort + ": " + e.Message);
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			listener = opened;
			port = listenPort;
			isServer = true;
			Thread accepting = new Thread(() =>
			{
				try
				{
					while (true)
					{
						TcpClient client = opened.AcceptTcpClient();
						PlayerLoop.Queue(() => Accepted(opened, client));
					}
				}
				catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
				{
				}
			});
			accepting.IsBackground = true;
			accepting.Start();
			PlayerLoop.Queue(() => PlayerLoop.Broadcast("OnServerInitialized"));
			return NetworkConnectionError.NoError;
		}

		static void Accepted(TcpListener from, TcpClient client)
		{
			if (from != listener)
			{
				client.Close();
				return;
			}
			Peer peer = new Peer(client, ++lastPlayer);
			peers.Add(peer);
			peer.Listen((name, mode, args) =>
			{
				if (!peer.open)
					return;
				if (mode != RPCMode.Server)
				{
					foreach (Peer other in peers.ToArray())
					{
						if (other != peer)
							other.SendRpc(name, mode, args);
					}
				}
				Deliver(name, args);
			}, said =>
			{
				if (peer.open)
				{
					peer.open = false;
					peers.Remove(peer);
				}
			});
			PlayerLoop.Broadcast("OnPlayerConnected", peer.player);
		}

		/// <summary>
		/// Connects in the background; OnConnectedToServer or OnFailedToConnect follows.
		/// </summary>
		public static void Connect(HostData host)
		{
			Thread connecting = new Thread(() =>
			{
				TcpClient client = new TcpClient();
				try
				{
					client.Connect(host.ip, host.port);
				}
				catch (SocketException)
				{
					PlayerLoop.Queue(() => PlayerLoop.Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed));
					return;
				}
				PlayerLoop.Queue(() =>
				{
					Peer server = new Peer(client, 0);
					peers.Add(server);
					isClient = true;
					server.Listen((name, mode, args) =>
					{
						if (server.open)
							Deliver(name, args);
					}, said =>
					{
						if (!server.open)
							return;
						server.open = false;
						peers.Remove(server);
						isClient = false;
						PlayerLoop.Broadcast("OnDisconnectedFromServer", said ? NetworkDisconnection.Disconnected : NetworkDisconnection.LostConnection);
					});
					PlayerLoop.Broadcast("OnConnectedToServer");
				});
			});
			connecting.IsBackground = true;
			connecting.Start();
		}

		/// <summary>
		/// On the server, puts that client out; on a client, with the server as target, leaves the game.
		/// </summary>
		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
		{
			Peer peer = peers.Find(found => found.player.id == target.id);
			if (peer == null)
				return;
			peer.Close(sendDisconnectionNotification);
			peers.Remove(peer);
			if (isClient)
			{
				isClient = false;
				PlayerLoop.Queue(() => PlayerLoop.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected));
			}
		}

		/// <summary>
		/// The server puts every client out and stops listening.
		/// </summary>
		public static void Disconnect(int timeout)
		{
			foreach (Peer peer in peers)
				peer.Close(true);
			peers.Clear();
			if (listener != null)
				listener.Stop();
			listener = null;
			isServer = false;
			isClient = false;
		}

		/// <summary>
		/// All runs here at once and on every other peer, Others on every other peer, Server on the server;
		/// a client sends everything to the server, which relays it.
		/// </summary>
		internal static void Send(string name, RPCMode mode, object[] args)
		{
			foreach (Peer peer in peers.ToArray())
			{
				if (isClient || mode != RPCMode.Server)
					peer.SendRpc(name, mode, args);
			}
			if (mode == RPCMode.All || (mode == RPCMode.Server && isServer))
				Deliver(name, args);
		}

		/// <summary>
		/// To that player alone: on the server, one client.
		/// </summary>
		internal static void Send(string name, NetworkPlayer target, object[] args)
		{
			Peer peer = peers.Find(found => found.player.id == target.id);
			if (peer != null)
				peer.SendRpc(name, RPCMode.Server, args);
		}

		/// <summary>
		/// Calls the [RPC] method of that name on the GameObject of this program's NetworkView.
		/// </summary>
		static void Deliver(string name, object[] args)
		{
			bool received = false;
			foreach (GameObject gameObject in PlayerLoop.scene.ToArray())
			{
				if (gameObject.GetComponent<NetworkView>() == null)
					continue;
				foreach (Component component in gameObject.components.ToArray())
				{
					MethodInfo method = component.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (method != null && method.IsDefined(typeof(RPC), false))
					{
						PlayerLoop.Invoke(component, method, args);
						received = true;
					}
				}
			}
			if (!received)
				Console.Error.WriteLine("RPC call failed because the function '" + name + "' does not exist in any script");
		}
	}
}

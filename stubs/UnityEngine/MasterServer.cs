// Stand-in for Unity's master server, which is not rebuilt here: a folder lists the hosted games, one
// file a game, so that copies of this program on this machine find each other. The folder is named by
// MASTER_SERVER_DIR, by default master-server in the system's temp folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class MasterServer
	{
		static HostData[] hostList = new HostData[0];
		static string registered;

		static string Folder(string gameType)
		{
			string folder = Environment.GetEnvironmentVariable("MASTER_SERVER_DIR");
			return Path.Combine(string.IsNullOrEmpty(folder) ? Path.Combine(Path.GetTempPath(), "master-server") : folder, gameType);
		}

		/// <summary>
		/// Enters the running server: its game name, address and port.
		/// </summary>
		public static void RegisterHost(string gameType, string gameName, string comment)
		{
			if (!Network.isServer)
				return;
			Directory.CreateDirectory(Folder(gameType));
			registered = Path.Combine(Folder(gameType), Network.port.ToString());
			File.WriteAllLines(registered, new[] { gameName, Network.address, Network.port.ToString() });
		}

		public static void UnregisterHost()
		{
			if (registered != null)
				File.Delete(registered);
			registered = null;
		}

		public static void ClearHostList()
		{
			hostList = new HostData[0];
		}

		public static void RequestHostList(string gameType)
		{
			List<HostData> found = new List<HostData>();
			if (Directory.Exists(Folder(gameType)))
			{
				foreach (string file in Directory.GetFiles(Folder(gameType)))
				{
					string[] lines = File.ReadAllLines(file);
					found.Add(new HostData { gameName = lines[0], ip = lines[1], port = int.Parse(lines[2]) });
				}
			}
			hostList = found.ToArray();
		}

		public static HostData[] PollHostList()
		{
			return hostList;
		}
	}
}

// Stand-in for the remote-config server: the values come from RemoteConfig.txt next to the
// program, one key=value a line.
using System;
using System.Globalization;
using System.IO;

public static class RemoteConfig
{
	/// <summary>
	/// The number stored under key, 0 where there is none. The flag is not used by this stand-in.
	/// </summary>
	public static float GetDelay(string key, bool flag)
	{
		string path = Path.Combine(AppContext.BaseDirectory, "RemoteConfig.txt");
		if (File.Exists(path))
		{
			foreach (string line in File.ReadAllLines(path))
			{
				string[] pair = line.Split('=', 2);
				if (pair.Length == 2 && pair[0].Trim() == key)
				{
					return float.Parse(pair[1].Trim(), CultureInfo.InvariantCulture);
				}
			}
		}
		return 0f;
	}
}

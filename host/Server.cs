using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using App.Data;

namespace Host
{
	/// <summary>
	/// The chat-viewer server's part of the start: lines "FRAME HANDLER JSON", each message handed
	/// at that frame to the AppData handler of that name, with the JSON as the server's client reads
	/// it (objects as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, whole numbers
	/// as long, other numbers as double).
	/// </summary>
	public class Server
	{
		private readonly List<Tuple<int, MethodInfo, object>> _messages = new List<Tuple<int, MethodInfo, object>>();

		public Server(IEnumerable<string> lines)
		{
			foreach (var line in lines.Where(l => l.Trim().Length > 0))
			{
				var parts = line.Trim().Split(new[] { ' ' }, 3);
				var handler = typeof(AppData).GetMethod(parts[1], BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(object) }, null);
				if (handler == null || handler.ReturnType != typeof(void))
					throw new ArgumentException("AppData has no message handler " + parts[1] + ": " + line);
				using (var json = JsonDocument.Parse(parts[2]))
					_messages.Add(Tuple.Create(int.Parse(parts[0]), handler, Read(json.RootElement)));
			}
		}

		/// <summary>
		/// Hands on the messages of the frame, in the order of their lines.
		/// </summary>
		public void HandOn(int frame)
		{
			foreach (var message in _messages.Where(m => m.Item1 == frame))
			{
				Console.WriteLine("Frame " + frame + ": server message " + message.Item2.Name);
				message.Item2.Invoke(null, new[] { message.Item3 });
			}
		}

		private static object Read(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					return element.EnumerateObject().ToDictionary(p => p.Name, p => Read(p.Value));
				case JsonValueKind.Array:
					return element.EnumerateArray().Select(Read).ToList();
				case JsonValueKind.Number:
					long whole;
					return element.TryGetInt64(out whole) ? whole : (object)element.GetDouble();
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.True:
				case JsonValueKind.False:
					return element.GetBoolean();
			}
			return null;
		}
	}
}

// Stand-in for Unity's old WWW download class: a real HTTP GET on a background task with a short time-out.
// isDone turns true when it ends; error holds the failure, and text stays empty unless the page arrived.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		volatile bool m_isDone;

		public WWW(string url)
		{
			Task.Run(async () =>
			{
				try
				{
					using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(2) })
						text = await client.GetStringAsync(url);
				}
				catch (Exception e)
				{
					error = e.Message;
				}
				m_isDone = true;
			});
		}

		public string error { get; private set; }

		public string text { get; private set; } = string.Empty;

		public bool isDone { get { return m_isDone; } }
	}
}

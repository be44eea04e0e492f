// Stand-in for UnityEngine.WWW: a real HTTP request run in the background; a coroutine that yields
// it waits until isDone. EngineLoop.UrlRewrite may rewrite the address first.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		private static readonly HttpClient sClient = new HttpClient() { Timeout = TimeSpan.FromSeconds(30) };

		// Requests still out. While any is, a frame takes at least a millisecond of real time (a real frame takes far more), so a
		// request to the local server answers within the frames Unity would give it however fast the frames run.
		private static int sOpen;

		private volatile bool mIsDone;
		private byte[] mBytes = new byte[0];
		private string mError;
		private readonly System.Threading.CancellationTokenSource mCancel = new System.Threading.CancellationTokenSource();

		/// <summary>GET without post data, POST with it; the headers go with the request.</summary>
		public WWW(string iUrl, byte[] iPostData, Dictionary<string, string> iHeaders)
		{
			Func<string, string> aRewrite = EngineLoop.UrlRewrite;
			string aUrl = (aRewrite != null) ? aRewrite(iUrl) : iUrl;
			HttpRequestMessage aRequest;
			try {
				aRequest = BuildRequest(aUrl, iPostData, iHeaders);
			} catch(Exception aException) {
				Finish(null, aException.Message);
				return;
			}
			System.Threading.Interlocked.Increment(ref sOpen);
			Task.Run(() => Send(aRequest));
		}

		internal static void Pace()
		{
			if (sOpen > 0) { System.Threading.Thread.Sleep(1); }
		}

		private static HttpRequestMessage BuildRequest(string iUrl, byte[] iPostData, Dictionary<string, string> iHeaders)
		{
			HttpRequestMessage aRequest = new HttpRequestMessage((iPostData != null) ? HttpMethod.Post : HttpMethod.Get, iUrl);
			if(iPostData != null) {
				aRequest.Content = new ByteArrayContent(iPostData);
				aRequest.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if(iHeaders != null) {
				foreach(KeyValuePair<string, string> aPair in iHeaders) {
					// Content-* は本文のヘッダー
					if(aPair.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)) {
						if(aRequest.Content == null) { continue; }
						aRequest.Content.Headers.Remove(aPair.Key);
						aRequest.Content.Headers.TryAddWithoutValidation(aPair.Key, aPair.Value);
					} else {
						aRequest.Headers.TryAddWithoutValidation(aPair.Key, aPair.Value);
					}
				}
			}
			return aRequest;
		}

		private async Task Send(HttpRequestMessage iRequest)
		{
			try {
				using(HttpResponseMessage aResponse = await sClient.SendAsync(iRequest, mCancel.Token)) {
					byte[] aBytes = await aResponse.Content.ReadAsByteArrayAsync();
					string aError = aResponse.IsSuccessStatusCode ? null : (int)aResponse.StatusCode + " " + aResponse.ReasonPhrase;
					Finish(aBytes, aError);
				}
			} catch(Exception aException) {
				string aMessage = (aException.InnerException != null) ? aException.InnerException.Message : aException.Message;
				Finish(null, aMessage);
			} finally {
				iRequest.Dispose();
				System.Threading.Interlocked.Decrement(ref sOpen);
			}
		}

		private void Finish(byte[] iBytes, string iError)
		{
			mBytes = iBytes ?? new byte[0];
			mError = iError;
			mIsDone = true;
		}

		#region Properties
		public bool isDone { get { return mIsDone; } }
		/// <summary>null on success, else what went wrong (an HTTP status such as "404 Not Found" included).</summary>
		public string error { get { return mIsDone ? mError : null; } }
		public byte[] bytes { get { return mIsDone ? mBytes : new byte[0]; } }

		/// <summary>The body as UTF-8 text, without a byte order mark.</summary>
		public string text
		{
			get
			{
				byte[] aBytes = bytes;
				int aStart = (aBytes.Length >= 3 && aBytes[0] == 0xEF && aBytes[1] == 0xBB && aBytes[2] == 0xBF) ? 3 : 0;
				return System.Text.Encoding.UTF8.GetString(aBytes, aStart, aBytes.Length - aStart);
			}
		}
		#endregion

		private const string URL_FORBIDDEN = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";

		/// <summary>URL-escapes a string as the engine: UTF-8, space as '+', reserved and non-ASCII bytes as lower-case %xx.</summary>
		public static string EscapeURL(string iS)
		{
			if(iS == null) { return null; }
			System.Text.StringBuilder aBuilder = new System.Text.StringBuilder();
			foreach(byte aByte in System.Text.Encoding.UTF8.GetBytes(iS)) {
				if(aByte == ' ') {
					aBuilder.Append('+');
				} else if(aByte < 32 || aByte > 126 || URL_FORBIDDEN.IndexOf((char)aByte) >= 0) {
					aBuilder.Append('%').Append(aByte.ToString("x2"));
				} else {
					aBuilder.Append((char)aByte);
				}
			}
			return aBuilder.ToString();
		}

		/// <summary>Aborts a request still running.</summary>
		public void Dispose()
		{
			if(!mIsDone) { mCancel.Cancel(); }
		}
	}
}

/*
 * Sends one HTTP GET or POST at a time through Unity's WWW and reports the result through two
 * callbacks. SendRequest builds the WWW with headers from the shared static httpHeader and an
 * optional Range, and a coroutine then polls it every 0.1 seconds. The poll aborts when progress
 * stalls for 60 seconds or Cancel is called. A completed response is copied into an HttpResponse,
 * and a compressed body is inflated on a ThreadManager task first. Finalize then clears www and
 * calls the response callback, while an abort disposes www and calls the cancel callback. www must
 * be null before each send, so one client never runs overlapping requests.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Pathfinding.Ionic.Zlib;

namespace Torravan
{
	/// <summary> WWWを使用したHTTPクライアント </summary>
	public class HttpClient : MonoBehaviour
	{
		public delegate void HttpResponseReceived(HttpResponse www);
		public delegate void HttpCancelDelegate(string errorMessage);

		public static HttpHeader httpHeader = new HttpHeader();
		/// <summary>
		/// Optional byte range for the next request: one element n asks for the last n bytes, and
		/// two elements a and b ask for bytes a through b.
		/// </summary>
		public int[] range;
		
		private const int GZIP_BUF_SIZE = 1024;
		private static readonly int timeOutSecond = 60;
		
		private WWW www;
		private bool isAborted;

		//コールバック関数群
		public HttpResponseReceived responseReceivedCallback = null;
		public HttpCancelDelegate cancelReceivedCallback = null;


		//作成。
		public static HttpClient Create(GameObject go, 
			HttpResponseReceived responseReceivedCallback, HttpCancelDelegate cancelReceivedCallback)
		{
			var obj = go.AddComponent<HttpClient>();
			obj.Init(responseReceivedCallback, cancelReceivedCallback);
		
			return obj;
		}

		//初期化
		private void Init(HttpResponseReceived responseReceivedCallback, HttpCancelDelegate cancelReceivedCallback)
		{
			this.responseReceivedCallback = responseReceivedCallback;
			this.cancelReceivedCallback = cancelReceivedCallback;
		}

		WWW CreateWWW(string url, bool isGzip = false, WWWForm form = null) 
		{
			Dictionary<string, string> headers;
			byte[] bytes;

			// A form with no data is sent as a GET, so an empty WWWForm never produces a POST.
			if (form == null || form.data == null || form.data.Length == 0) {
				// GET
				headers = httpHeader.GetGetHeaders(isGzip);
				bytes = null;
			} else {
				// POST
				bytes = form.data;
				headers = httpHeader.GetPostHeaders(isGzip);
			}

			if(range != null && 0 < range.Length)
			{
				//orignal change-s HTTP レンジヘッダの修正
				if (range.Length == 1) {
					// Example: {500} gives "bytes=-500", the final 500 bytes, and {0, 99} gives
					// "bytes=0-99".
					headers.Add("Range", "bytes=-" + range[0]);
				} else {
					headers.Add("Range", "bytes="+ range[0] +"-"+ range[1]);
				}
				//orignal change-e 
			}

			// A null body makes WWW issue a GET, and a non-null body makes it a POST.
			return new WWW(url, bytes, headers);
		}
		
		public void Get(string url, bool isGzip)
		{
			SendRequest(url, isGzip);
		}

		public void Post(string url, bool isGzip, WWWForm form)
		{
			SendRequest(url, isGzip, form);
		}
		
		/// <summary> リクエスト送信 </summary>
		void SendRequest(string url, bool isGzip, WWWForm form = null) 
		{
			// The assertion fails while a previous request is still in flight, because www is
			// cleared only by Finalize or by the abort branch.
			DebugUtils.Assert((www == null), "www required to send http request", DebugUtils.Hockey.SEND_ALWAYS);

			www = CreateWWW(url, isGzip, form);

			DebugUtils.Assert((www != null), "http www was null", DebugUtils.Hockey.SEND_ALWAYS);

			//onlieはコルーチンで値を確認して返信していく
			StartCoroutine(WaitForRequest());
		}
		
		/// <summary> レスポンスの監視 </summary>
		private IEnumerator WaitForRequest()
		{
			isAborted = false;
			float progress = 0f;
			//進捗が指定秒数変化しなければ通信をキャンセルする
			float abortTime = Time.time + timeOutSecond;
			while (!www.isDone && !isAborted)
			{
				var tickCount = Time.time;

				if (progress != www.progress)
				{
					progress = www.progress;
					abortTime = tickCount + timeOutSecond;
				}
				else if (abortTime < tickCount)
				{
					// Setting the flag ends the loop at its next check. Cancel sets the same flag
					// from outside, so a cancelled request takes the abort branch after the
					// current 0.1 second wait.
					isAborted = true;
				}
				yield return new WaitForSeconds(0.1f);
			}

			//通信取消されていなければ通信処理を続行する
			if (!isAborted)
			{
				//responseをレスポンスから作る
				var response = new HttpResponse();
				response.bytes = www.bytes;
				response.error = www.error;

				if (www.responseHeaders.ContainsKey("STATUS"))
				{
					// The status line is stored under the STATUS key. For example, "HTTP/1.1 206
					// Partial Content" splits on spaces to give code 206, and without a second
					// token the code stays 0.
					string[] status = www.responseHeaders["STATUS"].Split(new[] { ' ' });
					if (2 <= status.Length)
					{
						response.code = int.Parse(status[1]);
					}

					DebugUtils.Log("status code:" + response.code);
				}

				if (www.responseHeaders.ContainsKey("ETAG"))
				{
					response.etag = www.responseHeaders["ETAG"];
				}

				//なんらかのデータがDL出来ているかつ、レスポンスヘッダーのZipが指定されているか
				if (www.bytes != null && www.responseHeaders.ContainsKey("CONTENT-ENCODING"))
				{
					//圧縮されていることがわかるので展開処理
					UncompressGzip(response);
				}
				else
				{
					//展開しないので最後の処理
					Finalize(response);
				}
			}
			else
			{
				var errorMessage = (string) null;
				if (www.error != null)
				{ 
					// error が www を参照しているのでコピーをとる
					errorMessage = (string)www.error.Clone();
				}
				www.Dispose();
				www = null;

				//キャンセルになったときのコールバック
				OnHttpCancelReceived(errorMessage);
			}
		}
		
		private void UncompressGzip(HttpResponse response)
		{
			// AddTask receives onExec, which does the inflation, and onFinish, which passes the
			// same response on to Finalize, so the response callback comes only after inflation.
			SingletonMono<ThreadManager>.instance.AddTask(onExec, onFinish, response);
		} 
		
		private void onExec(object param)
		{
			// 解凍処理
			UncompressGzipInner(param as HttpResponse);
		}
		
		private void onFinish(object param)
		{
			//解凍展開処理が終わったら後片付け
			Finalize(param as HttpResponse);
		}
		
		/// <summary> GZIP展開処理 </summary>
		private string UncompressGzipInner(HttpResponse response)
		{
			string error = null;

			var memstream1 = new MemoryStream(response.bytes);
			var memstream2 = new MemoryStream();

			var zipStream = new GZipStream(memstream1, CompressionMode.Decompress);

			var buf = new byte[GZIP_BUF_SIZE];

			try
			{
				int count;

				// Reads 1024-byte chunks until Read returns 0 and appends each chunk to the output
				// stream.
				while ((count = zipStream.Read(buf, 0, buf.Length)) > 0)
				{
					memstream2.Write(buf, 0, count);
				}

				// response.bytes is replaced only when the whole stream inflates; on an exception
				// a warning is logged and the compressed bytes stay in place.
				response.bytes = memstream2.ToArray();
			}
			catch (System.Exception ex)
			{
				ThreadManager.LogWarning("An exception occurs while GZip decompressing:" + ex);
			}
			return error;
		}
		
		//終了処理
		private void Finalize(HttpResponse response)
		{
			// www is copied to a local and the field is cleared before the callback. A callback
			// that starts a new request therefore passes the null assertion, and its new WWW is
			// not the one disposed below.
			WWW www = this.www;
			this.www = null;

			// コールバックの呼び出し
			OnHttpResponseReceived(response);

			// この後response.bytesを使う場合があるのでここでは消してはいけない

			// GCが即破棄してくれないと処理が重くなってしまいます
			www.Dispose();
		}
		
		/// <summary> 処理の中断があることを記録する </summary>
		public void Cancel()
		{
			isAborted = true;
		}

		//response受信時のコールバック
		protected virtual void OnHttpResponseReceived(HttpResponse www)
		{
			if (responseReceivedCallback != null)
			{
				responseReceivedCallback(www);
			}
		}

		/// <summary> 受信に失敗した際のコールバック </summary>
		/// <remarks>
		/// 大抵のエラー処理にはエラーキャンセルダイアログという物があり、
		/// オンラインの都合で受信キャンセルした場合の対応が必要なためWWWが
		/// キャンセル処理が走った場合のことを考慮したコールバック。
		/// </remarks>
		private void OnHttpCancelReceived(string errorMessage)
		{
			if (cancelReceivedCallback != null)
			{
				cancelReceivedCallback(errorMessage);
			}
		}


		/// <summary> WWWレスポンスを取得 </summary>
		public WWW GetResponse()
		{
			return www;
		}

		/// <summary> クライアントの応答時間割合 </summary>
		public float progress
		{
			// Reads 0 between requests, since www is null then.
			get { return (www == null) ? 0f : www.progress; }
		}

		/// <summary> 受信レスポンス </summary>
		public class HttpResponse
		{
			public byte[] bytes;
			public string error;
			public string etag;
			public int code;
		}

		/// <summary> ヘッダーパラメータ </summary>
		public class HttpHeader
		{
			public string version = "1";
			public string lang = "eng";
			public string Content_type = "application/json";
			public string uid;
			public string token;
			public string MD_version;
			public string synergyId;

			public bool retry;

			/// <summary>
			/// A header is added only when its value is non-empty, except version and Content-type,
			/// which are always set. For example, with only uid set, a non-gzip post carries uid,
			/// lang, version and Content-type.
			/// </summary>
			public Dictionary<string, string> GetPostHeaders(bool isGzip = false) 
			{
				var headers = new Dictionary<string, string>();
				
				if (!string.IsNullOrEmpty(uid))  headers["uid"] = uid;
				if (!string.IsNullOrEmpty(token)) headers["token"] = token;
				if (!string.IsNullOrEmpty(MD_version)) headers["MD-version"] = MD_version;
				if (!string.IsNullOrEmpty(lang)) headers["lang"] = lang;
				
				if (!string.IsNullOrEmpty(synergyId)) headers["synergyId"] = synergyId;
				
				if (isGzip) headers["Accept-Encoding"] = "gzip";
				
				headers["version"] = version;
				headers["Content-type"] = Content_type;
				
				return headers;
			}

			/// <summary>
			/// GET requests carry none of the identity headers, only Accept-Encoding when gzip is
			/// requested.
			/// </summary>
			public Dictionary<string, string> GetGetHeaders(bool isGzip = false)
			{
				var headers = new Dictionary<string, string>();

				if (isGzip) headers["Accept-Encoding"] = "gzip";

				return headers;
			}  
		}
	}
}

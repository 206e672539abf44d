// Stand-in for UnityEngine.WWW's download side and UnityEngine.WWWForm: real HTTP(S) over the same client as
// UnityWebRequest (file:/// from disk). The download runs on a worker thread and flips isDone when the whole body is in,
// so a coroutine may yield the WWW (keepWaiting until done) or a caller may poll isDone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
	public partial class WWW : CustomYieldInstruction
	{
		volatile bool done;
		byte[] received = new byte[0];
		string failure;

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Task.Run(() => Load(postData, headers));
		}

		async Task Load(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				using WebFetch.Response response = await WebFetch.Open(url, postData == null ? "GET" : "POST", postData, headers, CancellationToken.None);
				var body = new MemoryStream();
				await response.Body.CopyToAsync(body);
				received = body.ToArray();
				if (response.Code >= 400) failure = response.Code + " " + response.Reason;
			}
			catch (Exception e)
			{
				failure = WebFetch.Describe(e);
			}
			done = true;
		}

		public string url { get; }
		public bool isDone => done;
		public override bool keepWaiting => !done;
		public string error => done ? failure : null;
		public byte[] bytes => done ? received : new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);

		/// <summary>A new texture made from the downloaded image.</summary>
		public Texture2D texture
		{
			get
			{
				var tex = new Texture2D(2, 2);
				tex.LoadImage(bytes);
				return tex;
			}
		}
	}

	/// <summary>Form fields: url-encoded, or multipart/form-data once binary data is added.</summary>
	public class WWWForm
	{
		readonly List<(string name, byte[] value, string fileName, string mimeType)> fields = new List<(string, byte[], string, string)>();
		readonly string boundary = Guid.NewGuid().ToString("N");
		bool multipart;

		public void AddField(string fieldName, string value) => fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null));

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			multipart = true;
			fields.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
		}

		public Dictionary<string, string> headers => new Dictionary<string, string>
		{
			["Content-Type"] = multipart ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded"
		};

		public byte[] data
		{
			get
			{
				if (!multipart)
					return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.name) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(f.value)))));
				var body = new MemoryStream();
				void Write(string s) => body.Write(Encoding.UTF8.GetBytes(s));
				foreach (var f in fields)
				{
					Write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"");
					Write(f.fileName == null ? "\r\n\r\n" : "; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mimeType + "\r\n\r\n");
					body.Write(f.value);
					Write("\r\n");
				}
				Write("--" + boundary + "--\r\n");
				return body.ToArray();
			}
		}
	}
}

/*
 * Builds signed form posts and parses JSON replies for server calls. A RequestForm collects text
 * fields, starting with a random "rand" nonce, plus binary parts. BuildSignedForm then sorts the
 * text fields, copies them into a WWWForm, and appends an MD5 "sig" computed over those fields and
 * the static signing key. ApiResponse turns a reply body into Result and ErrorMessage, and
 * ControllerStartRequest holds the state of a request enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using SimpleJSON;
using UnityEngine;

public abstract partial class ServerProviderBase : MonoBehaviour
{
	public partial class RequestForm
	{
		private readonly List<KeyValuePair<string, string>> entries = new List<KeyValuePair<string, string>>();

		private readonly List<KeyValuePair<string, BinaryPart>> binaryParts = new List<KeyValuePair<string, BinaryPart>>();

		public static string SigningKey
		{
			get
			{
				return signingKey;
			}
			set
			{
				signingKey = value;
			}
		}

		public RequestForm()
		{
			// Every form starts with this field, so the signature covers a fresh random value for
			// each request.
			AddField("rand", NextNonce());
		}

		private static int NextNonce()
		{
			byte[] bytes = new byte[4];
			using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
			{
				generator.GetBytes(bytes);
			}
			// The modulo keeps the result between 0 and int.MaxValue - 1, so it is never negative;
			// for example, 4294967295 % 2147483647 gives 1.
			return (int)(BitConverter.ToUInt32(bytes, 0) % int.MaxValue);
		}

		public void AddField(string fname, object arg)
		{
			// The value is stored as text right away, so arg must not be null.
			entries.Add(new KeyValuePair<string, string>(fname, arg.ToString()));
		}

		public void AddBinaryPart(string fname, BinaryPart part)
		{
			KeyValuePair<string, BinaryPart> item = new KeyValuePair<string, BinaryPart>(fname, part);
			binaryParts.Add(item);
		}

		public JSONClass ToJsonDocument()
		{
			JSONClass jSONClass = new JSONClass();
			for (int i = 0; i < entries.Count; i++)
			{
				// A repeated key leaves only its last value in the JSON object.
				jSONClass[entries[i].Key] = entries[i].Value;
			}
			return jSONClass;
		}

		private static int CompareKeysByName(KeyValuePair<string, string> first, KeyValuePair<string, string> second)
		{
			return string.Compare(first.Key, second.Key, StringComparison.Ordinal);
		}

		public static WWWForm BuildSignedForm(RequestForm form)
		{
			List<KeyValuePair<string, string>> list = form.entries;
			if (sortComparer == null)
			{
				sortComparer = CompareKeysByName;
			}
			// This sorts the form's own list in place, so later calls to ToString or
			// ToJsonDocument list the fields in sorted order.
			list.Sort(sortComparer);
			WWWForm wWWForm = new WWWForm();
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < form.entries.Count; i++)
			{
				// The pairs are joined with no separator; for example, fields rand=5 and a=1 give
				// "a=1rand=5" before the key is appended.
				stringBuilder.Append($"{form.entries[i].Key}={form.entries[i].Value}");
				wWWForm.AddField(form.entries[i].Key, form.entries[i].Value);
			}
			using (List<KeyValuePair<string, BinaryPart>>.Enumerator enumerator = form.binaryParts.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<string, BinaryPart> current = enumerator.Current;
					string key = current.Key;
					string data = current.Value.Data;
					byte[] contents = FileHelper.ReadBytesIfExists(data);
					string contentType = current.Value.ContentType;
					string fileName = current.Value.FileName;
					// Binary parts are sent with the form but are not part of the signed string.
					wWWForm.AddBinaryData(key, contents, fileName, contentType);
				}
			}
			stringBuilder.Append(signingKey);
			MD5 mD = System.Security.Cryptography.MD5.Create();
			byte[] value = mD.ComputeHash(Encoding.UTF8.GetBytes(stringBuilder.ToString()));
			// The hash is sent as lowercase hex with the dashes from BitConverter removed.
			wWWForm.AddField("sig", BitConverter.ToString(value).Replace("-", string.Empty).ToLower());
			return wWWForm;
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < entries.Count; i++)
			{
				stringBuilder.Append($"{entries[i].Key}={entries[i].Value}\n");
			}
			return stringBuilder.ToString();
		}
	}

	protected class ApiResponse
	{
		public string Result;

		public string ErrorMessage;

		public static ApiResponse ParseResponse(string json)
		{
			return JsonConvert.DeserializeObject<ApiResponse>(json);
		}

		/// <summary>
		/// Each of these variants calls ParseResponse directly and adds no extra handling.
		/// </summary>
		public static ApiResponse ParseResponseOrNull(string json) => ParseResponse(json);
		public static ApiResponse ParseResponseDto(string json) => ParseResponse(json);
		public static ApiResponse ParseResponseFrom(string json) => ParseResponse(json);
		public static ApiResponse ParseResponseText(string json) => ParseResponse(json);
		public static ApiResponse ParseResponseSafe(string json) => ParseResponse(json);
		public static ApiResponse ParseResponseRaw(string json) => ParseResponse(json);
		public static ApiResponse ParseResponseBody(string json) => ParseResponse(json);

		public ApiResponse()
		{
		}
	}

	private sealed partial class ControllerStartRequest : IEnumerator, IDisposable, IEnumerator<object>
	{
		internal RequestForm Form;

		internal WWW Request;

		internal Action<string> OnError;

		internal Action<bool> OnResult;

		internal ServerProviderBase Owner;

		internal object Current8;

		internal bool Cancelled;

		/// <summary>
		/// State records how far the enumerator has advanced between MoveNext calls.
		/// </summary>
		internal int State;

		[DebuggerHidden]
		public void Reset()
		{
			// This enumerator cannot be restarted, so a new instance is needed to run the request
			// again.
			throw new NotSupportedException();
		}
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract partial class ServerProviderBase : MonoBehaviour
{
	protected string DecodeResult(string data) => DeleteAssetBundleString(data);

	public partial class RequestForm
	{
		public static WWWForm BuildBracketForm(RequestForm form) => BuildSignedForm(form);

		public static WWWForm BuildMacOsxForm(RequestForm form) => BuildSignedForm(form);

		public static WWWForm BuildDefaultForm(RequestForm form) => BuildSignedForm(form);

		private static int CompareKeysOrdinal(KeyValuePair<string, string> first, KeyValuePair<string, string> second) => CompareKeysByName(first, second);

		private static int CompareKeysIgnoreCase(KeyValuePair<string, string> first, KeyValuePair<string, string> second) => CompareEntriesByKey(first, second);
	}

	public partial class CellValue
	{
		public string AsRawText17() => TextValue;

		public string AsRawText6() => TextValue;
	}

	private sealed partial class ControllerStartRequest
	{
		private IEnumerator registration;

		/// <summary>
		/// Runs the owner's RegisterUser: the first step posts join.php and yields the WWW, the next one
		/// reports once. After Dispose it returns false and reports nothing.
		/// </summary>
		public bool MoveNext()
		{
			if (this.Cancelled)
			{
				return false;
			}
			if (this.registration == null)
			{
				this.registration = this.Owner.RegisterUser(this.OnError, this.OnResult);
			}
			bool more = this.registration.MoveNext();
			this.Current8 = this.registration.Current;
			return more;
		}

		public void Dispose() => this.Dispose3();
	}

	private sealed partial class LongRequestIterator
	{
		internal RequestForm RequestForm;

		internal WWW WebRequest;

		internal object CurrentResult;

		internal bool DisposeRequested;

		internal int State;

		internal Action<string> OnError;

		internal Action<long> OnSuccess;

		internal ServerProviderBase Owner;

		object IEnumerator<object>.Current => this.CurrentResult;

		public void Reset()
		{
			throw new NotSupportedException();
		}
	}

	private sealed partial class DownloadEnumerator
	{
		object IEnumerator.Current => this.CurrentItem;
	}

	private sealed partial class QueryRequestIterator
	{
		object IEnumerator.Current => this.current;

		object IEnumerator<object>.Current => this.current;
	}
}

/*
 * Runs a server query as a coroutine step machine: the first step posts the query's select form to
 * query.php and yields the WWW request, and the next step handles the reply. Errors reach onError
 * as text, and success reaches onSuccess as a QueryResult holding the response array and the
 * query. The owner, query and both callbacks must be set before the first MoveNext.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public abstract partial class ServerProviderBase : MonoBehaviour
{
	private sealed partial class FormRequestIterator : IEnumerator, IDisposable, IEnumerator<object>
	{
		public FormRequestIterator()
		{
		}

		object IEnumerator<object>.Current
		{
			get
			{
				return this.current;
			}
		}

		object IEnumerator.Current
		{
			get
			{
				return this.current;
			}
		}

		public void Reset()
		{
			throw new NotSupportedException();
		}
	}

	private sealed partial class QueryRequestIterator : IEnumerator, IDisposable, IEnumerator<object>
	{
		internal ServerProviderBase.DiagnosticReport query;

		internal WWW request;

		internal Action<string> onError;

		internal Action<ServerProviderBase.QueryResult> onSuccess;

		internal ServerProviderBase owner;

		internal object current;

		internal bool disposing;

		internal int state;

		public QueryRequestIterator()
		{
		}

		public bool MoveNext()
		{
			int step = this.state;
			// The state is cleared first, so any step that does not set it again ends the
			// iterator.
			this.state = -1;
			if (step == 0)
			{
				this.request = new WWW(string.Format("{0}/query.php", this.owner.GetBaseUrl()), ServerProviderBase.DiagnosticReport.ToSelectForm(this.query));
				this.current = this.request;
				// After Dispose the state stays -1, so the reply is never read.
				if (!this.disposing)
				{
					this.state = 1;
				}
				return true;
			}
			if (step == 1)
			{
				if (!string.IsNullOrEmpty(this.request.error))
				{
					this.onError(this.request.error);
				}
				else
				{
					try
					{
						// Escaped quotes are unescaped before parsing, so \"a\" becomes "a".
						string json = this.request.text.Replace("\\\"", "\"");
						JSONNode jsonData = JSON.Parse(json);
						// A missing or empty error field counts as success.
						if (string.IsNullOrEmpty((string)jsonData["error"]))
						{
							this.onSuccess(new ServerProviderBase.QueryResult(jsonData["response"].AsArray, this.query));
						}
						else
						{
							this.onError((string)jsonData["error"]);
						}
					}
					catch (Exception ex)
					{
						// Parse failures and exceptions thrown by onSuccess are also reported as
						// text.
						this.onError(ex.Message);
					}
				}
				this.state = -1;
			}
			return false;
		}

		public void Reset()
		{
			throw new NotSupportedException();
		}

		public void Dispose()
		{
			this.disposing = true;
			this.state = -1;
		}
	}
}

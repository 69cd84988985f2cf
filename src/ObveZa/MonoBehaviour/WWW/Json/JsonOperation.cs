/*
 * Runs one HTTP request through UnityEngine.WWW and reports the result to lists of callbacks; it
 * sends a GET when there are no form fields and a POST otherwise. After construction, callbacks
 * and fields can be added or removed; Start then creates the WWW and runs ConnectThread as a
 * coroutine on the JsonManager. The coroutine polls each frame until the request finishes or 60
 * seconds pass, sets mode and status, runs the success or failure list, and then always runs the
 * finally list. GetJson deserializes a successful body with LitJson and caches it per type.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ObveZa.Basic;

namespace ObveZa.MonoBehaviour.WWW.Json {
	public class JsonOperation {
		public enum Mode {
			/// <summary>待機中</summary>
			None,
			/// <summary>JSON通信中</summary>
			Connect,
			/// <summary>成功</summary>
			Success,
			/// <summary>失敗</summary>
			Failure
		}

		public enum Status {
			/// <summary>保留</summary>
			Pending,
			/// <summary>その他エラー</summary>
			Error,
			/// <summary>通信失敗</summary>
			WWWError,
			/// <summary>メンテナンス中</summary>
			Maintenance,
			/// <summary>サーバーエラー</summary>
			ServerError,
			/// <summary>判定不可能</summary>
			DeficitJson,
			/// <summary>タイムアウト</summary>
			TimeOut
		}

		/// <summary>
		/// Measured against wall-clock seconds from DateTime.Now, so Time.timeScale does not
		/// stretch it.
		/// </summary>
		public const float TimeLimit = 60f; //< 通信時のタイムリミット

		public UnityEngine.WWW		www;
		public WWWForm				form;
		public string				url;
		/// <summary>
		/// Field names and values behind form; form is rebuilt from this dictionary whenever fields
		/// are added or removed.
		/// </summary>
		public Dictionary<string,string>	post;

		public Mode					mode;
		public object				json;

		public List<Action<JsonOperation>>	success;
		public List<Action<JsonOperation>>	failure;
		public List<Action<JsonOperation>>	@finally;
		/// <summary>
		/// Extra check run when the request finishes. If it returns true and the response has an
		/// error or passes IsJson, the operation fails without setting status. On timeout it is
		/// called as well, but its result is ignored.
		/// </summary>
		public Func<JsonOperation,bool>		addJudge;
		public bool			isComplete;
		public bool			isRegister;
		public object		send;
		public Status		status;

		JsonManager	manager;
		Type		jsonType;

		/// <summary>
		/// If manager or url is missing, it logs and returns early with manager left null, so Start
		/// does nothing. Each callback list is created only for a non-null callback.
		/// </summary>
		public JsonOperation(JsonManager manager, string url, Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally, params string[] parameter) {
			if(manager == null) { Debug.Log("JsonManagerの参照がありません。"); return; }
			if(string.IsNullOrEmpty(url)) { Debug.Log("urlが設定されていません。"); return; }

			this.manager = manager;
			this.url = url;
			if(success != null) {
				this.success = new List<Action<JsonOperation>>();
				this.success.Add(success);
			}
			if(failure != null) {
				this.failure = new List<Action<JsonOperation>>();
				this.failure.Add(failure);
			}
			if(@finally != null) {
				this.@finally = new List<Action<JsonOperation>>();
				this.@finally.Add(@finally);
			}

			if(!parameter.IsNullOrEmpty()) {
				DictionaryToWWWForm(ref this.form, ref this.post, parameter);
			}
			else {
				this.form = null;
			}
		}

		/// <summary>
		/// Each call makes a new WWW and a new coroutine; json is cleared so GetJson parses the new
		/// response.
		/// </summary>
		public void Start() {
			if(manager == null) { Debug.Log("JsonManagerの参照がありません。"); return; }
			if(form == null) {
				www = new UnityEngine.WWW(url);
			}
			else {
				www = new UnityEngine.WWW(url, form);
			}
			json = null;
			status = Status.Pending;
			mode = Mode.Connect;
			manager.StartCoroutine(ConnectThread());
		}

		/// <summary>
		/// Appends the non-null actions in order and may create a new list, so the caller must
		/// store the returned list.
		/// </summary>
		List<Action<JsonOperation>> AddAction(List<Action<JsonOperation>> list, params Action<JsonOperation>[] collection) {
			if(collection.IsNullOrEmpty()) { return list; }
			if(list.IsNullOrEmpty()) { list = new List<Action<JsonOperation>>(); }
			for(int i = 0; i < collection.Length; i++) {
				if(collection[i] == null) { continue; }
				list.Add(collection[i]);
			}
			return list;
		}

		public void AddSuccess(params Action<JsonOperation>[] success) {
			this.success = AddAction(this.success, success);
		}
		public void AddFailure(params Action<JsonOperation>[] failure) {
			this.failure = AddAction(this.failure, failure);
		}
		public void AddFinally(params Action<JsonOperation>[] @finally) {
			this.@finally = AddAction(this.@finally, @finally);
		}

		public void AddWWWForm(params string[] parameter) {
			if(parameter.IsNullOrEmpty()) { return; }
			DictionaryToWWWForm(ref form, ref post, parameter);
		}

		/// <summary>
		/// Skips empty or absent names, then rebuilds form. Example: with fields a and b, removing
		/// a leaves a form with only b; removing b as well sets form to null, so Start sends a GET.
		/// </summary>
		public void RemoveAtWWWForm(params string[] parameter) {
			if(parameter.IsNullOrEmpty()) { return; }
			if(post == null) { return; }
			for(int i = 0; i < parameter.Length; i++) {
				if(string.IsNullOrEmpty(parameter[i]) || (post.ContainsKey(parameter[i]) == false)) {
					continue;
				}
				else {
					post.Remove(parameter[i]);
				}
			}
			form = post.Count == 0 ? null : PostToWWWForm(post);
		}

		void DictionaryToWWWForm(ref WWWForm form, ref Dictionary<string,string> post, params string[] paramater) {
			if(paramater.IsNullOrEmpty()) { Debug.Log("formが設定されていません。"); return; }
			post = Collection.CollectionToDictionary(ref post, paramater);
			form = PostToWWWForm(post);
		}

		/// <summary>
		/// Null values are sent as empty strings.
		/// </summary>
		static WWWForm PostToWWWForm(Dictionary<string,string> post) {
			WWWForm form = new WWWForm();
			foreach(string key in post.Keys) {
				if(post[key] == null) {
					form.AddField(key, string.Empty);
					continue;
				}
				form.AddField(key, post[key]);
			}
			return form;
		}

		/// <summary>
		/// Checks only the ends of the text through SubstringLeft and SubstringRight; the body is
		/// not parsed here.
		/// </summary>
		public bool IsJson() {
			if(www == null) { return false; }
			if(string.IsNullOrEmpty(www.text)) { return false; }
			if(ObveZa.Basic.String.SubstringLeft(www.text, 1) != "{" || ObveZa.Basic.String.SubstringRight(www.text, 1) != "}") { return false; }
			return true;
		}

		/// <summary>
		/// Returns default(T) until the request is done, has no error and passes IsJson. A result
		/// already parsed for the same T is reused. A parse exception is logged and swallowed, so
		/// json keeps any earlier value, and the is-T check then returns default(T) unless that
		/// value is a T.
		/// </summary>
		public T GetJson<T>() {
			if(www == null) { return default(T); }
			if(www.isDone == false) { return default(T); }
			if(!string.IsNullOrEmpty(www.error)) { return default(T); }
			if(string.IsNullOrEmpty(www.text)) { return default(T); }

			if(!IsJson()) { return default(T); }

			// キャッシュされているならそれを返す
			if(json != null && jsonType == typeof(T)) {
				return (T)json;
			}

			Debug.Log(www.text);
			try {
				json = LitJson.JsonMapper.ToObject<T>(www.text);
				jsonType = typeof(T);
			}
			catch {
				Debug.Log("FormatException: Input string was not in the correct format");
			}

			if(json is T) {
				return (T)json;
			}

			Debug.Log("JSONキャスト失敗 : " + typeof(T).Name);
			return default(T);
		}

		public void DebugLog() {
			if(www == null) { Debug.Log("wwwの参照がありません。"); return; }
			Debug.Log(www.url);
			if(string.IsNullOrEmpty(www.error)) {
				Debug.Log(www.text);
			}
			else {
				Debug.Log(www.error);
			}
			if(post == null) { return; }
			foreach(string key in post.Keys) {
				Debug.Log(ObveZa.Basic.String.Append(key, " : ", (post[key])));
			}
		}

		/// <summary>
		/// Once the request is done, checks run in this order: addJudge, then a WWW error (status
		/// WWWError), then IsJson (Success), and otherwise failure with status left at Pending.
		/// Timeout is checked only on frames where the request is still not done; for example, no
		/// response 60 s after Start gives TimeOut.
		/// </summary>
		public IEnumerator ConnectThread() {
			DateTime startTime = DateTime.Now;

			try {
				isComplete = false;

				while(www != null) {
					// 通信が完了していた時の処理
					if(www.isDone) {
						DebugLog();
						if(addJudge != null && addJudge(this)) {
							if(!string.IsNullOrEmpty(this.www.error) || this.IsJson()) {
								this.mode = Mode.Failure;
								ActionListExecute(failure);
								break;
							}
						}
						// エラー判定
						if(!string.IsNullOrEmpty(this.www.error)) {
							this.status = Status.WWWError;
							this.mode = Mode.Failure;
							ActionListExecute(failure);
							break;
						}
						// JSON判定
						if(this.IsJson()) {
							this.mode = Mode.Success;
							ActionListExecute(success);
							break;
						}
						// その両方に属さない
						this.mode = Mode.Failure;
						Debug.Log("Jsonのデシリアライズに失敗しました・");
						ActionListExecute(failure);
						break;
					}
					// タイムアウト判定
					if(JsonOperation.TimeLimit <= (DateTime.Now - startTime).TotalSeconds) {
						if(addJudge != null) { addJudge(this); }
						this.status = Status.TimeOut;
						this.mode = Mode.Failure;
						ActionListExecute(failure);
						Debug.Log("タイムアウトしました。");
						break;
					}
					yield return null;
				}
			}
			finally {
				// Because this is an iterator finally, the finally callbacks still run if a
				// success or failure callback throws.
				isComplete = true;
				ActionListExecute(this.@finally);
			}
		}

		/// <summary>
		/// Runs the actions in list order and skips nulls; an exception in one stops the rest.
		/// </summary>
		void ActionListExecute(List<Action<JsonOperation>> action) {
			if(action.IsNullOrEmpty()) { return; }
			for(int i = 0; i < action.Count; i++) {
				if(action[i] == null) { continue; }
				action[i](this);
			}
		}
	}
}

/*
 * A MonoBehaviour that fetches a URL with Unity's WWW inside a coroutine. It passes the response
 * text to the completion callback, or calls the error callback on failure. Each Load stops any
 * running coroutine and replaces the callbacks, so only the latest request reports back.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.AppData
{
	public class XmlLoaderRequest : MonoBehaviour
	{
		private WWW _httpResponse;
		private bool _isStartLoad;
		private Action<string> _onComplete;
		private Action _onError;
		private string _path = string.Empty;


		public void Load(string path, Action<string> onComplete, Action onError = null)
		{
			StopAllCoroutines();
			_isStartLoad = false;
			_httpResponse = new WWW(path);
			_onComplete = onComplete;
			_onError = onError;
			_path = path;
			StartLoad();
		}

		private void StartLoad()
		{
			// The request starts only while the GameObject is active in the hierarchy. On an
			// inactive object the WWW is created but nothing waits on it, and no callback fires.
			if (_isStartLoad || _httpResponse == null || !gameObject.activeInHierarchy) return;
			
			_isStartLoad = true;
			
			StartCoroutine(WaitForRequest(_httpResponse));
		}

		private IEnumerator WaitForRequest(WWW www)
		{
			yield return www;
			Complete(www);
		}

		private void Complete(WWW www)
		{
			if (www.error == null)
			{
				if(_onComplete != null)
				{
					// The flag is reset only when a matching callback exists; the next Load resets it
					// in any case.
					_isStartLoad = false;
					_onComplete(www.text);
				}
			}
			else
			{
				if(_onError != null)
				{
					_isStartLoad = false;
					_onError();
				}
			}
		}

		public void OnDestroy()
		{
			// Clearing the callbacks here means no callback can fire after destruction.
			_isStartLoad = false;
			_httpResponse = null;
			_onComplete = null;
			_onError = null;
		}
	}
}

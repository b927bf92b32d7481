/*
 * Runs HTTP GET and POST requests as coroutines on a single persistent MonoBehaviour and reports
 * success and the response text through a callback. Each request makes up to three tries and waits
 * one second after each failure.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class HttpService : MonoBehaviour
{
	private static HttpService _instance;

	public static HttpService Instance
	{
		get
		{
			if (_instance == null)
			{
				// Falls back to an HttpService already in the scene, so one must exist before
				// Instance is first read.
				_instance = GameObject.FindObjectOfType<HttpService>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this);
		}
		else
		{
			// Keeps one instance across scene loads by destroying any later copy.
			if (this != _instance)
				Destroy(this.gameObject);
		}
	}

	public void Post(string url, string content, Action<bool, string> callback)
	{
		StartCoroutine(DoPost(url, content, callback));
	}

	private IEnumerator DoPost(string url, string content, Action<bool, string> callback)
	{
		var contentBytes = System.Text.Encoding.UTF8.GetBytes(content);

		Dictionary<string, string> postHeader = new Dictionary<string, string>();
		postHeader.Add("Content-Type", "text/json");
		postHeader.Add("Content-Length", contentBytes.Length + string.Empty);
		Debug.Log("DoPost -> Send: " + content);
		bool success = false;
		int tries = 0;
		WWW www = null;
		// Example: a request that fails twice and then succeeds makes three tries with two
		// one-second waits.
		while (!success && tries < 3)
		{
			www = new WWW(url, contentBytes, postHeader);
			yield return www;
			if (www.error == null)
			{
				success = true;
			}
			else
			{
				// The wait also runs after the third failure, so giving up takes about one second
				// more than the last try.
				yield return new WaitForSeconds(1f);
			}
			Debug.Log("WWW Post, try: " + tries);
			tries++;
		}
		Debug.Log("DoPost error -> " + www.error);
		Debug.Log("DoPost response -> " + www.text);
		if (callback != null)
		{
			// Success is judged by the last try's error alone, and the callback is skipped when
			// null.
			callback(www.error == null, www.text);
		}
	}

	public void Get(string url, Action<bool, string> callback)
	{
		StartCoroutine(DoGet(url, callback));
	}

	private IEnumerator DoGet(string url, Action<bool, string> callback)
	{
		bool success = false;
		int tries = 0;
		WWW www = null;

		while (!success && tries < 3)
		{
			www = new WWW(url);
			yield return www;
			if (www.error == null)
			{
				success = true;
			}
			else
			{
				yield return new WaitForSeconds(1f);
			}
			tries++;
		}

		callback(success, www.text);
	}
}

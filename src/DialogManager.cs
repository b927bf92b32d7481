/*
 * The scene's modal message: ShowSubmitDialog shows a title and a message, and the submit button hides it and
 * calls back with true.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DialogManager : MonoBehaviour
{
	public GameObject submitDialog;
	public Text titleTxt;
	public Text messageTxt;

	private Action<bool> submitCallback;

	private static DialogManager _instance;

	public static DialogManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<DialogManager>();
			}
			return _instance;
		}
	}

	public void ShowSubmitDialog(string title, string message, Action<bool> callback)
	{
		Debug.Log("Dialog: " + title + " - " + message);
		titleTxt.text = title;
		messageTxt.text = message;
		submitCallback = callback;
		submitDialog.SetActive(true);
	}

	public void OnSubmitBtnClicked()
	{
		submitDialog.SetActive(false);
		if (submitCallback != null)
		{
			submitCallback(true);
		}
	}
}

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CyraRex;

/// <summary>
/// One popup shared by the whole game through static members. Awake on the scene instance must run
/// before any Show.
/// </summary>
public class MessageBox : MonoBehaviour {

	/// <summary>
	/// The message box.
	/// </summary>
	private static GameObject messageBox;
	
	/// <summary>
	/// The button ok.
	/// </summary>
	private static GameObject btnOk;
	
	/// <summary>
	/// The button cancel.
	/// </summary>
	private static GameObject btnCancel;
	
	/// <summary>
	/// The button full.
	/// </summary>
	private static GameObject btnFull;
	
	/// <summary>
	/// The waiting.
	/// </summary>
	private static GameObject waiting;
	
	/// <summary>
	/// The message text.
	/// </summary>
	private static UILabel messageText;
	
	/// <summary>
	/// The button ok label.
	/// </summary>
	private static UILabel btnOkLabel;
	
	/// <summary>
	/// The button cancel label.
	/// </summary>
	private static UILabel btnCancelLabel;
	
	/// <summary>
	/// The button full label.
	/// </summary>
	private static UILabel btnFullLabel;

	private static Animator anim;
	
	/// <summary>
	/// OnlyOk and OnlyCancel messages that arrived while another box was open. The three lists stay
	/// index-aligned and are shown first in, first out.
	/// </summary>
	private static List<string> logMessage;

	private static List<MessageBoxTypes> logMessType;

	private static List<AlertTypes> logAlertType;

	private static MessageBox instance;

	/// <summary>
	/// The type of the message.
	/// </summary>
	public static MessageBoxTypes messageType = MessageBoxTypes.None; 

	public static bool popupState = false;

	/// <summary>
	/// Handlers for the box currently open. Opening a box over none clears them, so subscribe after
	/// Show.
	/// </summary>
	public static event Action messageOk;

	public static event Action messageCancel;

	void Awake(){
		instance = this;
		messageBox = transform.FindChild("Popup").gameObject;
		btnOk = messageBox.transform.FindChild("ButtonOk").gameObject;
		btnCancel = messageBox.transform.FindChild("ButtonCancel").gameObject;
		btnFull = messageBox.transform.FindChild("ButtonFull").gameObject;
		waiting = messageBox.transform.FindChild("Waiting").gameObject;
		messageText = messageBox.transform.FindChild("Text").GetComponent<UILabel>();
		btnOkLabel = btnOk.transform.FindChild("Text").GetComponent<UILabel>();
		btnCancelLabel = btnCancel.transform.FindChild("Text").GetComponent<UILabel>();
		btnFullLabel = btnFull.transform.FindChild("Text").GetComponent<UILabel>();
		anim = GetComponent<Animator>();
		logMessage = new List<string>();
		logMessType = new List<MessageBoxTypes>();
		logAlertType = new List<AlertTypes>();
	}

	/// <summary>
	/// Show the specified messageKey with the MessageBoxTypes type and AlertTypes alert.
	/// </summary>
	/// <param name="messageKey">Message key.</param>
	/// <param name="type">Message box type.</param>
	/// <param name="alert">Alert type.</param>
	public static void Show(String messageKey, MessageBoxTypes type, AlertTypes alert){

		// Over no box, old handlers are dropped. Over an open box that isn't Wait, OnlyOk and
		// OnlyCancel are queued. Every other case replaces the open box and keeps its handlers.
		if (MessageBox.messageType == MessageBoxTypes.None) {

			ClearEvents();
		}

		else {

			if (MessageBox.messageType != MessageBoxTypes.Wait){

				// | on bools evaluates both sides. With plain comparisons the result equals ||.
				if ((type == MessageBoxTypes.OnlyCancel) | (type == MessageBoxTypes.OnlyOk)){

					logMessage.Add(messageKey);
					logMessType.Add(type);
					logAlertType.Add(alert);

					return;
				}
			}
		}

		MessageBox.messageType = type;

		// Showing None is how the box closes.
		if (MessageBox.messageType != MessageBoxTypes.None) {

			anim.Play("PopupOpen");
           
			messageText.text = Localization.Get(messageKey);
			Debug.Log("dev--Show--Key:"+messageKey+"内容"+messageText.text);

			waiting.SetActive(false);
			
			if (type == MessageBoxTypes.OkCancel) {
				
				btnOkLabel.text = Localization.Get("BtnOk");
				btnCancelLabel.text = Localization.Get("Cancel");
				
				btnOk.SetActive(true);
				btnCancel.SetActive(true);
				btnFull.SetActive(false);
			}
			
			else if (type == MessageBoxTypes.YesNo) {
				
				btnOkLabel.text = Localization.Get("BtnYes");
				btnCancelLabel.text = Localization.Get("BtnNo");
				
				btnOk.SetActive(true);
				btnCancel.SetActive(true);
				btnFull.SetActive(false);
			}
			
			else if (type == MessageBoxTypes.OnlyOk) {
				
				btnFullLabel.text = Localization.Get("BtnOk");
				
				btnOk.SetActive(false);
				btnCancel.SetActive(false);
				btnFull.SetActive(true);
			}

			else if (type == MessageBoxTypes.OnlyCancel) {
				
				btnFullLabel.text = Localization.Get("Cancel");

				btnOk.SetActive(false);
				btnCancel.SetActive(false);
				btnFull.SetActive(true);
			}

			else if (type == MessageBoxTypes.Wait) {
				
				waiting.SetActive(true);
				btnOk.SetActive(false);
				btnCancel.SetActive(false);
				btnFull.SetActive(false);
			}

			if (alert == AlertTypes.Info){

				SoundManager.ins.PlayFromPool(AudioType.UI_POPUP);
			}

			else if (alert == AlertTypes.Warning){

				SoundManager.ins.PlayFromPool(AudioType.UI_WARNING);
			}

			else if (alert == AlertTypes.Stop){

				SoundManager.ins.PlayFromPool(AudioType.UI_STOP);
			}

			else if (alert == AlertTypes.Congrats){
				
				SoundManager.ins.PlayFromPool(AudioType.UI_SUPRISE);
			}

			
			popupState = true;
		}

		else {

			anim.Play("PopupClose");
			popupState = false;
		}
	}

	/// <summary>
	/// Show the specified type and messageKey.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="messageKey">Message key.</param>
	public static void Show(String messageKey, MessageBoxTypes type){
		
		Show (messageKey, type, AlertTypes.Info);
	}

	/// <summary>
	/// Show the specified messageKey.
	/// </summary>
	/// <param name="messageKey">Message key.</param>
	public static void Show(String messageKey){

		Show (messageKey, MessageBoxTypes.OnlyOk, AlertTypes.Info);
	}

	/// <summary>
	/// Close this instance.
	/// </summary>
	public static void Close(){

		// Acts like the box's back choice: Cancel where there is one, Ok for OnlyOk, and Dismiss
		// for Wait or no box.
		if ((messageType == MessageBoxTypes.OnlyCancel) | (messageType == MessageBoxTypes.OkCancel) | (messageType == MessageBoxTypes.YesNo))
			Cancel();

		else if (messageType == MessageBoxTypes.OnlyOk)
			Ok();

		else
			Dismiss();
	}

	/// <summary>
	/// Closes the box if open, then shows the next queued message 0.2 s later through the scene
	/// instance.
	/// </summary>
	public static void Dismiss(){

		if (popupState) {

			Show (string.Empty, MessageBoxTypes.None, AlertTypes.None);
		}

		if (logMessage.Count > 0) {

			instance.SetNext();
		}
	}

	public void SetNext(){

		StartCoroutine(ShowNext());
	}

	private static IEnumerator ShowNext() {

		yield return new WaitForSeconds(0.2f);

		// If another box opened during the wait, Show queues this message again at the end before
		// the head is removed.
		Show(logMessage[0], logMessType[0], logAlertType[0]);

		logMessage.RemoveAt(0);
		logMessType.RemoveAt(0);
		logAlertType.RemoveAt(0);
	}

	/// <summary>
	/// Clears the events.
	/// </summary>
	private static void ClearEvents() {

		if (messageCancel != null)
			messageCancel = null;

		if (messageOk != null)
			messageOk = null;
	}

	/// <summary>
	/// Ok this instance.
	/// </summary>
	public static void Ok() {

		// The box is set to None before the handler runs. Dismiss then moves on to any queued
		// message.
		MessageBox.Show(String.Empty, MessageBoxTypes.None, AlertTypes.None);

		if (messageOk != null)

			messageOk();

		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);

		MessageBox.Dismiss();
	}

	/// <summary>
	/// Cancel this instance.
	/// </summary>
	public static void Cancel() {

		MessageBox.Show(String.Empty, MessageBoxTypes.None, AlertTypes.None);

		if (messageCancel != null)

			messageCancel();

		SoundManager.ins.PlayFromPool(AudioType.UI_BACK);

		MessageBox.Dismiss();
	}

	/// <summary>
	/// Btns the ok.
	/// </summary>
	public void BtnOk() {

		Ok();
	}

	/// <summary>
	/// Btns the cancel.
	/// </summary>
	public void BtnCancel() {

		Cancel();
	
	}

}

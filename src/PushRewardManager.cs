/*
 * Pays a currency reward when the Android plugin reports a received notification, and schedules
 * local notifications described in the inspector. The plugin event only sets a flag; a coroutine
 * started in Start checks it every quarter second, pays out and clears it, so several
 * notifications arriving between checks pay once.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Prime31;

public class PushRewardManager : SingletonScript<PushRewardManager> {

	[Serializable]
	public class Notification{
		/// <summary>
		/// Not read here; ScheduleLocalNotifications takes its delay as an argument.
		/// </summary>
		public int minutes;
		
		public string pushMessage;
		public string pushButtonName;
		
		public string title;
		public string subTitle;
		
		/// <summary>
		/// The key GetNotification matches; GetNotificationWithBody matches on pushMessage instead.
		/// </summary>
		public string identifier = "SAMPLE_NAME";
		public int turnOverMultiplier = 1;
		
		public GameObject callbackObject;
		public string callbackMessage;
	}
	
	public Notification[] notifications;
	
	public AudioCrumb giveRewardCrumb;

	bool gotNotification = false;
	
	void OnEnable()
	{
		EtceteraAndroidManager.notificationReceivedEvent += notificationReceivedEvent;
	}
	
	
	void OnDisable()
	{
		EtceteraAndroidManager.notificationReceivedEvent -= notificationReceivedEvent;
	}
	
	IEnumerator CheckForNotificationsHelper(){
		while(true){
			if(gotNotification)
			{
				OneDayReturnReward();
				gotNotification = false;
			}
			yield return new WaitForSeconds(0.25f);
		}
	}
	
	// Use this for initialization
	void Start () {		
		StartCoroutine(CheckForNotificationsHelper());
	}
	
	Notification GetNotification(string identifier)
	{
		var list = new List<Notification>(notifications);
		// First entry with that identifier, or null after logging.
		var notification = list.Find(a => a.identifier == identifier);
		if(notification == null)
		{
			Debug.Log ("Unable to find notification with id: " + identifier);
			return null;
		}
		return notification;
	}
	
	Notification GetNotificationWithBody(string body)
	{
		var list = new List<Notification>(notifications);
		var notification = list.Find(a => a.pushMessage == body);
		if(notification == null)
		{
			Debug.Log ("Unable to find notification with body: " + body);
			return null;
		}
		return notification;
	}
	
	public void CancelLocalNotifications()
	{
	}
	
	public void ScheduleLocalNotifications(string identifier, int minutes)
	{
		Notification n = GetNotification(identifier);
		if(n == null) return;
		
		// Minutes become seconds for the plugin: 1440 minutes schedules 86400 seconds ahead.
		// Title, subtitle and message come from the matched entry.
		EtceteraAndroid.scheduleNotification(minutes * 60, n.title, n.subTitle, n.pushMessage, string.Empty, -1);
	}


	public void CheckForLocalNotifications()
	{
		Debug.Log("checking for notificaitons");
		EtceteraAndroid.checkForNotifications();
	}
	
	void OneDayReturnReward()
	{
		// A fixed 10 per handled flag.
		CurrencyManager.i.Give(10);
	}

	void CloseDialogEvent(Dialog dialog){
		dialog.Close();
	}

	void notificationReceivedEvent(string s)
	{
		// Empty payloads set no flag.
		if(string.Empty == s) return;
		
		Debug.Log ("got notification " + s);

		gotNotification = true;
	}
}

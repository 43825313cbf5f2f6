/*
 * Records the players' animator motion and replays the end of the recording in slow motion.
 * StartRecording and StopRecording turn the animator recorder on or off for every player. Playback
 * runs a coroutine that moves all animators through up to the last four recorded seconds at 0.3
 * times speed, then stops playback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReplayManager : SingletonScript<ReplayManager>{
	private bool isRecording;
	public bool IsRecording {
		get {
			return isRecording;
		}
	}
	
	private bool isRecordingAvailable;
	public bool IsRecordingAvailable {
		get {
			return isRecordingAvailable;
		}
	}
	
	private bool playingBack;
	public bool PlayingBack {
		get {
			return playingBack;
		}
	}
	
	public void StartRecording(){
		// Calling this while already recording closes the current take first, which also marks it
		// as available.
		if(isRecording)
			StopRecording ();
		
		isRecording = true;
		foreach(Player p in SingletonScript<PlayerManager>.i.Players)
			p.playerAnimator.animator.StartRecording(0);
	}
	
	public void StopRecording(){
		if(!isRecording)
			return;
	
		isRecording = false;
		isRecordingAvailable = true;
		foreach(Player p in SingletonScript<PlayerManager>.i.Players)
			p.playerAnimator.animator.StopRecording();
	}
	
	public Coroutine Playback(){
		return StartCoroutine(PlaybackHelper());
	}		
	private IEnumerator PlaybackHelper(){
		List<Player> players = SingletonScript<PlayerManager>.i.Players;
		playingBack = true;
	
		// Starts 4 seconds before the main player's recorder stop time, clamped to its start time;
		// a take from 10 to 12 seconds plays from 10.
		float time = SingletonScript<PlayerManager>.i.MainPlayer.playerAnimator.animator.recorderStopTime - 4.0f;
		if(time < SingletonScript<PlayerManager>.i.MainPlayer.playerAnimator.animator.recorderStartTime)
			time = SingletonScript<PlayerManager>.i.MainPlayer.playerAnimator.animator.recorderStartTime;
	
		foreach(Player p in players){
			p.playerAnimator.animator.StartPlayback();
		}
		
		while(time < SingletonScript<PlayerManager>.i.MainPlayer.playerAnimator.animator.recorderStopTime){
			foreach(Player p in players){
				p.playerAnimator.animator.playbackTime = time;
			}
			// At 0.3 speed, four recorded seconds take about 13.3 seconds to play back.
			time += Time.deltaTime * 0.3f;
			yield return null;
		}
		
		yield return new WaitForSeconds(0.05f);
		
		foreach(Player p in players){
			p.playerAnimator.animator.StopPlayback();
		}
		playingBack = false;
	}
}

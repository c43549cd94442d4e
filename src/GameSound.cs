/*
 * Plays sound effects through a fixed pool of AudioSource channels that Awake creates and that the
 * static instance exposes. Each effect always uses the same channel index. A channel ignores new
 * requests until its last clip has had time to finish. The sound setting turns every channel on or
 * off, both at start and whenever it changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameSound:MonoBehaviour{
	public AudioClip sfx_swap2_long;
	public AudioClip sfx_swap2_medium;
	public AudioClip sfx_swap2_short;
	
	public AudioClip sfx_newglass_long;
	public AudioClip sfx_newglass_medium;
	public AudioClip sfx_newglass_short;
	
	public AudioClip sfx_swap3_long;
	public AudioClip sfx_swap3_short;

	public AudioClip sfx_swapball;
	public AudioClip sfx_glassdown;
	public AudioClip sfx_playwrong;
	public AudioClip sfx_found_youdidit;
	public AudioClip sfx_gameOver;
	public AudioClip sfx_backglass;

  public AudioClip sfx_leaveObject;
  public AudioClip sfx_arriveObject;
  public AudioClip sfx_ontap;

  /// <summary>
  /// One source per channel, index-aligned with untils.
  /// </summary>
  List<AudioSource> srcs;
  /// <summary>
  /// Kept so OnDestroy can unsubscribe the same delegate.
  /// </summary>
  System.Action<bool> onSound;

  /// <summary>
  /// Must be at least 6, since channel 5 is the highest index used; otherwise play indexes out of
  /// range.
  /// </summary>
  public int nchans;
  /// <summary>
  /// Time.time after which each channel is free again.
  /// </summary>
  public List<float> untils;

  public static GameSound instance;

  public void Awake() {
    instance = this;
    srcs = new List<AudioSource>();
    untils = new List<float>();
    for (var i=0; i<nchans; i++) {
      srcs.Add(gameObject.AddComponent<AudioSource>());
      untils.Add(0);
    }
    SettingsManager.settingsSound.onChange += onSound = delegate(bool b) {
      for (var i=0; i<nchans; i++) {
        srcs[i].enabled = b;
      }
    };
    // Applies the current setting at start, apart from the change handler.
    if (!SettingsManager.settingsSound.val) {
      for (var i=0; i<nchans; i++) {
        srcs[i].enabled = false;
      }
    }
  }

  void OnDestroy() {
    SettingsManager.settingsSound.onChange -= onSound;
  }

  /// <summary>
  /// Plays the longest variant shorter than time. With time 1.0, long 1.2 and medium 0.8, medium
  /// plays; otherwise short plays.
  /// </summary>
  public void swap2(float time) {
    if (sfx_swap2_long.length < time) {
      play(sfx_swap2_long, 0);
    } else
    if (sfx_swap2_medium.length < time) {
      play(sfx_swap2_medium, 0);
    } else {
      play(sfx_swap2_short, 0);
    }
  }

  public void newglass(float time) {
    if (sfx_newglass_long.length < time) {
      play(sfx_newglass_long, 0);
    } else
    if (sfx_newglass_medium.length < time) {
      play(sfx_newglass_medium, 0);
    } else {
      play(sfx_newglass_short, 0);
    }
  }

  public void swap3(float time) {
    if (sfx_swap3_long.length < time) {
      play(sfx_swap3_long, 0);
    } else {
      play(sfx_swap3_short, 0);
    }
  }

  public void swapball() {
    play(sfx_swapball, 0);
  }

  public void glassdown() {
    play(sfx_glassdown, 5);
  }

  public void playwrong() {
    play(sfx_playwrong, 3);
  }

  public void found_youdidit() {
    play(sfx_found_youdidit, 3);
  }

  public void backglass() {
    play(sfx_backglass, 4);
  }

  public void gameOver() {
    play(sfx_gameOver, 3);
  }

  public void leaveObject() {
    play(sfx_leaveObject, 2);
  }

  public void arriveObject() {
    play(sfx_arriveObject, 1);
  }

  public void ontap() {
    play(sfx_ontap, 1);
  }

  void play(AudioClip c, int n) {
    // A disabled or busy channel drops the request. For example, a 0.5s clip started at time 10
    // blocks its channel until after 10.5.
    if (srcs[n].enabled && Time.time > untils[n]) {
      untils[n] = Time.time + c.length;
      srcs[n].clip = c;
      srcs[n].loop = false;
      srcs[n].Play();
    }
  }

  /// <summary>
  /// True once channel 0, used by the swap and new-glass sounds, is idle.
  /// </summary>
  public bool ready {
    get {
      return Time.time > untils[0];
    }
  }
}

/*
 * Counts calls in PlayerPrefs and raises showAsk4Rate on every modulo-th call unless the opt-out
 * checkbox was ticked. The first prompt hides the never option, and later counts show it with the
 * box cleared.
 */
using UnityEngine;

public class ask4rate : MonoBehaviour {
	private static ask4rate instance_;
	public static ask4rate instance {get{return instance_;}}
	public System.Action showAsk4Rate = () => {};
	public System.Action hideAsk4Rate = () => {};
	void Awake () {
		instance_ = this;
	}
	public int modulo = 10;
	public string pref = "nask4rate";
	public GameObject never;
	public GameObject checkbox;
	
	public void count(){
		int a = PlayerPrefs.GetInt(pref);
		a++;
		PlayerPrefs.SetInt(pref, a);
		PlayerPrefs.Save();
		
		if(PlayerPrefs.GetInt(pref+"_checkbox")!=1)
			{if(a % modulo == 0){
			showAsk4Rate();
					}
			// With modulo 10, a count of 10 prompts and hides never, while 20 prompts and shows
			// never.
			if(a == modulo){
				never.SetActive(false);
			} else {
		never.SetActive(true);
		checkbox.SetActive(false);
			}}
	}
	
	public void OnYes(){
		PluginScript.Instance.rate();
		hideAsk4Rate();
	}
	public void OnNo(){
		hideAsk4Rate();
	}
	public void OnCheckBox(){
		checkbox.SetActive(!checkbox.activeSelf);
		PlayerPrefs.SetInt(pref+"_checkbox", checkbox.activeSelf ? 1:2);
		PlayerPrefs.Save();
	}
	
	
}

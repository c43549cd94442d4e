/*
 * Reference-counts a banner slot and a square slot, so nested show and hide calls reach the plugin
 * only when visibility changes. The static Ad fields resolve plugin indices on first use of the
 * class, so PluginScript.Instance must already exist.
 */
using UnityEngine;

public class AdsManager : MonoBehaviour{
	static Ad banner= new Ad(PluginProps.AdUserType.BANNER);
	static Ad square= new Ad(PluginProps.AdUserType.SQUARE);
	
	public static void showBanner(){
		banner.incr(1);
	}
	public static void hideBanner(){
		banner.incr(-1);
	}

	public static void showSquare(){
		square.incr(1);
	}
	public static void hideSquare(){
		square.incr(-1);
	}

	class Ad{
		public int id;
		public int refcount;

		public Ad(PluginProps.AdUserType ty){
			// Takes the index of the last listAds entry of the matching type; with no match, id
			// stays 0.
			int index=0;
			foreach(var ad in PluginScript.Instance.listAds){
				if(ad.type==ty){
					id=index;
				}
				index++;
			}
		}

		public void incr(int i){
			// With Noads set to 1, each call hides the slot and leaves the count untouched.
			if(PlayerPrefs.GetInt("Noads")==1){
				Debug.Log("Noads ad "+id);
				PluginScript.Instance.hidePub(id);
				return;
			}
			refcount+= i;
			Debug.Log("ad "+id+" ref : "+refcount);

			// The plugin only hears transitions: show on going up to 1, hide at 0; an extra hide
			// clamps back to 0.
			if(refcount==0){
				PluginScript.Instance.hidePub(id);
			}else if(refcount==1 && i>0){
				PluginScript.Instance.showPub(id);
			}else if(refcount<0){
				refcount=0;
			}
		}

	}
}

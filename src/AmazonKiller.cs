using UnityEngine;

public class AmazonKiller : MonoBehaviour{

	public bool fakeAmazon;

	void Awake(){
		#if UNITY_5
		var isAmazon=AndroidPlugin.Core.IsAmazon();
		#else
		var isAmazon=fakeAmazon;
		#endif
		if(isAmazon)
			Destroy(gameObject);
		else
			Destroy(this);
	}
}

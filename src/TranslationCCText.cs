/*
 * Translates NGUI labels under this object. In the editor, toUpdate collects every UILabel with
 * its current text as the key, and toCheck logs keys that have no translation. In play mode, the
 * first Update writes translated text to each label and disables the component.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode ()] 
public class TranslationCCText : MonoBehaviour {

	[System.Serializable]
	public class LblToTranslate{
		public string content;
		public UILabel lbl;
		public bool capitalize;
		public bool uppercase;

		public LblToTranslate( UILabel l ){
			lbl = l;
			content = l.text;
		}
	}

	public List<LblToTranslate> labels;

	void firstUpdate(){
		if( Application.isPlaying ) {
			foreach( var a in labels ){
				string k = TextManager.translate[a.content];
				if( a.uppercase )k= k.ToUpper();
				// This runs after uppercase, so with both flags set the text stays fully
				// uppercase. With capitalize alone, 'hello' becomes 'Hello'; the length check
				// skips empty strings.
				if( a.capitalize && k.Length >= 1 )k = k.ToUpper().Substring(0,1) + k.Substring( 1 );
				a.lbl.text = k;
			}
			enabled = false;
		}
	}

	public bool toUpdate;
	public bool toCheck;
	/// <summary>
	/// Depth-first: appends t's own label before those of its children.
	/// </summary>
	void findAllLabels (Transform t){
		UILabel l = t.GetComponent<UILabel> ();
		if (l != null) {
			labels.Add (new LblToTranslate (l));
		}
		for (int i = 0; i < t.childCount ;i ++) {
			findAllLabels( t.GetChild (i) );
		}
	}

	void Update(){
		firstUpdate ();
		if (toUpdate) {
			toUpdate = false;
			labels = new List<LblToTranslate>();
			findAllLabels( transform);
		}
		if (toCheck) {
			toCheck = false;
			foreach( var lbl in labels ){
				if( !TextManager.translate.hasKey( lbl.content ) ){
					Debug.Log ("no translation for " + lbl.content );
				}
			}
		}
	}
}

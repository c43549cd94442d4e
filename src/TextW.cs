/*
 * For ten frames after Start, and again whenever the grandparent's local scale or position
 * changes, re-anchors the UILabel. It reassigns the label's own text to force its height-resizing
 * layout to rebuild.
 */
using UnityEngine;

[ExecuteInEditMode ()] 
public class TextW : MonoBehaviour {

	int fst;
	Vector3 exscale;
	Vector3 extr;
	// Use this for initialization
	void Start () {
		fst = 10;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 scale = transform.parent.parent.localScale;
		Vector3 pos = transform.parent.parent.localPosition;
		if( scale != exscale || pos != extr ){
			fst = 10;
			extr = pos;
			exscale = scale;
		}
		if (fst <= 0)return;
		fst -- ;

		UILabel l = GetComponent<UILabel> ();
		l.UpdateAnchors ();

		l.overflowMethod = UILabel.Overflow.ResizeHeight;
		string a = l.text;
		l.text = "";
		l.text = a;
	}
}

/*
 * Static helpers that pick the object under a released Fire1 click, destroy all children of an
 * object, and guess from screen size whether the device is a tablet.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
namespace ELLEDEX
{
	public class Common
	{
		//Mousetap
		public static GameObject GetClickedItem(Camera camera)
		{
			if(Input.GetButtonUp("Fire1"))
			{
				if(!camera.gameObject.activeSelf)
					return null;
				Vector3 mouseClickpos = Input.mousePosition;
				
				// Positions outside this camera's pixel rectangle return null, so a camera only
				// picks within its own viewport.
				bool isInsideViewPort = camera.pixelRect.Contains(mouseClickpos);
				
				if(!isInsideViewPort)
					return null;
				
				RaycastHit hit;
				
				Ray ray = camera.ScreenPointToRay(mouseClickpos);

				if(Physics.Raycast(ray,out hit))
				{
					
					return hit.collider.gameObject;
				}
				return null;
			}
			else return null; 
		}

		// killGameObjectChildren
		public static void killGameObjectChildren(GameObject parent)
		{
			// Children are collected first and destroyed afterwards, so no destroy call runs while
			// the transform is being enumerated.
			List<GameObject> children = new List<GameObject>();
			
			foreach(Transform child in parent.transform)
			{
				children.Add(child.gameObject);
			}
			
			children.ForEach(child => GameObject.Destroy(child));
		}

		public static bool isTablet(){
			try{
				// An unknown density reads 0, which gives no size: not a tablet.
				if (Screen.dpi == 0) return false;
				float h = Screen.height / Screen.dpi;
				float w = Screen.width / Screen.dpi;
				// Diagonal in inches: 1920 by 1200 at 320 dpi gives 6 by 3.75, about 7.1, so a
				// tablet.
				double diag = Mathf.Sqrt (h * h + w * w);
				return diag >= 6;

			}catch(Exception){
				return false;
			}
		}
	}
}

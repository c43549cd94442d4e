/*
 * Ad placement enums. AdPos values are single bits, and each AdUserPos is an OR of them: TOPLEFT 3
 * is LEFT 1 plus TOP 2, and BOTTOM 40 is BOTTOM 8 plus CENTER_HORIZONTAL 32.
 */
using UnityEngine;
using Vexe.Runtime.Types;
using System.Collections.Generic;// Use lists to clean scripts

namespace PluginProps
{
	[System.Serializable]
	
	public enum AdPos{LEFT=1, TOP=2, RIGHT=4 , BOTTOM=8,  CENTER_VERTICAL=16 ,CENTER_HORIZONTAL=32 , CENTER=64}
	public enum AdType{BANNER=1 , SQUARE=2 , LEADERBOARD=3 , LARGEBANNER=4 , SMARTBANNER=5 }
	public enum AdUserPos{TOPLEFT=3, TOP=34, TOPRIGHT=6, LEFT=17, CENTER=48, RIGHT=20, BOTTOMLEFT=9, BOTTOM=40, BOTTOMRIGHT=12}
	public enum AdUserType{BANNER=1 , SQUARE=2}

	[System.Serializable]
	public class ADController{
		public AdUserType type;
	}
}

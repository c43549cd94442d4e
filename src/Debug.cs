/*
 * Defines a global-namespace Debug class with the same method shapes as Unity's logging and line
 * drawing, but every body is empty. Files that import UnityEngine and call Debug resolve to this
 * class, so those calls do nothing.
 */
using UnityEngine;

public class Debug
{

	public static void LogWarning (object message, Object context){
	}
	public static void LogWarning (object message){
	}
	public static void LogError (object message, Object context){
	}
	public static void LogError (object message){
	}
	public static void Log (object message, Object context){
	}
	public static void Log (object message){
	}
	public static void LogException (System.Exception exception){
	}
	public static void LogException (System.Exception exception, Object context){
	}
	public static void DrawLine (Vector3 start, Vector3 end, Color color){
	}
}

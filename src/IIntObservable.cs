/*
 * Contract for a readable int that accepts observers taking an int.
 */
using UnityEngine;


public interface IIntObservable
{
	int Get ();
	void addObserver(System.Action<int> act);
}

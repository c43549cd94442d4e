/*
 * Purchase and restore outcomes, numbered 0 through 7 in declaration order.
 */
using UnityEngine;

namespace PluginProps
{
	public enum InAppType{
		InAppNoPayment,
		InAppNoWantToBuy,
		InAppWantToBuy,
		InAppFailed,
		InAppRestored,InAppRestoredFailed,//info
		InAppBuyed,InAppRefound
	}
}

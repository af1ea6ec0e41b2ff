using quaremex.logic;
using RSG;
using UnityEngine;

namespace quaremex.promise{
	///////////////////////////////////////////////////////////////////////////////////////
	public delegate IPromise delegatePromise();

}

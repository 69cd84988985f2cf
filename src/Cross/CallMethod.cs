// Own code of the in-house framework (Cross.CallMethod): the game's CallMethod (a target object and a method name sent by SendMessage), built with two arguments and run with Call().
using UnityEngine;

namespace Cross {
	/// <summary>
	/// The same message as the global CallMethod; Call() sends it.
	/// </summary>
	[System.Serializable]
	public class CallMethod : global::CallMethod {
		public CallMethod() {
		}

		public CallMethod(GameObject target, string methodName) : base(target, methodName, null) {
		}

		/// <summary>
		/// Sends methodName to target (with stringParam when it is set); a null target does nothing.
		/// </summary>
		public void Call() {
			Send();
		}
	}
}

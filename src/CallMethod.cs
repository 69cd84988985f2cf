/*
 * A serializable target, method name and string argument that fire a Unity SendMessage. Send()
 * reuses the stored argument, and a null target or missing receiver makes the call do nothing.
 */
using UnityEngine;

[System.Serializable]
public class CallMethod {
    public GameObject target;
    public string methodName;
    public string stringParam;

    public CallMethod() {

    }

    public CallMethod(GameObject target, string methodName, string stringParam) {
        this.target = target;
        this.methodName = methodName;
        this.stringParam = stringParam;
    }

    public void Send() {
        Send(stringParam);
    }

    public void Send(string stringParam) {
        if (target != null) {
            target.SendMessage(methodName, stringParam, SendMessageOptions.DontRequireReceiver);
        }
    }
}

/*
 * Forwards this object's trigger enter, stay and exit events, under the same message names, to the
 * GameObject given to SetUp. Until SetUp gets a non-null object, the events are ignored.
 */
using UnityEngine;

public class Trigger : MonoBehaviour
{
    private GameObject mCallback;

    public void SetUp(GameObject iCallback)
    {
        this.mCallback = iCallback;
    }

    private void OnTriggerEnter(Collider iCollider)
    {
        if (this.mCallback != null)
        {
            // With DontRequireReceiver, a callback object that has no matching handler causes no
            // error, so it can handle just the events it needs.
            this.mCallback.SendMessage("OnTriggerEnter", iCollider, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void OnTriggerStay(Collider iCollider)
    {
        if (this.mCallback != null)
        {
            this.mCallback.SendMessage("OnTriggerStay", iCollider, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void OnTriggerExit(Collider iCollider)
    {
        if (this.mCallback != null)
        {
            this.mCallback.SendMessage("OnTriggerExit", iCollider, SendMessageOptions.DontRequireReceiver);
        }
    }
}

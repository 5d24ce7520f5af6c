/*
 * Keeps this GameObject's active state the opposite of the tracked object's activeSelf. It applies
 * the rule once in Start and again every frame in Update.
 */
using UnityEngine;

public class ObjectActivityStateInverter : MonoBehaviour
{
    //**Public vars will be seen in Editor UI */
    public GameObject sourceObjectToTrack;

    void Start()
    {
        if (null != sourceObjectToTrack)
        {
            // Only matching states are changed: both active deactivates this object, and both
            // inactive activates it.
            if ((sourceObjectToTrack.activeSelf && gameObject.activeSelf))
            {
                gameObject.SetActive(false);
            }
            else if ((sourceObjectToTrack.activeSelf == false && gameObject.activeSelf == false))
            {
                gameObject.SetActive(true);
            }

        }
    }

    /// <summary>
    /// Repeats Start's check each frame so later changes to the source are followed.
    /// </summary>
    void Update()
    {
        if (null != sourceObjectToTrack)
        {
            if ((sourceObjectToTrack.activeSelf && gameObject.activeSelf))
            {
                gameObject.SetActive(false);
            }
            else if ((sourceObjectToTrack.activeSelf == false && gameObject.activeSelf == false))
            {
                gameObject.SetActive(true);
            }

        }
    }
}

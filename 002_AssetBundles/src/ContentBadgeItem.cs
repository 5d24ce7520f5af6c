/*
 * A Unity component that exposes one Image field, assignable in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContentBadgeItem : MonoBehaviour
{
    public Image imageThumb;
}

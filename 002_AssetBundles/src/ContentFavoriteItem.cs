/*
 * A MonoBehaviour that exposes one public Image reference and has no behavior.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ContentFavoriteItem : MonoBehaviour
{
    public Image imageThumb;
}

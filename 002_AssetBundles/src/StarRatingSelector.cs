/*
 * Shows a five-star rating on UI images and keeps the chosen rating in a static field shared by
 * every instance. Each Select method stores its count, activates the matching animation object,
 * and sets that many stars to the filled sprite and the rest to the empty one. OnDisable clears
 * the visuals but keeps the stored number, so OnEnable can replay it when remembering is turned
 * on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class StarRatingSelector : MonoBehaviour
{
    /// <summary>
    /// OnEnable redraws stars only for values 1 to 5; 0 or any other value leaves them empty.
    /// </summary>
    public static int lastRating;
    public Image star1, star2, star3, star4, star5;
    public Image star1anim, star2anim, star3anim, star4anim, star5anim;
    /// <summary>
    /// Index 0 is the empty star and index 1 the filled one, so at least two sprites are needed.
    /// </summary>
    public List<Sprite> starSprites;
    private static bool rememberRating;
    /// <summary>
    /// Only resets the number; the star images are left as they are.
    /// </summary>
    public static void SelectNoStars() => lastRating = 0;
    public void SelectOneStar() { lastRating = 1; star1anim.gameObject.SetActive(true); star1.sprite = starSprites[1]; star2.sprite = starSprites[0]; star3.sprite = starSprites[0]; star4.sprite = starSprites[0]; star5.sprite = starSprites[0]; }
    public void SelectFourStars() { lastRating = 4; star4anim.gameObject.SetActive(true); star1.sprite = starSprites[1]; star2.sprite = starSprites[1]; star3.sprite = starSprites[1]; star4.sprite = starSprites[1]; star5.sprite = starSprites[0]; }
    /// <summary>
    /// Example: with remembering on and lastRating 3, enabling calls SelectThreeStars, which fills
    /// stars one to three.
    /// </summary>
    void OnEnable() { if (!rememberRating) { lastRating = 0; return; } if (lastRating == 1) { SelectOneStar(); return; } if (lastRating == 2) { SelectTwoStars(); return; } if (lastRating == 3) { SelectThreeStars(); return; } if (lastRating == 4) { SelectFourStars(); return; } if (lastRating == 5) { SelectFiveStars(); return; } }
    public void SelectTwoStars() { lastRating = 2; star2anim.gameObject.SetActive(true); star1.sprite = starSprites[1]; star2.sprite = starSprites[1]; star3.sprite = starSprites[0]; star4.sprite = starSprites[0]; star5.sprite = starSprites[0]; }
    public void SelectFiveStars() { lastRating = 5; star5anim.gameObject.SetActive(true); star1.sprite = starSprites[1]; star2.sprite = starSprites[1]; star3.sprite = starSprites[1]; star4.sprite = starSprites[1]; star5.sprite = starSprites[1]; }
    public void SelectThreeStars() { lastRating = 3; star3anim.gameObject.SetActive(true); star1.sprite = starSprites[1]; star2.sprite = starSprites[1]; star3.sprite = starSprites[1]; star4.sprite = starSprites[0]; star5.sprite = starSprites[0]; }
    public static void RememberLastRating(bool remember) => rememberRating = remember;
    void OnDisable() { star1anim.gameObject.SetActive(false); star2anim.gameObject.SetActive(false); star3anim.gameObject.SetActive(false); star4anim.gameObject.SetActive(false); star5anim.gameObject.SetActive(false); star1.sprite = starSprites[0]; star2.sprite = starSprites[0]; star3.sprite = starSprites[0]; star4.sprite = starSprites[0]; star5.sprite = starSprites[0]; }
    void Start() { }
}

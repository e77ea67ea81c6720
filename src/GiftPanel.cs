/*
 * Binds two animation-event names to handlers: one plays the gift sound, the other calls
 * AnEndCallback when set and then destroys this GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftPanel : MonoBehaviour
{
    public ED_Void AnEndCallback;

    private void Start()
    {
        UGUIAnimationEvent mEvent = gameObject.GetComponent<UGUIAnimationEvent>();
        mEvent.SetCallBackEvent("AnimationEndDestroy", AnimationEndDestroy);
        mEvent.SetCallBackEvent("PlayGiftSound", PlayGiftSound);
    }

    private void PlayGiftSound()
    {
        Common.PlaySoundEffect("SFX:gift");
    }

    private void AnimationEndDestroy()
    {
        if (AnEndCallback != null)
        {
            AnEndCallback();
        }
        Destroy(gameObject);
    }
}

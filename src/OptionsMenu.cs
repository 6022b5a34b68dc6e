/*
 * Settings screen whose buttons flip the global sound and vibration flags, save them through
 * Rennotra.Prefs and redraw the checkmarks, and pass purchase, restore and privacy requests on.
 * Refresh re-reads every flag whenever the menu opens or a toggle changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenu : MenuScreen
{
    [Header("Options menu")]
    public Button soundButton;
    public Button vibrationButton;

    public GameObject soundCheckmark;
    public GameObject vibrationCheckmark;

    public Button removeAdsButton;

    public GameObject _haptic_button_holder;

    public Sprite removeads_sprite_purchased, removeads_sprite_not_purchased;

    public override void Awake()
    {
        base.Awake();
        // Registers this instance in The so other code can reach the menu.
        The.optionsMenu = this;
    }

    public override void Open(bool useAnimation = true, bool setPreviousMenu = true)
    {
        base.Open(useAnimation, setPreviousMenu);
        Refresh();
    }

    public void ToggleSound()
    {
        Audio.enabled = !Audio.enabled;
        Refresh();
        Rennotra.Prefs.SaveGameSettings();
    }

    public void ToggleVibration()
    {
        Vibration.isEnabled = !Vibration.isEnabled;
        Refresh();
        Rennotra.Prefs.SaveGameSettings();
        Vibration.Vibrate();
    }

    public void RestorePurchasesButton()
    {
        The.purchaser.RestorePurchases();
    }

    public void PrivacyButton()
    {
        SayKit.revokeGdprConsent();
    }

    public void NoAdsButton()
    {
        The.purchaser.BuyRemoveAds();
    }

    public void Refresh()
    {
        if (!Vibration.CanTaptic())
        {
            // Once hidden on a device without Taptic support, the haptic row is never shown again
            // by this method.
            _haptic_button_holder.SetActive(false);
        }

        soundCheckmark.SetActive(Audio.enabled);
        vibrationCheckmark.SetActive(Vibration.isEnabled);

        // After the no-ads purchase the button switches to its purchased sprite and stops taking
        // clicks; otherwise it stays clickable.
        bool purchased = Var.isNoAdsPurchased();

        if (purchased)
        {
            removeAdsButton.image.sprite = removeads_sprite_purchased;
            removeAdsButton.interactable = false;
        }
        else
        {
            removeAdsButton.image.sprite = removeads_sprite_not_purchased;
            removeAdsButton.interactable = true;
        }
    }
}

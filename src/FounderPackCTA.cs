/*
 * Grants the founder pack's contents when a SlideMenu sits on the same object and the pack is
 * already recorded as acquired. ActivateFounderpack walks the license tree through ActivateLicense
 * and saves item progress only if something was granted.
 */
using UnityEngine;

public class FounderPackCTA : MonoBehaviour
{
    public License FounderPack;
    public bool AttachToSlide;
    public SlideMenu menu;
    public int slideIndex;

    private MenuSlide slide;
    private bool itemGiven;

    private void Start ()
    {
        menu = GetComponent<SlideMenu>();

        if (menu == null)
        {
            return;
        }

        slide = menu.menuSlides[slideIndex];
        
        if (PlayerProgress.IsAcquired(FounderPack.Hash))
        {
            ActivateFounderpack();
        }
    }

    private void InitiateBuy ()
    {
        ToggleSlide(false);
        ActivateFounderpack();
    }

    private void ToggleSlide (bool active)
    {
    }

    private void ActivateFounderpack ()
    {
        itemGiven = false;
        ActivateLicense (FounderPack, 1, false);

        if (itemGiven)
        {
            PlayerProgress.SaveSettings(true, PlayerProgress.ProgressArea.Items);
        }
    }

    /// <summary>
    /// Consumables (MaxCount above 1) add count on each call unless the parent license was already
    /// bought; other licenses are set only if not yet acquired. wasBought is read before granting
    /// and passed down, so the consumable sub-items of an owned pack are skipped.
    /// </summary>
    private void ActivateLicense (License license, int count, bool prevWasBought)
    {
        bool isConsumable  = license.MaxCount > 1;
        bool wasBought = PlayerProgress.IsAcquired(license.Hash);
        
        if (isConsumable && prevWasBought)
        {
            // Skip if consumable and this is already bought
            return;
        }

        if (isConsumable)
        {
            PlayerProgress.AddConsumable(license.Hash, count);
            itemGiven = true;
        }
        else if (!isConsumable && !wasBought)
        {
            PlayerProgress.SetAcquired(license.Hash, count);
            itemGiven = true;
        }


        foreach (var item in license.SubLicenses) 
        {
            ActivateLicense (item.License, item.Count, wasBought);
        }
    }
}

/*
 * Turns one slide of a slide menu into a Facebook login/logout toggle. Awake reroutes the slide's
 * click to a signal handled by OnFBClick, which opens the login screen or logs out. Update keeps
 * the slide texture in step with the login state and the rewards state, refreshing the menu when
 * it swaps.
 */
using UnityEngine;

public class LoginSlide : MonoBehaviour {
    
    public SlideMenu menu;
    public int slideIndex;
    
    private MenuSlide slide;
    
    
    public UITexture LoginTexture;
    public UITexture LogoutTexture;
    public UITexture LoginTextureRewards;
    public UITexture LogoutTextureRewards;
    private bool lastTest = false;
    
    public FacebookScreen fbLogin;
    
    private void Awake()
    {
        // The serialized menu is replaced by the SlideMenu on this object.
        menu = GetComponent<SlideMenu>();
        slide = menu.menuSlides[slideIndex];
        slide.onClick.onClick = OnMenuSlideClickEvent.Signal;
        EventSender.AddListener(slide.onClick.signal, EventListener.CreateListener(gameObject, "OnFBClick"));
    }
    
    private void OnFBClick()
    {
        if (!FB.IsLoggedIn)
        {
            ShowFacebookLogin();
        }
        else
        {
            fbLogin.DoLogout();
        }
    }
    
    private void ShowFacebookLogin()
    {
        menu.SetActive(false, true);
        fbLogin.SetStart(true);
        fbLogin.SetActive(true, true);
    }
    
    
    private void SetLoginSlideTexture(bool login)
    {
        slide = menu.menuSlides[slideIndex];
        slide.texture = login ? GetLogoutTexture() : GetLoginTexture();
        menu.UpdateAvailableSlides(true);
    }
    
    
    /// <summary>
    /// Returns the plain texture when HasFacebookLikesRewards is true and the Rewards variant
    /// otherwise; GetLogoutTexture follows the same rule.
    /// </summary>
    private UITexture GetLoginTexture()
    {
        
        if (RewardsHandling.Instance.HasFacebookLikesRewards())
        {
            return LoginTexture;
        }
        else
        {
            return LoginTextureRewards;
        }
    }
    
    private UITexture GetLogoutTexture()
    {
        if (RewardsHandling.Instance.HasFacebookLikesRewards())
        {
            return LogoutTexture;
        }
        else
        {
            return LogoutTextureRewards;
        }
    }
    
    /// <summary>
    /// Comparing against the wanted texture each frame means a change in either the login state or
    /// the rewards state triggers one swap.
    /// </summary>
    private void Update()
    {
        if (FB.IsLoggedIn)
        {
            if (slide.texture != GetLogoutTexture())
            {
                SetLoginSlideTexture(true);
                
            }
        }
        else
        {
            if (slide.texture != GetLoginTexture())
            {
                SetLoginSlideTexture(false);
            }
            lastTest = false;
        }
    }
}

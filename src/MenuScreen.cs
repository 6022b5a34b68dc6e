/*
 * Opens and closes UI panels that share static state. SetupMenuScreens collects every MenuScreen
 * under a parent, including inactive ones, and deactivates them; the static Open, Close and lookup
 * methods search that array, so it must run first. Opening activates the screen, selects its
 * default control, plays its sound, fires the animator's Open trigger and, with autoOrder, records
 * the previous currentMenu so Back can return to it. Closing with animation fires Close and
 * deactivates the object after closeDuration, unless the screen was reopened in the meantime.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent (typeof(RectTransform))]
public class MenuScreen : MonoBehaviour 
{
    public enum Action { none, open, close };

    public bool autoOpen;
    public bool closePreviousMenu = true;
    public bool autoOrder = true;
    public bool resetAlphaOnOpen = true;
    public float closeDuration = 0.24f;

    [Header("Contents")]
	public Text title;
	public Text description;

    [Header("Navigation")]
    public Selectable defaultSelectable;
    public MenuScreen previousMenu;

    [Header("Animation")]
    public Animator anim;

    [Header("Audio")]
    public AudioClip openSound;
    public AudioClip closeSound;

    internal bool open;
    internal CanvasGroup canvasGroup;

    /// <summary>
    /// activeScreen is set on every open and cleared on every close; currentMenu changes only
    /// through autoOrder opens and TestWhipeCurrentMenu.
    /// </summary>
    public static MenuScreen activeScreen;
    public static MenuScreen currentMenu;
    public static MenuScreen[] screens;


    public virtual void Awake()
    {
        FindComponents();
    }

    public virtual void Start()
    {
        if (autoOpen)
        {
            Open(true, true);
        }
    }

    void FindComponents()
    {
        if (!anim)
        {
            anim = GetComponent<Animator>();
        }
        if (!canvasGroup)
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }
    }

    public virtual void Confirm()
    {

    }

    public virtual void Cancel()
    {

    }

    public void SetCurrent()
    {
        activeScreen = this;
    }

    public virtual void SetCurrent(string menuName)
    {
        activeScreen = GetByName(menuName);
    }

    public virtual void SetCurrent(MenuScreen targetMenu)
    {
        activeScreen = targetMenu;
    }

    public virtual void Open(bool useAnimation = true, bool setPreviousMenu = true)
    {
        // Opening a screen that is already open does nothing.
        if (open)
            return;

        gameObject.SetActive(true);
        open = true;

        activeScreen = this;
        if (defaultSelectable)
        {
            defaultSelectable.Select();
        }

        if (openSound)
        {
            Audio.PlayClip(openSound, 1);
        }

        FindComponents();

        if (canvasGroup && resetAlphaOnOpen)
        {
            // Starts the CanvasGroup fully transparent.
            canvasGroup.alpha = 0;
        }

        // animation
        if (useAnimation && anim)
        {
            anim.SetTrigger("Open");
        }

        if (autoOrder)
        {
            if (setPreviousMenu)
                previousMenu = currentMenu;
            currentMenu = this;
        }
    }

    public virtual void Close(bool useAnimation = true)
    {
        // Does nothing unless the screen is open and active in the hierarchy.
        if (!open || !gameObject.activeInHierarchy)
            return;

        open = false;
        activeScreen = null;

        if (closeSound)
        {
            Audio.PlayClip(closeSound, 1);
        }

        // animation
        if (useAnimation && anim)
        {
            anim.SetTrigger("Close");
            StartCoroutine(ClosingCoroutine());
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    IEnumerator ClosingCoroutine()
    {
        var t = 0f;
        // Uses unscaled time, so closing finishes even when timeScale is 0. If the screen is
        // reopened, the loop ends early and SetActive(open) leaves it active.
        while (t < closeDuration && !open)
        {
            t += Time.unscaledDeltaTime;
            yield return null;
        }
        gameObject.SetActive(open);
    }

    public virtual void Back()
    {
        Close();
        if (previousMenu)
            previousMenu.Open(true, false);
    }

	public static void SetupMenuScreens(Transform menuParent)
	{
        screens = menuParent.GetComponentsInChildren<MenuScreen>(true);
        foreach (var screen in screens)
        {
        	screen.gameObject.SetActive(false);
        }
	}

	public static MenuScreen Open (string targetMenuName, bool useAnimation = true)
	{
        var screen = GetByName(targetMenuName);
        if (screen)
        {
            return Open(screen, useAnimation);
        }
        else
            Debug.LogError("Can't find menu screen " + targetMenuName);
        return null;
	}

	public static MenuScreen Open (MenuScreen targetMenu, bool useAnimation = true)
	{
        // Returns null when the target is already the current, open menu.
        if (currentMenu == targetMenu && targetMenu.open)
            return null;

        if (targetMenu.closePreviousMenu)
        {
            foreach (var screen in screens)
            {
                if (screen != targetMenu && screen.open)
                    screen.Close(true);
            }
        }

        // The target opens only if it is in the screens array.
        foreach (var screen in screens)
        {
            if (screen == targetMenu)
            {
                screen.Open(useAnimation, true);
            }
        }

        return targetMenu;
	}

	public static void OpenPrevious ()
	{
		if (!currentMenu)
			return;

        currentMenu.Back();
	}

	public static void Close (string targetMenuName, bool whipeCurrentMenu = false, bool useAnimation = true)
	{
		TestWhipeCurrentMenu(whipeCurrentMenu);

		foreach (var screen in screens){
			if (screen.gameObject.name == targetMenuName){
				screen.Close(useAnimation);
				break;
			}
		}
	}

	public static void Close (MenuScreen targetMenu, bool whipeCurrentMenu = false, bool useAnimation = true)
	{
		TestWhipeCurrentMenu(whipeCurrentMenu);

		foreach (var screen in screens){
			if (screen == targetMenu){
				screen.Close(useAnimation);
				break;
			}
		}
	}

	public static void CloseAll(bool whipeCurrentMenu = false, bool useAnimation = true)
	{
		TestWhipeCurrentMenu(whipeCurrentMenu);

        foreach (var screen in screens)
        {
            screen.Close(useAnimation);
        }
	}

	public static void TestWhipeCurrentMenu(bool whipeCurrentMenu)
	{
		// Clears currentMenu whenever it has a previousMenu, and also whenever asked.
		if (currentMenu && currentMenu.previousMenu)
			currentMenu = null;
	
		if (whipeCurrentMenu)
			currentMenu = null;
	}

	public static MenuScreen GetByName (string targetName)
	{
		foreach (var screen in screens){
			if (screen.gameObject.name == targetName){
				return screen;
			}
		}
		return null;
	}

    public static bool IsOpen(string targetMenuName)
    {
        // The lookup by name returns null when no screen matches.
        return GetByName(targetMenuName).open;
    }
}

/*
 * Runs the garage menu. It sorts the player's cars into owned rarity groups and locked cars, then
 * builds a scrolling pool of cards and a top row of four selection slots. SelectCard lifts a
 * floating copy of a card (tempCard) over a fading backdrop. DeselectCard flies that copy back,
 * and ChangeSelectedCards drops it into a slot and rebuilds both rows. The shared fading flag
 * works as an input lock: these coroutines act only while it is false and hold it while they
 * animate. The car that ends LuckyWheel.lastCars gets a highlight, or a guided tutorial pick when
 * it is a first copy and a slot is free.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Garage : MenuScreen {

    public CarListObject carObjectTemplate;
    public GameObject[] carListTitles;
    public Transform[] carListParents;
    public Transform selectedCarParent;
    public Transform clickedCardTarget;
    public CanvasGroup unlockedGradient;
    [Header("Garage")]
    public Color highlightColor = Color.red;
    public static bool needsGarage = false;
    public Image selectFadeBG;
    public GameObject bottomLine;

    /// <summary>
    /// Buckets refilled by SortCars; PopupateCarList adds them to the pool in the order legendary,
    /// epic, rare, common, then locked.
    /// </summary>
    List<VehicleSkin> commonCars = new List<VehicleSkin>();
    List<VehicleSkin> rareCars = new List<VehicleSkin>();
    List<VehicleSkin> epicCars = new List<VehicleSkin>();
    List<VehicleSkin> legendaryCars = new List<VehicleSkin>();
    List<VehicleSkin> lockedCars = new List<VehicleSkin>();
    /// <summary>
    /// Every live card, pool and top row alike; AddCar appends to it, and SetSelectedCars removes
    /// the top-row cards it destroys.
    /// </summary>
    List<CarListObject> carListObjects;
    /// <summary>
    /// The four top-row slot cards, in slot order; an empty slot is a card whose data is null.
    /// </summary>
    List<CarListObject> selectedCarListObjects;

    public RectTransform content;
    [HideInInspector]
    public CarListObject clickedCar;

    /// <summary>
    /// The floating copy created by SelectCard; it stays alive until DeselectCard or
    /// ChangeSelectedCards destroys it.
    /// </summary>
    CarListObject tempCard;
    [HideInInspector]
    public bool fading = false;
    /// <summary>
    /// Set by ChangeSelectedCards so that a tutorial HighlightCar stops waiting for the player's
    /// choice.
    /// </summary>
    bool selectionClicked;

    public override void Awake() {
        base.Awake();
        The.garage = this;
        // The template only serves as a prefab for Instantiate, so it is hidden and each clone is
        // activated in AddCar.
        carObjectTemplate.gameObject.SetActive(false);
    }

    public override void Start() {
        base.Start();
    }

    public void Setup() {
        fading = false;
        clickedCar = null;
        // Starts the backdrop fully transparent, so the first SelectCard fades it in from zero.
        selectFadeBG.color = new Color(selectFadeBG.color.r, selectFadeBG.color.g, selectFadeBG.color.b, 0);
        selectFadeBG.gameObject.SetActive(false);
        SortCars();
        // The list must exist before SetSelectedCars and PopupateCarList, because AddCar appends
        // to it.
        carListObjects = new List<CarListObject>();
        // Builds the top row first, so selectedCarListObjects is in place before any highlight or
        // tutorial coroutine started from the pool reads it.
        SetSelectedCars();
        PopupateCarList();
        unlockedGradient.gameObject.SetActive(false);
    }

    public void SetSelectedPoolCars() {
        foreach (var item in carListObjects) {
            item.CheckIfSelected();
        }
    }

    public void PopupateCarList() {
        foreach (var item in carListParents) {
            foreach (Transform child in item) {
                Destroy(child.gameObject);
            }
        }
        // All cars go under the first parent, so the location-based parent choice in AddCar is
        // never used here; cars already in a top slot are skipped.
        AddCars(legendaryCars, carListParents[0], true);
        AddCars(epicCars, carListParents[0], true);
        AddCars(rareCars, carListParents[0], true);
        AddCars(commonCars, carListParents[0], true);
        AddCars(lockedCars, carListParents[0], false);
    }

    private void AddCars(List<VehicleSkin> skins, Transform parent, bool hasCar) {
        foreach (var item in skins) {
            bool found = false;
            foreach (var item2 in Var.selectedCars) {
                // Matching is by carName, so a pool card is hidden whenever any top slot holds a
                // car with that name.
                if (item.carName == item2.carName) {
                    found = true;
                }
            }
            if (!found) {
                AddCar(item, hasCar, false, parent);
            }            
        }
    }

    private void SortCars() {
        commonCars = new List<VehicleSkin>();
        rareCars = new List<VehicleSkin>();
        epicCars = new List<VehicleSkin>();
        legendaryCars = new List<VehicleSkin>();
        lockedCars = new List<VehicleSkin>();
        // Copies carsOwned from the saved unlocked entry onto the shared player skin; a car with
        // no saved entry counts as locked.
        foreach (var item in The.gameLogic.playerCars) {
            bool found = false;
            foreach (var unlocked in Var.unlockedCars) {
                if (unlocked.carName == item.carName) {
                    item.carsOwned = unlocked.carsOwned;
                    found = true;
                    break;
                }
            }
            if (found) {
                // An unlocked car whose rarity is none of these four values goes into no bucket.
                if (item.rarity == CarRarity.Common) {
                    commonCars.Add(item);
                }
                else if (item.rarity == CarRarity.Rare) {
                    rareCars.Add(item);
                }
                else if (item.rarity == CarRarity.Epic) {
                    epicCars.Add(item);
                }
                else if (item.rarity == CarRarity.Legendary) {
                    legendaryCars.Add(item);
                }
            }
            else {
                lockedCars.Add(item);
            }            
        }
    }

    public IEnumerator SelectCard(CarListObject obj, bool isTutorial = false) {
        if (!fading) {
            The.garage.clickedCar = obj;
            // In the tutorial only the first empty slot shakes; otherwise all four slots do.
            ShakeSelectedCars(true, isTutorial);
            fading = true;
            Audio.PlayClip(The.resources.sounds.carSlideToGarage);
            selectFadeBG.gameObject.SetActive(true);
            // tempCard is set before the first yield, so a caller that starts this coroutine can
            // use it right away, as CarSelectTutorial does.
            tempCard = Instantiate(obj, clickedCardTarget);
            // Keeps the card's screen x and y but takes the target's depth, so the copy lies above
            // the backdrop.
            var startPos = new Vector3(obj.transform.position.x, obj.transform.position.y, clickedCardTarget.transform.position.z);
            tempCard.transform.position = startPos;
            var color = selectFadeBG.color;
            var t = 0f;
            while (t < 1f) {
                if (isTutorial) {
                    // The tutorial path keeps the copy's current z and moves only x and y toward
                    // the target.
                    tempCard.transform.position = Vector3.Lerp(startPos, new Vector3(clickedCardTarget.transform.position.x, clickedCardTarget.transform.position.y, tempCard.transform.position.z), The.gameUI.speedCurve.Evaluate(t));
                }
                else {
                    tempCard.transform.position = Vector3.Lerp(startPos, clickedCardTarget.position, The.gameUI.speedCurve.Evaluate(t));
                }
                color.a = The.gameUI.speedCurve.Evaluate(t);
                selectFadeBG.color = color;
                // At 2.5 per unscaled second the move takes 0.4 seconds, and it runs even while
                // time is paused.
                t += Time.unscaledDeltaTime * 2.5f;
                yield return null;
            }
            // In the tutorial the lock stays held; HighlightCar releases it later.
            if (!isTutorial) {
                fading = false;
            }
        }
    }
    public void DeselectCardBtn() {
        StartCoroutine(DeselectCard());
    }

    public IEnumerator DeselectCard() {
        if (!fading) {
            ShakeSelectedCars(false);
            fading = true;
            selectFadeBG.gameObject.SetActive(true);
            // Needs tempCard and clickedCar from an earlier SelectCard; BackBtn only calls this
            // while clickedCar is set.
            var startPos = tempCard.transform.position;
            var targetPos = new Vector3(clickedCar.transform.position.x, clickedCar.transform.position.y, tempCard.transform.position.z);
            tempCard.transform.position = startPos;
            var color = selectFadeBG.color;
            Audio.PlayClip(The.resources.sounds.carSlideToGarage);
            var t = 0f;
            while (t < 1f) {
                tempCard.transform.position = Vector3.Lerp(startPos, targetPos, The.gameUI.speedCurve.Evaluate(t));
                // Evaluating at 1 - t runs the backdrop fade in reverse, from opaque to clear.
                color.a = The.gameUI.speedCurve.Evaluate(1 - t);
                selectFadeBG.color = color;
                t += Time.unscaledDeltaTime * 2.5f;
                yield return null;
            }
            selectFadeBG.gameObject.SetActive(false);
            Destroy(tempCard.gameObject);
            clickedCar = null;
            tempCard = null;
            fading = false;
        }
    }

    public IEnumerator ChangeSelectedCards(CarListObject obj) {
        if (!fading) {
            selectionClicked = true;
            ShakeSelectedCars(false);
            fading = true;
            // Resets the list before PopupateCarList, which rebuilds the pool from the current
            // Var.selectedCars.
            carListObjects = new List<CarListObject>(); // doesnt get destroyed
            PopupateCarList();
            CarListObject cardToRemove = obj;
            var toRemoveTarget = Vector3.zero;
            // A slot that already holds a car gets a copy at z - 2, which flies back to that car's
            // pool card, or to x 0, y 0 when no unlocked pool card matches.
            if (obj.data != null) {
                cardToRemove = Instantiate(obj, clickedCardTarget);
                cardToRemove.transform.SetAsLastSibling();
                cardToRemove.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y, clickedCardTarget.transform.position.z - 2);
                toRemoveTarget = new Vector3(0, 0, clickedCardTarget.transform.position.z - 2);
                // Waits one frame before it reads the positions of the newly built pool cards.
                yield return null;
                foreach (var item in carListObjects) {
                    if (item.data.carName == obj.data.carName && item.unlocked) {
                        toRemoveTarget = new Vector3(item.transform.position.x, item.transform.position.y, toRemoveTarget.z);
                        break;
                    }
                }                
            }

            Audio.PlayClip(The.resources.sounds.carSlideToGarage);
            var toRemoveStartPos = cardToRemove.transform.position;
            var tempCardStartPos = tempCard.transform.position;
            var tempCardTarget = toRemoveStartPos;
            if (obj.data != null) {
                cardToRemove.transform.position = toRemoveStartPos;
            }
            // Empties the target slot while tempCard flies into its position.
            obj.Setup(null, false);                
            var color = selectFadeBG.color;
            var t = 0f;
            while (t < 1f) {
                if (obj.data != null) {
                    cardToRemove.transform.position = Vector3.Lerp(toRemoveStartPos, toRemoveTarget, The.gameUI.speedCurve.Evaluate(t));
                }                
                tempCard.transform.position = Vector3.Lerp(tempCardStartPos, tempCardTarget, The.gameUI.speedCurve.Evaluate(t));
                color.a = The.gameUI.speedCurve.Evaluate(1 - t);
                selectFadeBG.color = color;
                // At 3 per second this swap takes about 0.33 seconds.
                t += Time.unscaledDeltaTime * 3f;
                yield return null;
            }
            // Rebuilds the top row. Destroy is deferred to the end of the frame, so tempCard.data
            // can still be read below and obj can still be set up.
            SetSelectedCars();
            Destroy(tempCard.gameObject);
            if (obj.data != null) {
                Destroy(cardToRemove.gameObject);
            }
            selectFadeBG.gameObject.SetActive(false);
            obj.Setup(tempCard.data, true);
            clickedCar = null;
            tempCard = null;
            fading = false;
        }
    }

    public void BackBtn() {
        // Input is ignored while any animation holds the lock.
        if (fading) {
            return;
        }
        if (clickedCar) {
            StartCoroutine(DeselectCard());
        }
        else {
            The.gameUI.OpenMainMenu();
            The.player.GenerateSkin();
            Audio.PlayClip(The.resources.sounds.garageClose);
            if (Var.needsRateUs) {
                // Shows the rate prompt at most once per set flag, then clears and saves the flag.
                SayKit.showRateAppPopup();
                Var.needsRateUs = false;
                Var.Save();
            }
        }
    }

    void ShakeSelectedCars(bool shake, bool isTutorial = false) {
        if (isTutorial) {
            foreach (var item in selectedCarListObjects) {
                if (item.data == null) {
                    item.GetComponent<Animator>().SetBool("shake", shake);
                    break;
                }
            }
        }
        else {
            foreach (var item in selectedCarListObjects) {
                item.GetComponent<Animator>().SetBool("shake", shake);
            }
        }
    }

    public void SetSelectedCars() {
        foreach (Transform child in selectedCarParent) {
            carListObjects.Remove(child.GetComponent<CarListObject>());
            Destroy(child.gameObject);
        }
        selectedCarListObjects = new List<CarListObject>();
        // Always builds exactly four slots; with two selected cars, slots 0 and 1 are filled and
        // slots 2 and 3 stay empty.
        for (int i = 0; i < 4; i++) {
            if (Var.selectedCars.Count > i && Var.selectedCars[i] != null) {
                AddCar(Var.GetCar(Var.selectedCars[i]), true, true, selectedCarParent);
            }
            else {
                AddCar(null, false, true, selectedCarParent);
            }
        }
    }

    void AddCar(VehicleSkin skin, bool hasCar, bool isSelected = false, Transform parent = null) {
        Transform correctParent;
        // Without a parent, the card goes under the parent that GetIndex picks for its home
        // location, and that group and its title are shown.
        if (parent) {
            correctParent = parent;
        }
        else {
            int index = GetIndex(skin);
            if (!carListParents[index].gameObject.activeSelf) {
                carListTitles[index].SetActive(true);
                carListParents[index].gameObject.SetActive(true);
            }
            correctParent = carListParents[index];
        }

        var obj = Instantiate(carObjectTemplate, correctParent);
        obj.Setup(skin, hasCar);
        obj.gameObject.SetActive(true);
        obj.inTopSelection = isSelected;
        carListObjects.Add(obj);
        if (isSelected) {
            selectedCarListObjects.Add(obj);
        }
        if (skin) {
            // The Contains check fails on an empty list, so the last-element index is only read
            // when the list has entries. In effect the test is whether this car is the newest
            // wheel result.
            if (LuckyWheel.lastCars.Contains(skin.carName) && LuckyWheel.lastCars[LuckyWheel.lastCars.Count - 1] == skin.carName) {
                // A first copy with a free slot starts the guided selection; any other case only
                // gets the highlight.
                if (Var.selectedCars.Count < 4 && skin.carsOwned == 1) {
                    // Tutorial
                    StartCoroutine(CarSelectTutorial(obj));
                }
                else {
                    StartCoroutine(HighlightCar(obj));
                }
            }
        }
    }

    IEnumerator CarSelectTutorial(CarListObject carListObject) {
        selectionClicked = false;
        // Holds the lock while the view scrolls, then releases it so SelectCard's guard lets the
        // tutorial pick through.
        fading = true;
        yield return new WaitForSecondsRealtime(0.1f);
        // Scrolls the list so this card sits 50 units below the top of the view.
        content.anchoredPosition = new Vector2(content.anchoredPosition.x, -carListObject.GetComponent<RectTransform>().anchoredPosition.y - 50);
        yield return new WaitForSecondsRealtime(0.1f);
        fading = false;
        StartCoroutine(SelectCard(carListObject, true));
        // tempCard already refers to the new copy, because SelectCard runs up to its first yield
        // inside StartCoroutine.
        StartCoroutine(HighlightCar(tempCard, true));
    }

    IEnumerator HighlightCar(CarListObject car, bool isTutorial = false) {
        fading = true;
        yield return new WaitForSecondsRealtime(0.1f);
        if (car.data.carsOwned > 1) {
            // Shows the bonus for the previous owned count first, so the count-up below starts
            // from the old value.
            car.SetParkingBonus(car.data.GetParkingBonus(car.data.carsOwned - 1), false);
        }
        var rect = car.GetComponent<RectTransform>();
        // An extra Canvas with overrideSorting at order 2 draws the card above the gradient; it is
        // destroyed at the end.
        var canvas = rect.gameObject.AddComponent<Canvas>();
        car.stars.SetActive(true);
        canvas.overrideSorting = true;
        canvas.sortingOrder = 2;
        if (!car.inTopSelection && !isTutorial) {
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, -rect.anchoredPosition.y - 50);
        }
        rect.position = new Vector3(rect.position.x, rect.position.y, rect.position.z - 7);
        unlockedGradient.alpha = 0;
        unlockedGradient.gameObject.SetActive(true);
        unlockedGradient.transform.position = new Vector3(unlockedGradient.transform.position.x, unlockedGradient.transform.position.y, clickedCardTarget.transform.position.z);
        // The first empty slot is also lifted and given a raycaster, so it stays clickable above
        // the gradient.
        foreach (var item in selectedCarListObjects) {
            if (item.data == null) {
                var canvas2 = item.gameObject.AddComponent<Canvas>();
                canvas2.overrideSorting = true;
                canvas2.sortingOrder = 2;
                item.gameObject.AddComponent<GraphicRaycaster>();
                break;
            }
        }
        var t = 0f;
        while (t < 1f) {
            // At 1.5 per second the gradient takes about 0.67 seconds to fade in.
            t += Time.unscaledDeltaTime * 1.5f;
            unlockedGradient.alpha = The.gameUI.speedCurve.Evaluate(t);
            yield return null;
        }
        car.GetComponent<Animator>().SetTrigger("highlight");
        Audio.PlayClip(The.resources.sounds.cardGarageGlow);
        if (car.data.carsOwned == 1) {
            yield return new WaitForSecondsRealtime(2.5f);
            // For a first copy, the selection hint appears on the first empty slot after 2.5
            // seconds.
            foreach (var item in selectedCarListObjects) {
                if (item.data == null) {
                    item.selectionTutorial.SetActive(true);
                    break;
                }
            }
        }
        else {
            t = 0f;
            var textColor = car.parkingBonusText.color;
            while (t < 1f) {
                t += Time.unscaledDeltaTime / 1.5f;
                // Mathf.Abs(t * 2 - 1) goes 1, 0, 1 as t goes 0, 0.5, 1, so the text turns to
                // highlightColor at the midpoint and back to its own color at the end.
                car.parkingBonusText.color = Color.Lerp(highlightColor, textColor, Mathf.Abs(t * 2 - 1));
                // Counts the shown bonus up from the previous count's value to what
                // GetParkingBonus returns for -1, over 1.5 seconds.
                car.SetParkingBonus((int)Mathf.Lerp(car.data.GetParkingBonus(car.data.carsOwned - 1), car.data.GetParkingBonus(-1), The.gameUI.speedCurve.Evaluate(t)), true);
                yield return null;
            }
            yield return new WaitForSecondsRealtime(0.1f);
        }
        // Clears the wheel results so later rebuilds do not highlight this car again.
        LuckyWheel.lastCars = new List<string>();
        // In the tutorial, waits with the lock released until ChangeSelectedCards sets
        // selectionClicked.
        while (isTutorial && !selectionClicked) {
            fading = false;
            yield return null;
        }

        t = 0f;
        while (t < 1f) {
            t += Time.unscaledDeltaTime * 1.5f;
            unlockedGradient.alpha = The.gameUI.speedCurve.Evaluate(1-t);
            yield return null;
        }
        unlockedGradient.gameObject.SetActive(false);
        Destroy(canvas);
        // The card may have been destroyed by then, since ChangeSelectedCards destroys tempCard,
        // so the depth is only restored if it still exists.
        if (rect) {
            rect.position = new Vector3(rect.position.x, rect.position.y, rect.position.z + 7);
        }
        fading = false;
    }

    /// <summary>
    /// Maps a home location to an index into carListParents and carListTitles; an unlisted location
    /// is logged and falls back to 0.
    /// </summary>
    int GetIndex(VehicleSkin skin) {
        if (skin.homeLocation == Location.None) {
            return 0;
        }
        else if (skin.homeLocation == Location.NewYork) {
            return 1;
        }
        else if (skin.homeLocation == Location.Tokyo) {
            return 2;
        }
        else if (skin.homeLocation == Location.London) {
            return 3;
        }
        else if (skin.homeLocation == Location.Cairo) {
            return 4;
        }
        else if (skin.homeLocation == Location.Berlin) {
            return 5;
        }
        Debug.Log("LOCATION NOT ADDED " + skin.homeLocation);
        return 0;
    }

    public void CloseGarage() {
        foreach (var item in carListObjects) {
            // Hides each card's carParent before the main menu opens.
            item.carParent.gameObject.SetActive(false);
        }
        The.gameUI.OpenMainMenu();
    }
}

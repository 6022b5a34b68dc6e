/*
 * Drives one card in the garage car list. Setup chooses which of three panels to show, spawns a
 * scaled model for unlocked cars and fills the parking-bonus label. A card set up with no data
 * becomes an empty top-row slot. Click and ChangeSelectedCar move cars between the card pool and
 * the top selection row, working through The.garage and Var.selectedCars. inPoolSelected is set
 * here only by CheckIfSelected, and Click reads it to decide whether a pool card can be picked up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CarListObject : MonoBehaviour
{
    public GameObject unlockedContent;
    public GameObject lockedContent;
    public GameObject emptyContent;
    public Text parkingBonusText;
    public Image[] backgroundImages;
    public Transform carParent;
    public GameObject selectionTutorial;
    public RectTransform contents;

    public GameObject openContents;

    GameObject carObj;
    Vector3 carParentScale;

    RectTransform rect;

    [HideInInspector]
    public VehicleSkin data;

    public GameObject stars;

    [HideInInspector]
    public bool inTopSelection;

    [HideInInspector]
    public bool inPoolSelected;

    internal bool unlocked;

    internal int prevBonus;

    // Use this for initialization
    void Start()
    {
        rect = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        // Only pool cards showing stars are adjusted. Above the garage bottom line the badge sits
        // at local z -100, below it at -600, and exactly on the line it keeps its last depth.
        if (stars.activeSelf == true && inTopSelection == false)
        {
            if (transform.position.y > The.garage.bottomLine.transform.position.y)
            {
                stars.transform.localPosition = new Vector3(stars.transform.localPosition.x, stars.transform.localPosition.y, -100);

            } else if (transform.position.y < The.garage.bottomLine.transform.position.y)
            {
                stars.transform.localPosition = new Vector3(stars.transform.localPosition.x, stars.transform.localPosition.y, -600);
            }
        }
    }

    public void Setup(VehicleSkin data, bool isUnlocked)
    {
        selectionTutorial.SetActive(false);

        // Exactly one panel is shown in each case: locked with no data shows the empty panel,
        // locked with data shows the locked panel, and unlocked shows the unlocked panel.
        emptyContent.SetActive(!isUnlocked && !data);
        lockedContent.gameObject.SetActive(!isUnlocked && data);
        unlockedContent.gameObject.SetActive(isUnlocked);
        
        // No data makes an empty top-row slot. It returns before unlocked and this.data are
        // assigned, so those keep their earlier values.
        if(data == null)
        {
            inTopSelection = true;
            for (int i = 0; i < backgroundImages.Length; i++)
            {
                backgroundImages[i].sprite = The.resources.sprites.buttonLocked;

            }
            return;
        }

        unlocked = isUnlocked;
        this.data = data;

        CarRarity rarity = data.GetCarRarity();

        

        // The previous model is destroyed first, so repeated Setup calls never stack models, and a
        // card re-set up as locked loses its model.
        if(carObj != null)
        {
            Destroy(carObj);
        }

        Sprite bg = The.resources.sprites.buttonLocked;

        if (isUnlocked)
        {
            bg = GameUI.GetCarRaritySprite(rarity);


            carObj = Instantiate(data.model, carParent);
            // Dividing the cached original scale, not the current one, keeps repeated calls from
            // compounding: an original scale of 1 with vehicleLength 2 always gives 0.5.
            if (carParentScale == Vector3.zero) carParentScale = carParent.localScale;
            carParent.localScale = carParentScale / data.vehicleLength;

            // With at least two recent wheel results, and the newest being this car, the bonus
            // shown is for one fewer copy than carsOwned. A single entry falls through to the
            // normal bonus.
            if (LuckyWheel.lastCars.Count > 1)
            {
                if (LuckyWheel.lastCars[LuckyWheel.lastCars.Count - 1] == data.carName)
                {
                    SetParkingBonus(data.GetParkingBonus(data.carsOwned - 1));
                }
                else
                    SetParkingBonus(data.GetParkingBonus());
            }
            else
                SetParkingBonus(data.GetParkingBonus());


        }

        for (int i = 0; i < backgroundImages.Length; i++)
        {
            backgroundImages[i].sprite = bg;
        }

        GameLogic.SetLayerRecursively(gameObject, 5);

    }

    public void SetParkingBonus(int bonus, bool animate = false)
    {
        parkingBonusText.text = "获得: <size=12>$" + bonus + "</size>";

        // prevBonus is updated even when not animating, so the next animated call compares against
        // the value on screen.
        if (animate && prevBonus != bonus) StartCoroutine(ScaleEarnings());

        prevBonus = bonus;
    }

    IEnumerator ScaleEarnings()
    {
        float t = 0;

        // t rises by 3.5 per real second, so the pulse lasts about 0.29 seconds. Unscaled time
        // keeps it running while Time.timeScale is 0.
        while (t < 1)
        {
            t += Time.unscaledDeltaTime * 3.5f;

            parkingBonusText.rectTransform.localScale = Vector3.one * The.gameUI.scoreScaleCurve.Evaluate(t);

            yield return null;
        }
    }

    public void CheckIfSelected()
    {
        if (inTopSelection) return;

        if (unlocked == false) return;

        bool selected = false;

        foreach (SaveCar item in Var.selectedCars)
        {
            if (data.carName == item.carName)
            {
                selected = true;
                break;
            }
        }

        inPoolSelected = selected;
    }

    public void Click()
    {
        if (unlocked == false && inTopSelection == false) return;

        stars.SetActive(false);

        //Transform the unlocked box into selected car box
        if (inTopSelection == false && inPoolSelected == false && The.garage.clickedCar == null)
        {
            StartCoroutine(The.garage.SelectCard(this));
        }


        //Swap the item with the top selection
        if (inTopSelection == true && The.garage.clickedCar != null)
        {
            // The two branches exclude each other through inTopSelection, so one click either
            // picks up a pool card or drops the held card onto a top slot.
            ChangeSelectedCar();
        }

    }

    public void ChangeSelectedCar()
    {

        if (The.garage.fading == false)
        {
            SaveCar saveCar = null;
            int index = 0;

            if(data == null)
            {
                index = Var.selectedCars.Count;
            } else
            {
                index = 0;
                // Only the first four selection entries are searched. When this slot's car is not
                // among them, saveCar stays null and nothing is replaced.
                for(int i = 0; i < 4; i++)
                {
                    if (data.carName == Var.selectedCars[i].carName)
                    {
                        saveCar = Var.selectedCars[i];
                        index = i;
                        break;
                    }
                }
            }

            //Reset the card
            if (saveCar != null)
            {
                Var.selectedCars[index] = new SaveCar(The.garage.clickedCar.data.carName, The.garage.clickedCar.data.carsOwned);
                
                StartCoroutine(The.garage.ChangeSelectedCards(this));

                Var.Save();
                
            }

            if(data == null)
            {
                Var.selectedCars.Add(new SaveCar(The.garage.clickedCar.data.carName, The.garage.clickedCar.data.carsOwned));
                StartCoroutine(The.garage.ChangeSelectedCards(this));
                Var.Save();
            }

        }
    }

    public CarRarity GetRarity()
    {
        // Any exception, such as from unset data, yields Common, so callers always get a rarity.
        try
        {
            return data.GetCarRarity();
        }
        catch
        {
            return CarRarity.Common;
        }
    }

    public string GetName()
    {
        try
        {
            return data.carName;
        }
        catch
        {
            return string.Empty;
        }
    }

}

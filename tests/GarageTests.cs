/*
 * Drives the garage screen through TestGame's scripted clicks and checks the cards, the four
 * selection slots and the saved selection. Open resets the game, adds a Taxi and two Limousines to
 * the unlocked cars and opens the garage, and every test starts from there. Click finds a card by
 * its name and by whether it sits in a slot, then clicks it by its position in Cards. Selection
 * turns Var.selectedCars into a comma list for comparison.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GarageTests
{
    /// <summary>
    /// Only cards active in the hierarchy count, so Click's index is a position among the visible
    /// cards.
    /// </summary>
    static CarListObject[] Cards() => Object.FindObjectsOfType<CarListObject>().Where(c => c.gameObject.activeInHierarchy).ToArray();

    // Clicks the card of that car ("" for an empty slot), in the four slots or in the list below them.
    static string Click(string car, bool slot = false)
    {
        // Empty slots report an empty name, so Click("", true) picks the first empty slot in card
        // order.
        int n = System.Array.FindIndex(Cards(), c => c.GetName() == car && c.inTopSelection == slot);
        return TestGame.Run("click CarListObject#" + n + ".Click", "wait 1");
    }

    static string Selection() => string.Join(",", Var.selectedCars.Select(c => c.carName));

    // The garage as the player has it: two cars in the slots, a Taxi and two Limousines won.
    static string Open()
    {
        TestGame.Fresh();
        Var.unlockedCars.Add(new SaveCar("Taxi", 1));
        // The second argument is the owned count; the swap test expects this 2 to follow the
        // Limousine into its slot.
        Var.unlockedCars.Add(new SaveCar("Limousine", 2));
        return TestGame.Run("click GameUI.OpenGarage", "wait 1");
    }

    [Fact]
    public void TheGarageListsOwnedCarsByRarityThenLockedOnes()
    {
        Assert.Contains("screens: Garage", Open());
        var cards = Cards();
        Assert.Equal("Hatchback,Sedan,,", string.Join(",", cards.Where(c => c.inTopSelection).Select(c => c.GetName())));
        // Owned cars come first, with the Limousine before the Taxi, then the locked cars with
        // unlocked False.
        Assert.Equal("Limousine True,Taxi True,Roadster False,Coupe False",
            string.Join(",", cards.Where(c => !c.inTopSelection).Select(c => c.GetName() + " " + c.unlocked)));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void AClickedCardMovesUp_AndDeselectPutsItBack()
    {
        Open();
        Click("Taxi");
        Assert.Equal("Taxi", The.garage.clickedCar.GetName());
        Assert.Contains(The.garage.clickedCardTarget.GetComponentsInChildren<CarListObject>(), c => c.GetName() == "Taxi");

        TestGame.Run("click Garage.DeselectCardBtn", "wait 1");
        Assert.Null(The.garage.clickedCar);
        Assert.Empty(The.garage.clickedCardTarget.GetComponentsInChildren<CarListObject>());
        Assert.Equal("Hatchback,Sedan", Selection());
    }

    [Fact]
    public void ASlotTakesTheClickedCar_AnEmptyOneAddsIt_AFilledOneSwaps_Saved()
    {
        Open();
        Click("Taxi");
        // With a car clicked, an empty slot appends it to the selection.
        Click("", true);
        Assert.Equal("Hatchback,Sedan,Taxi", Selection());
        Click("Limousine");
        // A filled slot swaps instead: the Limousine takes the Hatchback's first place, and the
        // Hatchback returns to the list.
        Click("Hatchback", true);
        Assert.Equal("Limousine,Sedan,Taxi", Selection());
        Assert.Equal(2, Var.selectedCars[0].carsOwned);
        var slot = Cards().First(c => c.inTopSelection && c.GetName() == "Limousine");
        slot.Setup(slot.data, true); // set up again, the model is scaled once by its car
        // The model's x scale is 1 / vehicleLength, so a length of 4 gives 0.25. Setting it up
        // again must not shrink it further.
        Assert.Equal(1 / slot.data.vehicleLength, slot.carParent.localScale.x, 4);
        Assert.Contains(Cards(), c => c.GetName() == "Hatchback" && !c.inTopSelection && c.unlocked);

        // Reloading from the same save path shows that the selection was written out.
        TestGame.Fresh(StandIn.persistentDataPath);
        Assert.Equal("Limousine,Sedan,Taxi", Selection());
    }

    [Fact]
    public void BackReturnsToTheMainMenuWithANewCarFromTheSelection_AndTheRatePopupWhenDue()
    {
        Open();
        Click("Taxi");
        Click("Hatchback", true);
        Click("Limousine");
        Click("Sedan", true);
        Var.needsRateUs = true;
        Assert.Contains("screens: MainMenu", TestGame.Run("click Garage.BackBtn", "wait 1"));
        // Only Taxi and Limousine remain in the selection, so the new car must be one of them.
        Assert.Contains(The.player.skin.carName, new[] { "Taxi", "Limousine" });
        Assert.Equal(new[] { "rate app popup" }, SayKit.shown);
        // The due rate popup shows once and clears its flag.
        Assert.False(Var.needsRateUs);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void BackWithACardClickedOnlyPutsItBack()
    {
        Open();
        Click("Taxi");
        Assert.Contains("screens: Garage", TestGame.Run("click Garage.BackBtn", "wait 1"));
        Assert.Null(The.garage.clickedCar);
    }

    [Fact]
    public void CloseGarageReturnsToTheMainMenu()
    {
        Open();
        Assert.Contains("screens: MainMenu", TestGame.Run("click Garage.CloseGarage"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void LockedCardsAndSlotsWithoutAClickedCardDoNothing()
    {
        Open();
        // Coupe is locked, so clicking it selects nothing; the slots clicked afterwards have no
        // car to take.
        Click("Coupe");
        Assert.Null(The.garage.clickedCar);
        Click("", true);
        Click("Hatchback", true);
        Assert.Equal("Hatchback,Sedan", Selection());
        Assert.Null(The.garage.clickedCar);
    }
}

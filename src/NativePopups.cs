/*
 * Opens native dialog, rate and message popups through static calls. While an instance is enabled,
 * it listens to the popup completion events and logs which button was pressed. Subscribing in
 * OnEnable and unsubscribing in OnDisable keeps a disabled or destroyed instance from receiving
 * events.
 */
using UnityEngine;

public class NativePopups : MonoBehaviour {

    static string appleId = "YOUR_APPLE_APP_ID";

    public static void ShowDialogPopup(string title, string description, string url){
		NativeDialog nativeDialog = new NativeDialog(title, description);
		nativeDialog.SetUrlString(url);
		nativeDialog.init ();
	}
	
	public static void ShowRatePopup(string title, string description, string gameID){
		// The gameID argument is what gets passed to SetAppleId.
		NativeRateUS nativeRate = new NativeRateUS(title, description);
		nativeRate.SetAppleId(gameID);
		nativeRate.InitRateUS();
	}
	
	public static void ShowMessagePopup( string title, string description){
		new NativeMessage(title, description);
	}

    void OnEnable()
    {
        IOSRateUsPopUp.onRateUSPopupComplete += OnRateUSPopupComplete;
        IOSDialog.onDialogPopupComplete += OnDialogPopupComplete;
        IOSMessage.onMessagePopupComplete += OnMessagePopupComplete;

    }
    /// <summary>
    /// Removing the same handlers that OnEnable added prevents duplicate subscriptions when the
    /// component is toggled. It also leaves no handler pointing at a destroyed object.
    /// </summary>
    void OnDisable()
    {
        IOSRateUsPopUp.onRateUSPopupComplete -= OnRateUSPopupComplete;
        IOSDialog.onDialogPopupComplete -= OnDialogPopupComplete;
        IOSMessage.onMessagePopupComplete -= OnMessagePopupComplete;
    }

	/// <summary>
	/// Only logs the choice; any state other than RATED, REMIND or DECLINED falls through without a
	/// log.
	/// </summary>
	private void OnRateUSPopupComplete(MessageState state) {
        switch (state)
        {
            case MessageState.RATED:
                Debug.Log("Rate Button pressed");
                break;
            case MessageState.REMIND:
                Debug.Log("Remind Button pressed");
                break;
            case MessageState.DECLINED:
                Debug.Log("Declined Button pressed");
                break;
        }
	}

	/// <summary>
	/// Only YES and NO are logged; other states pass silently.
	/// </summary>
	private void OnDialogPopupComplete(MessageState state) {
        switch (state)
        {
            case MessageState.YES:
                Debug.Log("Yes button pressed");
                break;
            case MessageState.NO:
                Debug.Log("No button pressed");
                break;
        }
	}
	
	/// <summary>
	/// Logs the same line whatever state arrives.
	/// </summary>
	private void OnMessagePopupComplete(MessageState state) {
		Debug.Log("Ok button Clicked");
	}
}

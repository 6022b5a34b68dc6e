// Stand-in for the native popups plug-in (compiled into the game's assembly: it calls the game's IOSNative and
// reports the game's MessageState). NativeDialog, NativeRateUS and NativeMessage open their popup through IOSNative;
// IOSDialog, IOSRateUsPopUp and IOSMessage raise the completion events when the player answers (Complete stands in
// for the native callback). A dialog answered Yes opens its URL; a rate popup answered Rate opens the store page.
using System;

public class NativeDialog
{
    readonly string title, message;
    string urlString;

    public NativeDialog(string title, string message) { this.title = title; this.message = message; }

    public void SetUrlString(string urlString) { this.urlString = urlString; }

    public void init()
    {
        IOSDialog.onDialogPopupComplete += OnComplete;
        IOSNative.showDialog(title, message, "Yes", "No");
    }

    void OnComplete(MessageState state)
    {
        IOSDialog.onDialogPopupComplete -= OnComplete;
        if (state == MessageState.YES && !string.IsNullOrEmpty(urlString)) IOSNative.RedirectToWebPage(urlString);
    }
}

public class NativeRateUS
{
    readonly string title, message;
    string appleId;

    public NativeRateUS(string title, string message) { this.title = title; this.message = message; }

    public void SetAppleId(string appleId) { this.appleId = appleId; }

    public void InitRateUS()
    {
        IOSRateUsPopUp.onRateUSPopupComplete += OnComplete;
        IOSNative.showRateUsPopUP(title, message, "Rate", "Remind", "Declined");
    }

    void OnComplete(MessageState state)
    {
        IOSRateUsPopUp.onRateUSPopupComplete -= OnComplete;
        if (state == MessageState.RATED && !string.IsNullOrEmpty(appleId)) IOSNative.RedirectToAppStoreRatingPage(appleId);
    }
}

public class NativeMessage
{
    public NativeMessage(string title, string message) { IOSNative.showMessage(title, message, "Ok"); }
}

public class IOSDialog
{
    public static event Action<MessageState> onDialogPopupComplete;
    public static void Complete(MessageState state) { onDialogPopupComplete?.Invoke(state); }
}

public class IOSRateUsPopUp
{
    public static event Action<MessageState> onRateUSPopupComplete;
    public static void Complete(MessageState state) { onRateUSPopupComplete?.Invoke(state); }
}

public class IOSMessage
{
    public static event Action<MessageState> onMessagePopupComplete;
    public static void Complete(MessageState state) { onMessagePopupComplete?.Invoke(state); }
}

// Shown over the current screen while the store works: it closes nothing and leaves the menu order alone
public class IAPLoading : MenuScreen
{
    public override void Awake()
    {
        base.Awake();
        closePreviousMenu = false;
        autoOrder = false;
    }
}

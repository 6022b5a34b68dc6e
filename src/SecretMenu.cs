/*
 * Counts clicks on a hidden button; on the tenth and each later click it shows a panel and fills
 * its text with build details from a VersionInfo and the settings version.
 */
using UnityEngine;
using UnityEngine.UI;

public class SecretMenu : MonoBehaviour 
{
	public static int settingsVersion = 1;

	public Text versionText;
	int clickCount;
	int clicksNeeded = 10;
	public GameObject secretMenu;
	public VersionInfo versionInfo;


    public void SecretButtonClick ()
    {
    	if (clickCount < clicksNeeded - 1)
    		clickCount ++;
    	else
    	{
    		secretMenu.SetActive(true);
    		versionText.text = "Version:" + "\nDate: " + versionInfo.buildDate + " " + versionInfo.buildTime +"\nBuild device:"+ versionInfo.buildDevice + "\nBuild number:"+ versionInfo.buildCount + "\nSettings version: " + settingsVersion;
    	}
    }

    void Update ()
    {
    }
}

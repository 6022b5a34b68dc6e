/*
 * Describes one notification: id, delay, texts, icons, and sound, vibration and light flags that
 * default on.
 */
using System;
using UnityEngine;

public class NotificationParams
{
    public int Id;
    public TimeSpan Delay;
    public string Title;
    public string Message;
    public string Ticker;
    public bool Sound = true;
    public bool Vibrate = true;
    public bool Light = true;
    public NotificationIcon SmallIcon;
    public Color SmallIconColor;
    public string LargeIcon;
}

using System;
using UnityEngine;
using Mapbox.Utils;
public class InfomationEventArgs : EventArgs
{
    public string Information;
    /// <summary>
    /// Not set by either constructor, so it stays null unless assigned.
    /// </summary>
    public object VisitResult;

    public InfomationEventArgs(string messageText)
    {
        Information = messageText;
    }
    public InfomationEventArgs()
    {

    }
}

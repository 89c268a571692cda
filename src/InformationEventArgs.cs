/*
 * Event arguments carrying a message text and an untyped result; the parameterless constructor
 * leaves both null.
 */
using System;
using UnityEngine;
using Mapbox.Utils;
public class InformationEventArgs : EventArgs
{
    public string Information;
    public object VisitResult;

    public InformationEventArgs(string messageText)
    {
        Information = messageText;
    }
    public InformationEventArgs()
    {

    }
}

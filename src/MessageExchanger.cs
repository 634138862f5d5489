/*
 * Routes string commands and dialog callbacks to two singletons. System commands and the window
 * yes, no and index handlers go to PelreVio.PELVITIXContainer, and UI commands go to
 * BelteRia.UIController. Each forwarding method first checks HasInstance, so calls made while the
 * target is absent are dropped without error.
 */
using System;
using UnityEngine;

public static class MessageExchanger
{
    public static void SendToSystem(string _message)
    {
        if (PelreVio.PELVITIXContainer.HasInstance())
        {
            PelreVio.PELVITIXContainer.instance.ReceiveThisCommand(_message);
        }
    }
    public static void AttachWindowDelegateYes(Action _delegate)
    {
        if (PelreVio.PELVITIXContainer.HasInstance())
        {
            // Plain assignment replaces any handler attached earlier rather than adding to it.
            PelreVio.PELVITIXContainer.instance.WindowClickedYesHandler = _delegate;
        }
    }
    public static void AttachWindowDelegateNo(Action _delegate)
    {
        if (PelreVio.PELVITIXContainer.HasInstance())
        {
            PelreVio.PELVITIXContainer.instance.WindowClickedNoHandler = _delegate;
        }
    }
    public static void AttachWindowDelegateClicked(Action<int> _delegate)
    {
        if (PelreVio.PELVITIXContainer.HasInstance())
        {
            PelreVio.PELVITIXContainer.instance.WindowClickedIndexHandler = _delegate;
        }
    }
    public static void SendToUI(string _message)
    {
        if (BelteRia.UIController.HasInstance())
        {
            BelteRia.UIController.instance.RecieveThisCommand(_message);
        }
    }
    /// <summary>
    /// A payload object switches the call to RecieveSpecicalCommand.
    /// </summary>
    public static void SendToUI(string _message, object _obj)
    {
        if (BelteRia.UIController.HasInstance())
        {
            BelteRia.UIController.instance.RecieveSpecicalCommand(_message, _obj);
        }
    }
    public static void SendToParent(MonoBehaviour _this, string _message)
    {
        
    }
}

using UnityEngine;

namespace Incoming.UIExtension
{
    /// <summary>
    /// Base for scroll items; the scroll layout sets indexInAdvancedScrollLayout.
    /// </summary>
    public class UIComponent : MonoBehaviour
    {
        [System.NonSerialized]
        public int indexInAdvancedScrollLayout;
        public string specificName;

        //Receive command from same object(UIComponent) "SendToParent"
        public virtual void ReceiveThisCommand(string _command) { }
        public virtual void ReceiveSpecialCommand(string _command, object _obj) { }
        //Send Command to MessageController
        //Typically for BrodCode.
        public virtual void BroadCastCommand(string _command)
        {
            MessageExchanger.SendToSystem(_command);
        }

        //Typically for UI part update information.
        public virtual void SendToUIController(string _command, object _obj)
        {
            // A null object goes to the plain-command overload instead of the special-command one.
            if (_obj == null)
                MessageExchanger.SendToUI(_command);
            else
                MessageExchanger.SendToUI(_command, _obj);
        }
        /// <summary>
        /// Info lines for the fading panels; the base returns null.
        /// </summary>
        public virtual string[] GetUpdateInfos() { return null; }
    }
}

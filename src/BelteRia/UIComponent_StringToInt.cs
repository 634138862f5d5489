/*
 * Sets the attached slider from text input. Null, empty, non-numeric or out-of-range text gives 0,
 * so 'abc' gives 0 and '12' gives 12.
 */
using Incoming.UIExtension;
using UnityEngine;
using UnityEngine.UI;

namespace BelteRia
{
    public class UIComponent_StringToInt : UIComponent
    {
        public Slider attachedSlider;

        public void OnEdit(string _value)
        {
            int resultValue;
            try
            {
                resultValue = int.Parse(_value);
            }
            catch
            {
                resultValue = 0;
            }
            attachedSlider.value = resultValue;
        }
    }
}

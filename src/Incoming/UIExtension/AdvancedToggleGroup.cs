/*
 * A ToggleGroup subclass that adds no members and behaves as its base.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Incoming.UIExtension
{
    public class AdvancedToggleGroup : ToggleGroup
    {
    }
}

/*
 * A MonoBehaviour whose Awake is empty, so attaching it runs no logic.
 */
using UnityEngine;

namespace Incoming.UIExtension
{
    public class CanvasScalerAdjustment : MonoBehaviour
    {
        void Awake()
        {
        }
    }
}

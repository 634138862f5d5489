/*
 * Component that stores one public string and has no behaviour.
 */
using UnityEngine;

public class GroundTips : MonoBehaviour
{
    public string connectedTipsName;
}

/*
 * Steps through a list of cut-scene nodes, one node per OnEvent call, running every action pair in
 * that node. The call that starts the sequence locks all input, tells the UI to deactivate its
 * raycaster, and lifts a zero time scale to 1. The call that runs the last node unlocks input and
 * reactivates the raycaster. OnEnable rewinds to the first node.
 */
using UnityEngine;

namespace PelreVio
{
    public sealed class CutSceneEvents : MonoBehaviour
    {
        public bool isPlayingCutScene;
        [SerializeField]
        public CutSceneEventNode[] list;

        private int index;

        private void OnEnable()
        {
            index = 0;
        }

        public void OnEvent()
        {
            if (!isPlayingCutScene && list != null && list.Length > index)
            {
                isPlayingCutScene = true;

                if (Time.timeScale == 0.0f)
                {
                    Time.timeScale = 1.0f;
                }

                InputController.instance.LockAll();
                MessageExchanger.SendToUI("raycaster=deactive");
            }

            if (list != null && list.Length > index)
            {
                if (list[index] != null)
                {
                    for (int i = 0; i < list[index].pairs.Length; i++)
                    {
                        list[index].pairs[i].TakeAction();
                    }
                }

                index++;

                // For example, with 3 nodes the third call runs node 2 and raises index to 3,
                // which unlocks input; later calls do nothing until the component is enabled
                // again.
                if (index == list.Length)
                {
                    if (isPlayingCutScene)
                    {
                        isPlayingCutScene = false;
                        InputController.instance.UnLockAll();
                        MessageExchanger.SendToUI("raycaster=active");
                    }
                }
            }
        }
    }

    [System.Serializable]
    public class CutSceneEventNode
    {
        public CutSceneEventPairs[] pairs;

        /// <summary>
        /// Starts with an empty array so a new node runs no actions rather than failing on null.
        /// </summary>
        public CutSceneEventNode()
        {
            pairs = new CutSceneEventPairs[0];
        }
    }
}

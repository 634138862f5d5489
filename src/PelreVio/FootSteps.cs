/*
 * Shows a character's footstep effects, copied from FootStepContainer whenever
 * curUsingCollectionID is set. Setting that id destroys the previous copies and takes fresh
 * inactive copies parented to this object; the Show methods then restart the effect in the
 * matching slot, and do nothing while there are no copies or the slot is empty.
 */
using UnityEngine;

namespace PelreVio
{
    /// <summary>
    /// The footstep effects at a character's feet, taken from the footstep collection of the ground under it.
    /// </summary>
    public class FootSteps : MonoBehaviour
    {
        /// <summary>
        /// Slot indexes, matching the order in which FootStepContainer builds each collection's
        /// keys.
        /// </summary>
        private const int run = 0, runLeft = 1, runRight = 2, jump = 3, land = 4, left = 5, right = 6, fastFall = 7;

        private int curCollectionID;
        private GameObject[] effects;

        public int curUsingCollectionID
        {
            get { return curCollectionID; }
            set
            {
                // Setting the same id again still destroys and replaces every copy.
                curCollectionID = value;
                if (effects != null)
                {
                    for (int i = 0; i < effects.Length; i++)
                    {
                        if (effects[i] != null)
                            Destroy(effects[i]);
                    }
                }
                // Null when there is no container or the collection was not loaded; every Show
                // call then does nothing until the id is set again.
                effects = FootStepContainer.instance == null ? null : FootStepContainer.instance.CopyFootSteps(value, transform);
            }
        }

        public void ShowRunParticle() { Show(run); }
        public void HideRunParticle()
        {
            if (effects != null && effects[run] != null)
                effects[run].SetActive(false);
        }
        public void ShowRunningLeftFootParticle() { Show(runLeft); }
        public void ShowRunningRightFootParticle() { Show(runRight); }
        public void ShowJumpParticle() { Show(jump); }
        public void ShowLandParticle() { Show(land); }
        public void ShowLeftJumpParticle() { Show(left); }
        public void ShowRightJumpParticle() { Show(right); }

        public void ShowFastFallLanding(float _scale)
        {
            // The scale stays on the effect for later shows too, e.g. 1.5 leaves it half as large
            // again until another fast-fall landing changes it.
            if (effects != null && effects[fastFall] != null)
                effects[fastFall].transform.localScale = Vector3.one * _scale;
            Show(fastFall);
        }

        //restarts the effect when it is still playing
        private void Show(int _index)
        {
            if (effects != null && effects[_index] != null)
            {
                effects[_index].SetActive(false);
                effects[_index].SetActive(true);
            }
        }
    }
}

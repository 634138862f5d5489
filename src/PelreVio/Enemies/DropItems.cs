/*
 * Asks the GameCharacter on this object to drop item dropItemID at the z and y offsets. It uses
 * xOffset only when followDroper is false, and 0 otherwise.
 */
using UnityEngine;

namespace PelreVio.Enemies {
public class DropItems : MonoBehaviour {
		public int dropItemID;

		public int zOffset;
		public int yOffset;
		public int xOffset;

        public bool followDroper  = true;

        public void Drop() {
            if (followDroper) {
                GetComponent<GameCharacter>().DropItem(dropItemID, zOffset, yOffset, 0);
            } else {
                GetComponent<GameCharacter>().DropItem(dropItemID, zOffset, yOffset, xOffset);
            }
        }
	}
}

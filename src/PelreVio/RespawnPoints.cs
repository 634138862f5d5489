/*
 * Stores respawn entries packed as Vector3Int (x distance, y road, z height) on a ground cube.
 * GetNearestPoints picks the entry with the largest distance not beyond a given distance.
 */
using UnityEngine;

namespace PelreVio {
    [RequireComponent(typeof(GroundCube))]
    public class RespawnPoints : MonoBehaviour
    {
        public Vector3Int[] values;

        public bool GetNearestPoints(float _d, out int _dis, out int _road, out int _height)
        {
            int min = int.MaxValue, minIndex = -1;
            for (int i = 0; i < values.Length; i++)
            {
                // The gap is truncated towards zero, so an entry slightly ahead still counts.
                // Example: _d 99.5 and x 100 give -0.5, which becomes 0 and is accepted. On equal
                // gaps the first entry wins.
                int dis = (int)(_d - values[i].x);
                if(dis >= 0 && dis < min)
                {
                    min = dis;
                    minIndex = i;
                }
            }

            if(minIndex != -1)
            {
                var result = values[minIndex];
                _dis = result.x;
                _road = result.y;
                _height = result.z;
                return true;
            }

            _dis = -1;
            _road = 0;
            _height = 0;

            return false;
        }
    }
}

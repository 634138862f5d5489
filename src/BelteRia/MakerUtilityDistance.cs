using UnityEngine;

public sealed partial class MakerUtility
{
    /// <summary>
    /// The track distance on curCube nearest to a world point, and the point's offset from the track there
    /// (x to the side, y up), as GroundCube.GetPositionForNonePlayer takes it.
    /// </summary>
    private float GetNearestDistanceForPos(Vector3 _pos, out Vector3 _offset)
    {
        Vector3 point, dir;
        float nearest = curCube.cubeStartLength;
        float nearestSqr = float.MaxValue;
        for (float d = 0; d <= curCube.cubeTotalLength; d += 0.5f)
        {
            curCube.GetPositionForNonePlayer(curCube.cubeStartLength + d, out point, out dir);
            float sqr = (point - _pos).sqrMagnitude;
            if (sqr < nearestSqr)
            {
                nearestSqr = sqr;
                nearest = curCube.cubeStartLength + d;
            }
        }
        curCube.GetPositionForNonePlayer(nearest, out point, out dir);
        _offset = Quaternion.Inverse(Quaternion.LookRotation(dir)) * (_pos - point);
        return nearest;
    }
}

/*
 * Pairs a world position with a Hex and a PathPointType, and can log the hex's sName, the height
 * and the type.
 */
using UnityEngine;

namespace Influence{
    public class PathPoint {
        public Vector3 Position;
        public Hex h;
        public PathPointType PathPointType;
        public PathPoint(Hex _h, Vector3 _Position, PathPointType _PathPointType){
            h = _h;
            Position = _Position;
            PathPointType = _PathPointType;
        }
        public void DebugPoint(){
            // Only Position.y is logged, and h must be non-null or this throws.
            Debug.Log(h.sName + " " + Position.y.ToString() + " " + PathPointType.ToString());
        }
    }
}

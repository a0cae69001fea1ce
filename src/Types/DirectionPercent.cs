/*
 * Holds one vehicle direction, fixed at construction by casting an integer to the enum, plus a
 * percentage and counter that Reset zeroes so the object can be reused.
 */
using myFunctions;
using UnityEngine;

namespace Types
{
    public class DirectionPercent
    {
        private VehicleDirection m_VehicleDirection = VehicleDirection.undefined;
        public float fPercent;
        public int nCounter;
        public DirectionPercent(int i)
        {
            m_VehicleDirection = (VehicleDirection)i;
        }

        public VehicleDirection VehicleDirection { get => m_VehicleDirection; }

        public void Reset()
        {
            this.fPercent = 0.0f;
            this.nCounter = 0;
        }
    }

}

/*
 * Works out the six corner points of a flat-topped hex whose side length is twice xSize, all at
 * height y. It also stores size values derived from the same numbers.
 */
using UnityEngine;

public class theHexEdges {
    public Vector3 topLeft;
    public Vector3 topRight;
    public Vector3 centerLeft;
    public Vector3 centerRight;
    public Vector3 bottomLeft;
    public Vector3 bottomRight;
    public float HexWidth;
    public float HexHight;
    public float y;
    public float twoThirds;
    public float HexSize;

    public void createCorners(float xSize, float _y) {
        y = _y;
        HexSize = xSize;

        // With xSize = 1, the corner x values are 0, 1, 3 and 4, and the z values are 0, 1.732 and
        // 3.464. HexWidth is 3 and HexHight is 3.464.
        float xdw = 2f * xSize;
        float hexHight = xSize * (float)System.Math.Sqrt(3);

        topLeft.x = xdw - xSize;
        topLeft.z = 0;
        topLeft.y = y;

        topRight.x = xdw + xSize;
        topRight.z = 0;
        topRight.y = y;

        centerLeft.x = 0;
        centerLeft.z = hexHight;
        centerLeft.y = y;

        centerRight.x = xdw * 2f;
        centerRight.z = hexHight;
        centerRight.y = y;

        bottomLeft.x = xdw - xSize;
        bottomLeft.z = hexHight * 2f;
        bottomLeft.y = y;

        bottomRight.x = xdw + xSize;
        bottomRight.z = hexHight * 2f;
        bottomRight.y = y;

        HexWidth = xdw + xSize;
        HexHight = hexHight * 2f;

        // This is three quarters of centerLeft.z. With xSize = 1 that is 1.299.
        twoThirds = centerLeft.z / 4f * 3f;
    }
}

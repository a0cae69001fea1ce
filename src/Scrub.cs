/*
 * Randomises a prop on Start: from each of three point transforms it gathers all descendants,
 * including inactive ones, leaves at most one active per point with a random rotation, then
 * rotates the whole object randomly.
 */
using System.Collections.Generic;
using UnityEngine;
using static myFunctions.Functions;

public class Scrub : MonoBehaviour
{
    public Transform Point1;
    public Transform Point2;
    public Transform Point3;

    private List<GameObject> aObjects1 = new List<GameObject>();
    private List<GameObject> aObjects2 = new List<GameObject>();
    private List<GameObject> aObjects3 = new List<GameObject>();

    private void Start()
    {
        FindObjectinPoint(Point1, aObjects1);
        FindObjectinPoint(Point2, aObjects2);
        FindObjectinPoint(Point3, aObjects3);
        SetRandomOn(aObjects1);
        SetRandomOn(aObjects2);
        SetRandomOn(aObjects3);
        transform.rotation = getRandomRotation();
    }
    /// <summary>
    /// GetComponentsInChildren also returns the point itself and deeper descendants, so the point
    /// is excluded while grandchildren stay in the same list.
    /// </summary>
    private void FindObjectinPoint(Transform _point, List<GameObject> _aObjects)
    {
        foreach (Transform child in _point.GetComponentsInChildren<Transform>(true))
        {
            if (child != _point)
            {
                _aObjects.Add(child.gameObject);
            }
        }
    }
    /// <summary>
    /// Activates only the object at index Dice10() minus one and deactivates the rest; if that
    /// index lies past the list's end, all are deactivated.
    /// </summary>
    private void SetRandomOn(List<GameObject> _aObjects)
    {
        int nChosen = Dice10() - 1;
        int nIndex = 0;
        foreach (GameObject go in _aObjects)
        {
            go.SetActive(nChosen == nIndex);
            if (nChosen == nIndex)
            {
                go.transform.rotation = getRandomRotation();
            }
            nIndex++;
        }
    }
}

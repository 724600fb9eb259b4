/*
 * A pair of track points whose order is chosen at random, giving the start and end of one train
 * run.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TrainPointStart
{
    public List<Transform> ml_points = new List<Transform>();
    private int m_indexFirst;

    public void f_ChangeIndexRnd()
    {
        // The int overload excludes the top value, so this is 0 or 1; until it is first called the
        // index is 0.
        m_indexFirst = Random.Range(0, 2);
    }

    public Vector3 f_GetPointStart()
    {
        return ml_points[m_indexFirst].position;
    }

    public Vector3 f_GetPointEnd()
    {
        // Abs(i - 1) picks the other point: 0 gives 1 and 1 gives 0.
        return ml_points[Mathf.Abs(m_indexFirst - 1)].position;
    }
}

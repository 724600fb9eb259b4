/*
 * One playable map holding its own camera, the car goal and time limit read at level start, the
 * train and car start points, and barriers that are reset each time it is displayed.
 */
using UnityEngine;
using System.Collections.Generic;

public class C_Loca : MonoBehaviour {

    public Camera m_camera; //камера спициально для карты
    public int m_countCarMax, m_timeMax;
    public List<TrainPointStart> ml_pointStart = new List<TrainPointStart>(), 
        ml_pointStartCar = new List<TrainPointStart>(); //стартовые позиции
    public List<C_Barrier> ml_barries = new List<C_Barrier>();


    public void f_Display(bool _flag)
    {
        transform.gameObject.SetActive(true);
        for (int i = 0; i < ml_barries.Count; i++)
            ml_barries[i].f_PullStart();
        this.gameObject.SetActive(_flag);
    }
}

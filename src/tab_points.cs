/*
 * Marks the active page by turning on the m_on object of one tab_point and the m_off objects of
 * the rest. The points are sorted left to right, and Awake lights the first one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class tab_point : MonoBehaviour
{
    public GameObject m_on;
    public GameObject m_off;

    public void Set(bool flag){
        m_on.SetActive(flag);
        m_off.SetActive(!flag);
    }
}

public class tab_points : MonoBehaviour {
    
    tab_point[] m_points;

    void Awake () {
        m_points = gameObject.GetComponentsInChildren<tab_point>().OrderBy(p => p.transform.position.x).ToArray();
        Set(0);
    }
    
    public void Set(int active_i){
        for (int i = 0; i < m_points.Length; i++){
            m_points[i].Set(i == active_i);
        }
    }
}

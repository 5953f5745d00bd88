/*
 * Lists a table's seats, plus where the waitress stands to serve it and which way she faces.
 */
using UnityEngine;

public class TableInfo : MonoBehaviour
{
    public SeatInfo[] Seats;

    // 厨师上菜的位置
    public Vector3 ServedPos;
    // 厨师上菜到这个桌子时的朝向
    public int ServedRotationY;
}

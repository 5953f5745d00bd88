/*
 * A MonoBehaviour holding a piece's grid coordinates, state flags and names; Reset sets both
 * coordinates to -1, and Unity also calls a method named Reset when the component is added or
 * reset in the editor.
 */
using UnityEngine;

public class Piece : MonoBehaviour
{
    public int x;
    public int y;

    public bool isCrushing;
    public bool isDroping;
    public bool gridDroping;
    public string colorName;
    public string strName;
    public float dropSpeed;

    public Piece()
    {

    }

    public void Reset()
    {
        this.x = -1;
        this.y = -1;
    }
}

/*
 * Key R calls createStream on every cell of the current level grid.
 */
using UnityEngine;
using ClientCore;

public class TestStream : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.R))
		{
			CreateStreams();
		}
	}

	private void CreateStreams()
	{
		// Row and column counts come from the level, and the loops assume m_grids covers that
		// whole area.
		int m_iRow = ClientCore.GridManager.instance.level.getRow();
		int m_iColumn = ClientCore.GridManager.instance.level.getColumn() ;
		for (int row = 0; row < m_iRow; row++)
		{
			for (int col = 0; col < m_iColumn ; col++)
			{
				// m_grids is indexed column first, so a 9 by 9 level makes 81 calls.
				ClientCore.GridManager.instance.m_grids[col,row].createStream();
			}
		}
	}
}

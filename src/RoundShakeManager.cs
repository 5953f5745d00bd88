/*
 * Spreads a shake outward from a blast cell, one square ring at a time. StartShake sets the centre
 * and step count, and Update advances one step every 0.06 seconds. Each step shakes the four sides
 * of the ring, pushing each valid cell away from the centre with a magnitude that grows with
 * distance. A side stops for good once it leaves the board.
 */
#region

using ClientCore;
using UnityEngine;

#endregion

public class RoundShakeManager : MonoBehaviour
{
    private static float BasicMagnitude = 0.09f;

    private static float StepInterval = 0.06f;

    #region instance attributes

    private float _timeCount; //记录当前一个Step的时间累加
    private int _startRow;
    private int _startCol;
    private int _step;
    private int _maxStep;
    /// <summary>
    /// One flag per side; true means the side was inside the board on its last step and keeps
    /// spreading.
    /// </summary>
    private bool[] _finishedFlags;

    #endregion

    #region override stuffs

    // Update is called once per frame
    private void Update()
    {
        // Also idle before the first StartShake, when both counts are zero.
        if (_step >= _maxStep)
        {
            return;
        }

        _timeCount += Time.deltaTime;
        if (_timeCount >= StepInterval)
        {
            ShakeByStep();
            // Reset rather than reduced, so any time past the interval is dropped.
            _timeCount = 0;
        }
    }

    #endregion

    #region instance methods

    /// <summary>
    /// With centre column c and row r at step s, the four calls cover these cells: column c-s rows
    /// r-s..r+s-1, column c+s rows r-s+1..r+s, row r+s columns c-s..c+s-1 and row r-s columns
    /// c-s+1..c+s. Each corner is shaken once; s=1 gives all eight neighbours.
    /// </summary>
    private void ShakeByStep()
    {
        _step++;

        var curRowLeftCol = _startRow - _step;
        var curColTopRow = _startCol - _step;
        var curRowRightCol = _startRow + _step;
        var curColBottomRow = _startCol + _step;

        if (_finishedFlags[0]) //向上
        {
            _finishedFlags[0] = AddTargetCellsOnRow(curRowLeftCol, curRowRightCol - 1, curColTopRow);
        }

        if (_finishedFlags[1]) //向下
        {
            _finishedFlags[1] = AddTargetCellsOnRow(curRowLeftCol + 1, curRowRightCol, curColBottomRow);
        }

        if (_finishedFlags[2]) //向左
        {
            _finishedFlags[2] = AddTargetCellsOnCol(curColTopRow, curColBottomRow - 1, curRowRightCol);
        }

        if (_finishedFlags[3]) //向右
        {
            _finishedFlags[3] = AddTargetCellsOnCol(curColTopRow + 1, curColBottomRow, curRowLeftCol);
        }

        if (_finishedFlags[0] || _finishedFlags[1] || _finishedFlags[2] || _finishedFlags[3])
        {
            GridManager.Instance().StartSideShake(false);
        }
    }

    private GridManager gridManager
    {
        get { return GridManager.instance; }
    }

    private bool AddTargetCellsOnCol(int startCol, int endCol, int row)
    {
        // Rows outside 0..9 end this side.
        if (row < 0 || row > 9)
        {
            return false;
        }

        for (var col = startCol; col <= endCol; col++)
        {
            DoShake(row, col);
        }
        return true;
    }

    private bool AddTargetCellsOnRow(int startRow, int endRow, int col)
    {
        // Columns outside 0..12 end this side.
        if (col < 0 || col > 12)
        {
            return false;
        }

        for (var row = startRow; row <= endRow; row++)
        {
            DoShake(row, col);
        }
        return true;
    }

    private void DoShake(int row, int col)
    {		
        if (!gridManager.level.isValid(col, row))
            return;
		
        var cell = gridManager.m_grids[col, row];
        var dir = new Vector2(col - _startCol, row - _startRow);
        // Step 1 gives 0.09 and step 4 gives 0.36.
        var magnitude = _step * BasicMagnitude;
        var shakeInfo = new ShakeInfo(dir.normalized, 0.18f, magnitude);

        GridManager.instance.TryAddShakeGridOnCell(cell,shakeInfo);
    }

    public  void StartShake(int row, int col, int maxStep) 
	{
        _startRow = row;
        _startCol = col;
        _step=0;
		// Adds two extra steps, three for range 4: range 1 gives 3 steps and range 4 gives 7.
		_maxStep=maxStep+2;
		if(maxStep== 4){
			_maxStep = maxStep+3;
		}
        _finishedFlags = new[] { true, true, true, true };
    }

    #endregion

    #region singleton stuffs

    public static RoundShakeManager instance
    {
        get
        {
            return Singleton<RoundShakeManager>.Instance;
        }
    }
    #endregion
}

/*
 * One tower grid slot: row, column, free or busy state, position and neighbour links.
 */
using UnityEngine;

public class Cell
{
	public const int STATE_FREE = 0;
	public const int STATE_BUSY = 1;

	public int row;
	public int col;
	public int state = STATE_FREE;
	public Vector3 pos;

	public bool connectUp;
	public bool connectDown;
	public bool connectLeft;
	public bool connectRight;
}

/*
 * Shows the route a cannon would take between two cells of a tower grid as a chain of arrow
 * sprites. drawPath first floods the grid outward from the start cell, numbering each cell by its
 * step count. It then walks back from the target to recover the route and places a half arrow at
 * each end and a straight or corner piece at every cell in between. The arrows are kept in
 * pathArrows, where Update animates them in step and clearPath destroys them. initialize must run
 * before drawPath or clearPath, because both use the tower and the grid it sets up.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class TowerCannonPath : MonoBehaviour {

    Tower tower;
    /// <summary>
    /// Wave-number grid indexed [row, col]: 0 marks a cell not reached yet, and any other value is
    /// that cell's step count from the start, which itself holds 1.
    /// </summary>
    int[,] path;
    /// <summary>
    /// Every arrow instance currently on screen, in creation order: the start half, the end half,
    /// then the middle pieces.
    /// </summary>
    readonly List<GameObject> pathArrows = new List<GameObject>();

    /// <summary>
    /// Hides the target circle so no marker shows before the first path is drawn.
    /// </summary>
    public void initialize(Tower t) {
        tower = t;
        path = new int[Tower.ROW_COUNT, Tower.COL_COUNT];
        tower.instPathCircle.SetActive(false);
    }

    /// <summary>
    /// Returns a flat list of row, col pairs running from start to target, or null when the clamped
    /// target equals the start. For example, start (0,0) and target (1,1) return [0,0, 0,1, 1,1].
    /// Any previous path is removed first, so only one path is ever shown.
    /// </summary>
    public List<int> drawPath(int row1, int col1, int row2, int col2) {
        clearPath();

        // Only the target is clamped: a negative column becomes 0, a column at or past COL_COUNT
        // becomes 2, and the row is held to 0..floorsCount. The start cell is used as given.
        if (col2 < 0) {
            col2 = 0;
        }
        if (col2 >= Tower.COL_COUNT) {
            col2 = 2;
        }
        if (row2 < 0) {
            row2 = 0;
        }
        if (row2 > tower.floorsCount) {
            row2 = tower.floorsCount;
        }

        if (col1 == col2 && row1 == row2) {
            return null;
        }

        // Kept aside because row2 and col2 are overwritten by the backtrace and the drawing loop,
        // while the circle must still mark the clamped target.
        int targetRow = row2;
        int targetCol = col2;
        for (int i = 0; i < Tower.ROW_COUNT; i++) {
            for (int j = 0; j < Tower.COL_COUNT; j++) {
                path[i, j] = 0;
            }
        }
        // Wave fill: on pass n, every cell holding n gives n+1 to each unmarked neighbour. It
        // stops when the cell holding the current wave is the target. At that point current equals
        // the route length in cells.
        path[row1, col1] = 1;
        bool ready = true;
        int current = 0;
        while (ready) {
            current++;
            // Caps the fill at 200 waves so the loop ends even if the target never receives a
            // number.
            if (current > 200) break;
            for (int i = 0; i <= tower.floorsCount; i++) {
                if (!ready) {
                    break;
                }
                for (int j = 0; j < Tower.COL_COUNT; j++) {
                    if (path[i, j] == current) {
                        if (i == row2 && j == col2) {
                            ready = false;
                            break;
                        }
                        if (j - 1 > -1 && path[i, j - 1] == 0) {
                            path[i, j - 1] = current + 1;
                        }
                        if (j + 1 < Tower.COL_COUNT && path[i, j + 1] == 0) {
                            path[i, j + 1] = current + 1;
                        }

                        // Vertical moves are allowed only in column 1, so columns 0 and 2 can be
                        // entered or left only sideways.
                        if (j == 1 && i - 1 > -1 && path[i - 1, j] == 0) {
                            path[i - 1, j] = current + 1;
                        }
                        if (j == 1 && i + 1 <= tower.floorsCount && path[i + 1, j] == 0) {
                            path[i + 1, j] = current + 1;
                        }
                    }

                }
            }
        }

        // Backtrace from the target. At each step it records the cell as col, row and then moves
        // to a neighbour holding the next lower wave, with the same movement rules as the fill.
        // For target (1,1) with wave 3 it records (1,1), then moves up to (0,1) holding 2, then
        // left to (0,0) holding 1.
        var pathSequence = new List<int>();
        while (current > 0) {
            current--;
            pathSequence.Add(col2);
            pathSequence.Add(row2);
            if (col2 - 1 > -1 && path[row2, col2 - 1] == current) {
                col2--;
            }
            else if (col2 + 1 < Tower.COL_COUNT && path[row2, col2 + 1] == current) {
                col2++;
            }
            else if (col2 == 1 && row2 - 1 > -1 && path[row2 - 1, col2] == current) {
                row2--;
            }
            else if (col2 == 1 && row2 + 1 <= tower.floorsCount && path[row2 + 1, col2] == current) {
                row2++;
            }
        }
        // Reversing the col, row pairs yields row, col pairs ordered from start to target, which
        // is the layout every read below assumes.
        pathSequence.Reverse();

        // Start and target always differ, so the list holds at least two cells (four entries) and
        // both half arrows can read their pairs.
        addHalfBegin(pathSequence[0], pathSequence[1], pathSequence[2], pathSequence[3]);

        int len = pathSequence.Count;
        addHalfEnd(pathSequence[len - 4], pathSequence[len - 3], pathSequence[len - 2], pathSequence[len - 1]);

        // One piece per interior cell, drawn at the middle cell of each consecutive triple. A
        // 3-cell route has 6 entries, so only i = 0 runs and it draws at the second cell.
        for (int i = 0; i <= pathSequence.Count - 6; i += 2) {
            row1 = pathSequence[i];
            col1 = pathSequence[i + 1];
            row2 = pathSequence[i + 2];
            col2 = pathSequence[i + 3];
            int row3 = pathSequence[i + 4];
            int col3 = pathSequence[i + 5];
            int dirrow = row3 - row1;
            int dircol = col3 - col1;
            GameObject ang;

            // Cell centre in tower-local space: x = offsetX + col·WIDTH + WIDTH/2 and y = offsetY
            // + row·HEIGHT − HEIGHT/2. Rows therefore rise upward, and z = -3 puts the arrows in
            // front.
            Vector3 pos = new Vector3(tower.offsetX + col2 * Cannon.WIDTH + Cannon.WIDTH / 2f, tower.offsetY + row2 * Cannon.HEIGHT - Cannon.HEIGHT / 2f, -3);
            // dircol == 0 means the previous and next cells share a column, so this is a straight
            // vertical piece. dirrow == 0 means a straight horizontal piece. Anything else is a
            // turn.
            if (dircol == 0) {
                ang = Instantiate(tower.instPathVert) as GameObject;
                if (dirrow < 0) ang.GetComponent<exSprite>().VFlip();
            }
            else if (dirrow == 0) {
                ang = Instantiate(tower.instPathHor) as GameObject;
                if (dircol < 0) ang.GetComponent<exSprite>().HFlip();
            }
            else {
                // The corner sprite depends on the column the route came from: 0 uses the plain
                // corner, 2 uses it mirrored, and 1 uses the second corner set, mirrored when it
                // leaves toward column 2. A vertical flip marks a route heading down (row3 <
                // row1).
                if (col1 == 0) {
                    ang = Instantiate(tower.instPathAng) as GameObject;
                    if (row3 < row1) ang.GetComponent<exSprite>().VFlip();
                }
                else if (col1 == 2) {
                    ang = Instantiate(tower.instPathAng) as GameObject;
                    ang.GetComponent<exSprite>().HFlip();
                    if (row3 < row1) ang.GetComponent<exSprite>().VFlip();
                }
                else {
                    ang = Instantiate(tower.instPathAng2) as GameObject;
                    if (row3 > row1) {
                        if (col3 == 2) ang.GetComponent<exSprite>().HFlip();
                    }
                    else {
                        ang.GetComponent<exSprite>().VFlip();
                        if (col3 == 2) ang.GetComponent<exSprite>().HFlip();
                    }
                }
            }
            ang.transform.parent = tower.transform;
            ang.transform.localPosition = pos;
            pathArrows.Add(ang);
        }
        // Puts the circle on the saved target cell, using the same cell-centre formula as the
        // arrows.
        if (pathArrows.Count > 0) {
            tower.instPathCircle.SetActive(true);
            Vector3 pos = new Vector3(tower.offsetX + targetCol * Cannon.WIDTH + Cannon.WIDTH / 2f,
                tower.offsetY + targetRow * Cannon.HEIGHT - Cannon.HEIGHT / 2f, -3);
            tower.instPathCircle.transform.localPosition = pos;
        }
        return pathSequence;
    }

    /// <summary>
    /// All arrows share one frame index: (Time.time mod 0.4)·10 truncated gives 0 to 3, so the
    /// cycle runs four frames every 0.4 s. At t = 1.35 the index is int(0.15·10) = 1. The local
    /// scale is also forced back to 1 on every frame.
    /// </summary>
    void Update() {
        var frame = (int) ((Time.time%0.4f)*10);
        for (int i = 0; i < pathArrows.Count; i++) {
            exSpriteAnimState anim = pathArrows[i].GetComponent<exSpriteAnimation>().GetCurrentAnimation();
            pathArrows[i].GetComponent<exSpriteAnimation>().SetFrame(anim.name, frame);
            pathArrows[i].transform.localScale = new Vector3(1, 1, 1);
        }
    }

    /// <summary>
    /// Half arrow drawn at the start cell's centre, pointing toward the second cell. It is
    /// horizontal if the column changes and vertical otherwise, and it is flipped when the step
    /// goes left or down.
    /// </summary>
    void addHalfBegin(int row1, int col1, int row2, int col2) {
        int dirrow = row2 - row1;
        int dircol = col2 - col1;
        GameObject ang;
        Vector3 pos = new Vector3(tower.offsetX + col1 * Cannon.WIDTH + Cannon.WIDTH / 2f,
            tower.offsetY + row1 * Cannon.HEIGHT - Cannon.HEIGHT / 2f, -3);
        if (dircol != 0) {
            ang = Instantiate(tower.instPathHorHalf) as GameObject;
            if (dircol == -1) ang.GetComponent<exSprite>().HFlip();
        }
        else {
            ang = Instantiate(tower.instPathVertHalf) as GameObject;
            if (dirrow == -1) ang.GetComponent<exSprite>().VFlip();
        }
        ang.transform.parent = tower.transform;
        ang.transform.localPosition = pos;
        pathArrows.Add(ang);
    }

    /// <summary>
    /// Half arrow for the last step, placed on the target cell edge it enters through. Going right,
    /// it sits at the left edge and mid height. Going left, it sits at the right edge, one WIDTH
    /// further right. Going up, it sits at the bottom edge: offsetY + row·HEIGHT − HEIGHT. Going
    /// down, it sits at the top edge.
    /// </summary>
    void addHalfEnd(int row1, int col1, int row2, int col2) {

        int dirrow = row2 - row1;
        int dircol = col2 - col1;
        GameObject ang;
        var pos = new Vector3(tower.offsetX + col2*Cannon.WIDTH, tower.offsetY + row2*Cannon.HEIGHT, -3);
        if (dircol != 0) {
            pos.y -= Cannon.HEIGHT/2f;
            ang = Instantiate(tower.instPathHorHalf) as GameObject;
            if (dircol == -1) {
                pos.x += Cannon.WIDTH;
                ang.GetComponent<exSprite>().HFlip();
            }
        }
        else {
            pos.x += Cannon.WIDTH/2f;
            ang = Instantiate(tower.instPathVertHalf) as GameObject;
            if (dirrow == -1) {
                ang.GetComponent<exSprite>().VFlip();
            }
            else {
                pos.y -= Cannon.HEIGHT;
            }
        }

        ang.transform.parent = tower.transform;
        ang.transform.localPosition = pos;
        pathArrows.Add(ang);
    }

    /// <summary>
    /// Destroys every arrow and hides the circle; drawPath calls this before building a new path.
    /// </summary>
    public void clearPath() {
        for (int i = 0; i < pathArrows.Count; i++) {
            Destroy(pathArrows[i]);
        }
        pathArrows.Clear();
        tower.instPathCircle.SetActive(false);
    }
}

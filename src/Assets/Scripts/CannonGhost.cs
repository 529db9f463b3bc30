/*
 * Places faded cannon sprites on tower cells, parented to the tower. Each ghost's cell key,
 * row*10+col, sits at the same index in ghostCells as the ghost in ghosts, and every removal goes
 * through the index overload so both lists shrink together.
 */
using System.Collections.Generic;
using UnityEngine;

// Tutorial ghosts: a faded cannon ("m", "h", "s", "l") drawn on the tower cell the hint asks for.
public class CannonGhost : MonoBehaviour {
	public GameObject instGhost;

	private List<GameObject> ghosts = new List<GameObject>();
	private List<int> ghostCells = new List<int>();

	public void addGhost(string type, int row, int col) {
		// Row 2, column 3 gives key 23; a cell that already has a ghost is skipped.
		if (ghostCells.IndexOf(row * 10 + col) > -1) return;

		Tower tower = GameObject.Find("tower").GetComponent<Tower>();
		Cell cell = tower.cells[row][col];

		GameObject g = Instantiate(instGhost) as GameObject;
		exSprite sp = g.GetComponent<exSprite>();
		sp.SetSprite(sp.atlas, sp.atlas.GetIndexByName("ghost_" + type));
		g.transform.parent = tower.transform;
		// Set after parenting, so cell.pos is read in the tower's local space.
		g.transform.localPosition = new Vector3(cell.pos.x, cell.pos.y, -3);

		ghosts.Add(g);
		ghostCells.Add(row * 10 + col);
	}

	public void removeGhost(int row, int col) {
		int index = ghostCells.IndexOf(row * 10 + col);
		if (index > -1) removeGhost(index);
	}

	public void removeGhost(int index) {
		// Indexes past the end are ignored.
		if (index >= ghosts.Count) return;
		Destroy(ghosts[index]);
		ghosts.RemoveAt(index);
		ghostCells.RemoveAt(index);
	}

	public void removeAllGhost() {
		while (ghosts.Count > 0) removeGhost(0);
	}
}

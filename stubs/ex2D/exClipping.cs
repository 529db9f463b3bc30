// Stand-in for ex2D 1.x's exClipping, written from the game's callers: the materials it clips its children's textures with.
using System.Collections.Generic;
using UnityEngine;

public class exClipping : exPlane {
	readonly List<KeyValuePair<Texture2D, Material>> clipMaterials = new List<KeyValuePair<Texture2D, Material>>();

	public void AddClipMaterial (Texture2D _texture, Material _mat) {
		clipMaterials.Add(new KeyValuePair<Texture2D, Material>(_texture, _mat));
	}
}

// Stand-in for ex2D 1.x's exScreenPosition and exViewportPosition, written from the game's callers (only switched on and off).
using UnityEngine;

public class exScreenPosition : MonoBehaviour {
}

public class exViewportPosition : MonoBehaviour {
}

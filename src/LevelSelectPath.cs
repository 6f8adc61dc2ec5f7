using UnityEngine;

// Marks a path piece of a level-select world; LevelSelectWorld collects them.
public class LevelSelectPath : MonoBehaviour {
}
